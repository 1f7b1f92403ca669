/*
 * Starts the application by launching an update program if one sits next to the executable,
 * parsing the command line into CommandLineParser's static lists and flags, and then handing off
 * to the base startup. Licensing tries the online check first, falls back to a cached copy on
 * disk, and otherwise installs an empty license. When another copy is already running, the parsed
 * requests are forwarded to it over a named pipe. Unhandled dispatcher exceptions are written to a
 * crash report before the application shuts down.
 */
using System;
using System.Windows;
using ValleTec.Core;
using System.IO;
using ValleTec.Core.UI;
using System.Windows.Threading;

namespace InternetVideoDownloader
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : BasicApplication
    {
        #region Constants
        public const string PRODUCT_ID = "100";
        #endregion

        #region ctor
        public App()
            : base("Northwind Media Group", "Internet Video Downloader")
        {
            ProductName = "Internet Video Downloader";
            LogServerName = "IVDownloaderLogServer";
        }
        #endregion

        #region OnHandleLicensing
        /// <summary>
        /// A place to check for trial and licensing
        /// </summary>
        protected override bool OnHandleLicensing()
        {
            // The machine ID must be computed first, because LoadLicenseing reads
            // MachineID.CurrentMachineID both for the online check and for the empty fallback
            // license.
            MachineID.CalculateMachineID();
            LoadLicenseing();

            // Returns true whatever license was found; a missing license only shows up as an empty
            // feature list in the current license.
            return true;
        }
        #endregion

        #region LoadLicenseing
        /// <summary>
        /// Checks the registration status of the program
        /// </summary>
        public static void LoadLicenseing()
        {

            //Get the paths
            string commonPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string companyPath = Path.Combine(commonPath, "Northwind Media Group");
            string productPath = Path.Combine(companyPath, "Internet Video Downloader");
            string licensePath = Path.Combine(productPath, "License.dat");

            //Check for online licensing
            BlingLicenseResponse response = null;
            try
            {
                response = BlingLicensing.CheckLicense(MachineID.CurrentMachineID, App.PRODUCT_ID);
            }
            catch { }
            if (response != null)
            {
                // A response whose status code is "Failure" is discarded, so it neither overwrites
                // the cached file nor becomes the current license.
                if (response.Status.Code == "Failure")
                {
                    response = null;
                }
                else
                {
                    // Each accepted online response refreshes the cached copy, which is what the
                    // offline branch reads when a later online check fails.
                    BlingLicenseResponse.SerializeToXMLFile(response, licensePath);
                }
            }

            //Try offline
            if (response == null && File.Exists(licensePath))
            {
                try
                {
                    response = BlingLicenseResponse.DeserializeFromXMLFile(licensePath);
                }
                catch
                {
                    response = null;
                }
            }

            //No License
            if (response == null)
            {
                // Fallback license with the current machine ID and no feature names, so the
                // current license is never null after this method returns.
                response = new BlingLicenseResponse();
                response.MachineID = MachineID.CurrentMachineID;
                response.Features = new BlingLicenseFeature();
                response.Features.FeatureNames = new string[] { };
            }

            //Set the current license
            BlingLicensing.CurrentLicense = response;
        }
        #endregion

        #region OnProgramAlreadyRunning
        /// <summary>
        /// Passes the command line requests to the copy of the program that is already running
        /// </summary>
        protected override bool OnProgramAlreadyRunning()
        {
            // Any failure to connect or send is swallowed: messages already sent stay sent, the
            // rest are dropped, and Close is skipped.
            try
            {
                //Send the message to the other instance
                NamedPipesClient client = new NamedPipesClient();
                client.PipeServerName = @"\\.\pipe\" + "IVDownloadURLPipe";
                client.Connect();

                // Each URL goes as one line of the form verb|url ending in CRLF, with download,
                // video or audio depending on its list; for example, a "/audio X" argument is sent
                // as audio|X followed by CRLF.
                for (int i = 0; i < CommandLineParser.DownloadUrls.Count; i++)
                {
                    client.SendMessage(string.Format("download|{0}\r\n", CommandLineParser.DownloadUrls[i]));
                }

                for (int i = 0; i < CommandLineParser.ConvertUrls.Count; i++)
                {
                    client.SendMessage(string.Format("video|{0}\r\n", CommandLineParser.ConvertUrls[i]));
                }

                for (int i = 0; i < CommandLineParser.AudioUrls.Count; i++)
                {
                    client.SendMessage(string.Format("audio|{0}\r\n", CommandLineParser.AudioUrls[i]));
                }

                if (CommandLineParser.ShowSettings)
                {
                    client.SendMessage("settings");
                }

                if (CommandLineParser.ShowShop)
                {
                    client.SendMessage("shop");
                }

                client.Close();
            }
            catch 
            { }

            // Always returns false after forwarding, whether or not sending succeeded.
            return false;
        }

        #endregion

        #region Application_Startup
        protected override void Application_Startup(object sender, StartupEventArgs e)
        {
            //Try to run the update program
            string path = FileUtil.FixFolderPath(AppDomain.CurrentDomain.BaseDirectory) + "update.exe";
            if (System.IO.File.Exists(path))
                System.Diagnostics.Process.Start(path);

            // Parsing comes before the base startup, so the static request lists and flags are
            // already filled when the base class continues.
            CommandLineParser.ParseCommandLine(e.Args);

            base.Application_Startup(sender, e);
        }
        #endregion

        #region BasicApplication_DispatcherUnhandledException
        private void BasicApplication_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            //Save crash report
            string path = FileUtil.FixFolderPath(SettingManager.GetSettingsFolder()) + "InternetDownloader_CrashReport.txt";
            // Only the top exception and its direct inner exception are recorded; deeper inner
            // exceptions are left out.
            string text = string.Format("Message: {0}\r\nSource: {1}\r\nStack: {2}\r\n", e.Exception.Message, e.Exception.Source, e.Exception.StackTrace);
            if (e.Exception.InnerException != null)
                text += string.Format("\r\nInner Exception\r\nMessage: {0}\r\nSource: {1}\r\nStack: {2}\r\n",
                    e.Exception.InnerException.Message,
                    e.Exception.InnerException.Source,
                    e.Exception.InnerException.StackTrace);

            System.IO.File.WriteAllText(path, text);
            System.Windows.MessageBox.Show(string.Format("An unhandled error has taken place.\r\nA crash report has been saved to {0}.", path));
            e.Handled = true;
            System.Windows.Application.Current.Shutdown();
        }
        #endregion
    }
}
