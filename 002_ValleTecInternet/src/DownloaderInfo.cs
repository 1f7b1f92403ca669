/*
 * Compares a remote DownloadersVersionInfo.xml with the local copy and offers an update of the
 * downloaders DLL as two download items. It also loads that DLL to get its searchers and
 * downloaders. The version files are read through XmlSerializer, with VersionNumber carried as the
 * string in VersionNumberString. One DownloaderManager instance is created from the DLL on first
 * use and reused by LoadSearchers and LoadDownloaders.
 */
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using ValleTec.Core;
using System.Xml;
using System.Xml.Serialization;
using System;
using System.Windows;

namespace ValleTec.Internet
{
    public class DownloaderInfo
    {
        /// <summary>
        /// Created once by LoadDownloadersManager; later calls ignore their folder argument.
        /// </summary>
        private static DownloaderManager g_Manager = null;

        public static ValleTec.Core.ProgressItem[] CheckForUpdate(string folder, string baseurl)
        {
            // folder and baseurl are joined to file names directly, so both must already end with
            // their separator.
            string remoteurl = baseurl + "DownloadersVersionInfo.xml";
            string localurl = folder + "DownloadersVersionInfo.xml";

            var guid = ValleTec.Core.LoadingStatus.BeginLoadingStatus("Checking for an update for the internet downloaders");

            DownloaderInfo localinfo = null;
            DownloaderInfo remoteinfo = null;

            // Both files are read on a worker thread while the calling thread loops on
            // Util.DoEvents until that thread ends. Any exception there leaves one or both results
            // null.
            var thread = new Thread(delegate(object val)
            {
                try
                {
                    localinfo = DeserializeFromXML(localurl);
                    remoteinfo = DeserializeFromURL(remoteurl);
                }
                catch (Exception e)
                {
                    Logger.WriteLine("Unable to validate the downloaders version");
                    Logger.WriteLine(e);
                }
            });

            thread.Start();

            while (thread.IsAlive)
            {
                Util.DoEvents();
            }
            
            // A missing or unreadable local or remote file means no update is offered.
            if (localinfo == null)
            {
                LoadingStatus.EndLoadingStatus(guid);
                return null;
            }
            if (remoteinfo == null)
            {
                LoadingStatus.EndLoadingStatus(guid);
                return null;
            }

            ValleTec.Core.ProgressItem[] ret = null;

            // System.Version compares part by part, e.g. remote 1.2.10 against local 1.2.9 gives
            // 1, so an update is offered; equal or older versions offer none.
            if (remoteinfo.VersionNumber.CompareTo(localinfo.VersionNumber) == 1)
            {
                // Both files overwrite the local copies, and the version file is listed first.
                var item1 = new DownloadProgressItem();
                item1.InputURL = remoteurl;
                item1.FileName = "DownloadersVersionInfo.xml";
                item1.Overwrite = true;
                item1.OutputFolder = folder;

                var item2 = new DownloadProgressItem();
                item2.InputURL = baseurl + "ValleTec.Downloaders.dll";
                item2.FileName = "ValleTec.Downloaders.dll";
                item2.Overwrite = true;
                item2.OutputFolder = folder;

                ret = new ValleTec.Core.ProgressItem[] { item1, item2 };
            }

            LoadingStatus.EndLoadingStatus(guid);

            // The loading status is ended before asking; answering No returns null, the same as
            // when there is no update.
            if (ret != null && MessageBoxEx.Show("An update for the internet downloaders is available, would you like to download it now?", MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return null;
            }

            return ret;
        }

        public static void LoadDownloadersManager(string folder)
        {
            if (g_Manager == null)
            {
                Assembly downloader = Assembly.LoadFrom(FileUtil.FixFolderPath(folder) + "ValleTec.Downloaders.dll");

                // The DLL must hold a type named ValleTec.Downloaders.Manager that derives from
                // DownloaderManager and has a public parameterless constructor, or the creation or
                // the cast fails.
                g_Manager = (DownloaderManager)Activator.CreateInstance(downloader.GetType("ValleTec.Downloaders.Manager"));
            }
        }

        public static VideoSearcher[] LoadSearchers(string folder)
        {
            LoadDownloadersManager(folder);

            return g_Manager.GetSearchers();
        }

        public static VideoDownloader[] LoadDownloaders(string folder)
        {
            LoadDownloadersManager(folder);

            return g_Manager.GetDownloaders();
        }

        [XmlIgnore]
        public System.Version VersionNumber
        {
            get;
            set;
        }

        public string UpdateInformation
        {
            get;
            set;
        }

        public string VersionNumberString
        {
            // The XML holds the version as this string, and the setter parses it, e.g. "1.2.3"
            // becomes Version 1.2.3.
            get
            {
                return VersionNumber.ToString();
            }
            set
            {
                VersionNumber = new System.Version(value);
            }
        }

        public static void SerializeToXML(DownloaderInfo item, string path)
        {
            XmlSerializer s = new XmlSerializer(typeof(DownloaderInfo));
            TextWriter w = new StreamWriter(path);

            s.Serialize(w, item);

            w.Close();
        }
        public static DownloaderInfo DeserializeFromXML(string path)
        {
            XmlSerializer s = new XmlSerializer(typeof(DownloaderInfo));
            TextReader r = new StreamReader(path);
            // DTDs are prohibited and no resolver is set, so the document cannot pull in external
            // entities.
            XmlReader x = XmlReader.Create(r, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });

            DownloaderInfo item = (DownloaderInfo)s.Deserialize(x);

            r.Close();

            return item;
        }
        public static DownloaderInfo DeserializeFromURL(string url)
        {
            XmlSerializer s = new XmlSerializer(typeof(DownloaderInfo));

            WebClient cli = new WebClient();
            // Reads the response through WebClient.OpenRead, and network errors throw to the
            // caller.
            TextReader r = new StreamReader(cli.OpenRead(url));
            XmlReader x = XmlReader.Create(r, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });

            DownloaderInfo item = (DownloaderInfo)s.Deserialize(x);

            r.Close();

            return item;
        }
    }
}
