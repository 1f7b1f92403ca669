using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;

namespace ValleTec.Encoding
{
    /// <summary>
    /// What EncoderCMD converts: its only argument is this object as XML.
    /// </summary>
    [Serializable]
    public class EncoderCMDSettings
    {
        public EncoderCMDSettings()
        {
            MetaData = new SerializableDictionary();
            OutputType = EncoderCMDOutput.h264;
        }

        public string InputPath { get; set; }
        public string OutputPath { get; set; }
        public EncoderCMDOutput OutputType { get; set; }

        /// <summary>
        /// Output frame rate; 0/0 keeps the profile's (or the source's).
        /// </summary>
        public int VideoFrameRateNumerator { get; set; }
        public int VideoFrameRateDenominator { get; set; }

        /// <summary>
        /// Output frame size; 0x0 keeps the source's.
        /// </summary>
        public Size VideoSize { get; set; }
        public int ThreadCount { get; set; }

        /// <summary>
        /// Tags written to the output (e.g. "comment").
        /// </summary>
        public SerializableDictionary MetaData { get; set; }

        /// <summary>
        /// The device profile of an output type.
        /// </summary>
        public static OutputDevice GetOutputDevice(EncoderCMDOutput output)
        {
            return OutputDevice.DeserializeFromResource(output.ToString());
        }

        /// <summary>
        /// The settings as one line of XML, with no declaration, for a command line.
        /// </summary>
        public static string SerializeToXML(EncoderCMDSettings item)
        {
            XmlSerializer s = new XmlSerializer(typeof(EncoderCMDSettings));
            StringBuilder sb = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = false }))
            {
                s.Serialize(w, item);
            }
            return sb.ToString();
        }

        public static EncoderCMDSettings DeserializeFromXML(string xml)
        {
            XmlSerializer s = new XmlSerializer(typeof(EncoderCMDSettings));
            TextReader r = new StringReader(xml);
            XmlReader x = XmlReader.Create(r, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });

            EncoderCMDSettings item = (EncoderCMDSettings)s.Deserialize(x);

            r.Close();

            return item;
        }
    }
}
