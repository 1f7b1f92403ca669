using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Serialization;

namespace ValleTec.Core
{
    /// <summary>
    /// Asks the licence server which features this machine holds for a product, and keeps the
    /// licence the program runs with.
    /// </summary>
    public static class BlingLicensing
    {
        /// <summary>
        /// The licence server's address; the query ?mid=..&amp;pid=.. is added to it.
        /// </summary>
        public static readonly SettingProperty LicenseServerURLProperty = SettingProperty.Register("LicenseServerURL", typeof(string), "http://127.0.0.1:8651/");

        public static string LicenseServerURL
        {
            get { return (string)SettingManager.GetSettingValue(LicenseServerURLProperty); }
            set { SettingManager.SetSettingValue(LicenseServerURLProperty, value); }
        }

        /// <summary>
        /// The licence the program runs with; its features decide what the program offers.
        /// </summary>
        public static BlingLicenseResponse CurrentLicense { get; set; }

        /// <summary>
        /// Asks the licence server for the licence of a machine and product. The answer's
        /// Status.Code is "Failure" when the server holds no licence for them. Throws when the
        /// server cannot be reached or answers with something that is no licence response.
        /// </summary>
        public static BlingLicenseResponse CheckLicense(string machineID, string productID)
        {
            string url = string.Format("{0}?mid={1}&pid={2}", LicenseServerURL, Uri.EscapeDataString(machineID), Uri.EscapeDataString(productID));

            using (WebClient wc = new WebClient())
            using (Stream stream = wc.OpenRead(url))
            {
                return BlingLicenseResponse.Deserialize(stream);
            }
        }
    }
}
