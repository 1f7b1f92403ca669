using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using ValleTec.Core;

namespace ValleTec.Encoding
{
    /// <summary>
    /// Video codecs to be passed as command line arguments
    /// </summary>
    [Serializable]
    public enum VideoCodecs
    {
        [StringValue("")]
        NONE,

        [StringValue("libx264")]
        H264,

        [StringValue("mpeg4")]
        MPEG4,

        [StringValue("libxvid")]
        XVID,

        [StringValue("mpeg1video")]
        MPEG1,

        [StringValue("mpeg2video")]
        MPEG2,

        [StringValue("flv")]
        FlashVideo,

        [StringValue("wmv2")]
        WindowsMediaVideo
    }

    /// <summary>
    /// Work done on the output file after the encode.
    /// </summary>
    [Serializable]
    public enum OutputDevicePostProcessing
    {
        None
    }

    /// <summary>
    /// An output profile: container, codecs, rates and limits for one device or file type. The
    /// profiles ship embedded in this assembly (Devices/*.xml).
    /// </summary>
    [Serializable]
    public class OutputDevice
    {
        public OutputDevice()
        {
            Format = Formats.MP4;
            VideoCodec = VideoCodecs.NONE;
            AudioCodec = AudioCodecs.NONE;
            PostProcessing = OutputDevicePostProcessing.None;
            AudioSamplingRate = 44100;
            VideoParamaters = new SerializableDictionary();
            AudioParamaters = new SerializableDictionary();
        }

        public string Name { get; set; }

        /// <summary>
        /// Extension of the files this profile makes, without the dot.
        /// </summary>
        public string FileExtension { get; set; }

        public Formats Format { get; set; }
        public VideoCodecs VideoCodec { get; set; }
        public AudioCodecs AudioCodec { get; set; }
        public OutputDevicePostProcessing PostProcessing { get; set; }
        public string VideoFourCC { get; set; }
        public int GopSize { get; set; }

        /// <summary>
        /// Output frame rate; 0/0 keeps the source's.
        /// </summary>
        public int FramerateNumerator { get; set; }
        public int FramerateDenominator { get; set; }
        public int AudioSamplingRate { get; set; }

        /// <summary>
        /// Bit rates in bits per second.
        /// </summary>
        public int VideoBitrate { get; set; }
        public int AudioBitrate { get; set; }
        public long MaximumVideoBitrate { get; set; }
        public long MaximumAudioBitrate { get; set; }
        public long MinimumAudioBitrate { get; set; }

        /// <summary>
        /// Extra encoder options by FFmpeg option name.
        /// </summary>
        public SerializableDictionary VideoParamaters { get; set; }
        public SerializableDictionary AudioParamaters { get; set; }

        /// <summary>
        /// Loads the embedded profile of that name (Devices/&lt;name&gt;.xml); the name is matched
        /// without regard to case. Throws ArgumentException for an unknown name.
        /// </summary>
        public static OutputDevice DeserializeFromResource(string name)
        {
            Assembly assembly = typeof(OutputDevice).Assembly;
            string resource = "ValleTec.Encoding.Devices." + name + ".xml";
            foreach (string item in assembly.GetManifestResourceNames())
            {
                if (!string.Equals(item, resource, StringComparison.OrdinalIgnoreCase))
                    continue;

                XmlSerializer s = new XmlSerializer(typeof(OutputDevice));
                using (Stream stream = assembly.GetManifestResourceStream(item))
                {
                    XmlReader x = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
                    return (OutputDevice)s.Deserialize(x);
                }
            }
            throw new ArgumentException("No output device named " + name);
        }
    }
}
