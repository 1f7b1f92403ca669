/*
 * Downloads one URL to a file as a progress item. OnStart resolves the output path, starts an
 * asynchronous WebClientEx download into a temporary file, and blocks, polling every 100 ms, until
 * the completion handler clears m_IsDownloading. The progress handler feeds the inherited byte
 * counters, and the base class's m_ShouldCancel flag makes the loop cancel the client. Only a
 * download that was neither cancelled nor failed is moved to the resolved path, and an error
 * reported by the client is rethrown as a WebException.
 */
using System;
using System.Net;
using ValleTec.Core;
using System.IO;
using System.ComponentModel;
using System.Threading;

namespace ValleTec.Internet
{
    public class DownloadProgressItem : ProgressItem
    {
        public string InputURL { get; set; }
        public string OutputFolder { get; set; }
        public string FileName { get; set; }
        public bool Overwrite { get; set; }

        //If not null we use this path over our other properties
        public string OutputPath { get; set; }

        /// <summary>
        /// Set true just before the download starts and false by the completion handler; OnStart's
        /// loop spins until it clears.
        /// </summary>
        private bool m_IsDownloading;
        /// <summary>
        /// Set when starting the download throws, which suppresses both the WebException and the
        /// final move.
        /// </summary>
        private bool m_DownloadFailed;
        /// <summary>
        /// The Error of the completion event, null when the download succeeded.
        /// </summary>
        private Exception m_DownloadError;

        public DownloadProgressItem()
        {
            Title = "Downloading Data";
            OutputPath = null;
            UserAgent = WebClientEx.FIREFOX_USER_AGENT;
        }

        public CookieContainer Cookies
        {
            get;
            set;
        }
        public string UserAgent
        {
            get;
            set;
        }
        public string Referer
        {
            get;
            set;
        }

        public override void OnStart()
        {
            base.OnStart();

            if (InputURL == null)
            {
                throw new NullReferenceException("The input URL is null");
            }

            if (OutputPath == null)
            {
                if (OutputFolder == null)
                {
                    throw new NullReferenceException("The output URL is null");
                }

                OutputFolder = FileUtil.FixFolderPath(OutputFolder);

                if (FileName == null)
                {
                    FileName = GenerateFilePath();
                }

                // A name without an extension takes the URL's extension, else .dat; e.g. FileName
                // "clip" with URL ".../v.flv" becomes "clip.flv".
                if (!Path.HasExtension(FileName))
                {
                    if (Path.HasExtension(InputURL))
                    {
                        FileName += Path.GetExtension(InputURL);
                    }
                    else
                    {
                        FileName += ".dat";
                    }
                }

                OutputPath = OutputFolder + FileName;

                // Without Overwrite the path is rebuilt by FileUtil.GenerateFilePath from the
                // folder, the base name and the extension.
                if (!Overwrite)
                {
                    OutputPath = FileUtil.GenerateFilePath(OutputFolder, Path.GetFileNameWithoutExtension(FileName), Path.GetExtension(FileName));
                }
            }

            // This check also covers a caller-supplied OutputPath, which skips all of the
            // resolution above.
            if (File.Exists(OutputPath) && !Overwrite)
            {
                throw new IOException("File: " + OutputPath + " Already Exists");
            }

            Logger.WriteHeader("Internet Download");
            Logger.WriteLine("To: " + OutputPath);
            Logger.WriteLine("From: " + InputURL);

            WebClientEx wc = new WebClientEx();
            wc.DownloadFileCompleted += new AsyncCompletedEventHandler(WebClientEx_DownloadFileCompleted);
            wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(WebClientEx_DownloadProgressChanged);

            if (Cookies != null)
            {
                wc.Cookies = Cookies;
            }
            if (Referer != null)
            {
                wc.Referer = Referer;
            }
            if (UserAgent != null)
            {
                wc.UserAgent = UserAgent;
            }

            // The data lands in a temp file first, so OutputPath is only touched after a finished
            // download.
            string outputPath = TempManager.GetTempFile();
            try
            {
                m_DownloadFailed = false;
                m_IsDownloading = true;
                wc.DownloadFileAsync(new Uri(InputURL), outputPath);

                // m_IsDownloading is only cleared by the completion handler, so CancelAsync does
                // not end the loop by itself; the loop ends when the client reports completion
                // after cancelling.
                while (m_IsDownloading)
                {
                    System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(100));

                    if (m_ShouldCancel)
                    {
                        wc.CancelAsync();
                    }
                }
            }
            catch (Exception e)
            {
                // Reached when starting the download throws, such as for an InputURL that new Uri
                // rejects.
                Logger.WriteLine("Failed to open the File Stream");
                Logger.WriteLine(e);
                m_DownloadFailed = true;
            }

            if (m_DownloadError != null && !m_ShouldCancel)
            {
                throw new WebException("Unable to download " + InputURL + ": " + m_DownloadError.Message, m_DownloadError);
            }

            if (!m_ShouldCancel && !m_DownloadFailed)
            {
                // File.Move throws if the destination exists, so an older file is deleted first.
                if (File.Exists(OutputPath))
                {
                    File.Delete(OutputPath);
                }

                File.Move(outputPath, OutputPath);
            }
        }

        void WebClientEx_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            m_DownloadError = e.Error;
            m_IsDownloading = false;
        }
        void WebClientEx_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            m_CurrentBytes = e.BytesReceived;
            // WebClient reports -1 here when the server sends no length.
            m_TotalBytes = e.TotalBytesToReceive;
        }

        private string GenerateFilePath()
        {
            string outfile = InputURL.Substring(InputURL.LastIndexOf("/") + 1);

            string ext = Path.GetExtension(outfile);
            outfile = Path.GetFileNameWithoutExtension(outfile);

            //If the URL doesn't have an extension for whatever reason, just use dat.
            //As a failsafe if outfile is empty just call it something.
            if (string.IsNullOrEmpty(ext))
            {
                ext = ".dat";
            }
            if (string.IsNullOrEmpty(outfile))
            {
                outfile = "UnknownFileName";
            }

            return outfile + ext;
        }
    }
}
