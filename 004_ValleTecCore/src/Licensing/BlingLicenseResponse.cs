using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ValleTec.Core
{
    /// <summary>
    /// The licence server's answer for one machine: whether it holds a licence, and which features
    /// it unlocks. It is also the licence file kept for use offline.
    /// </summary>
    public class BlingLicenseResponse
    {
        public BlingLicenseStatus Status { get; set; }
        public string MachineID { get; set; }
        public BlingLicenseFeature Features { get; set; }

        /// <summary>
        /// True when this licence lists the feature.
        /// </summary>
        public bool CheckFeature(string featureName)
        {
            if (Features == null || Features.FeatureNames == null)
            {
                return false;
            }
            return Array.Exists(Features.FeatureNames, name => string.Equals(name, featureName, StringComparison.OrdinalIgnoreCase));
        }

        public static void SerializeToXMLFile(BlingLicenseResponse response, string path)
        {
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            XmlSerializer s = new XmlSerializer(typeof(BlingLicenseResponse));
            using (TextWriter w = new StreamWriter(path))
            {
                s.Serialize(w, response);
            }
        }

        public static BlingLicenseResponse DeserializeFromXMLFile(string path)
        {
            using (Stream stream = File.OpenRead(path))
            {
                return Deserialize(stream);
            }
        }

        internal static BlingLicenseResponse Deserialize(Stream stream)
        {
            XmlSerializer s = new XmlSerializer(typeof(BlingLicenseResponse));
            XmlReader x = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
            return (BlingLicenseResponse)s.Deserialize(x);
        }
    }

    /// <summary>
    /// Code is "Failure" when the server holds no licence; Message says why.
    /// </summary>
    public class BlingLicenseStatus
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }
}
