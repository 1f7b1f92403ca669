/*
 * Drives one download entry through up to three stages, each on its own background thread: parsing
 * the page to find the media, downloading it, and optionally encoding it. Parse starts the parser,
 * and on success the entry either goes straight into Download or waits, depending on AutoDownload.
 * Download reuses the earlier parse result and writes either to the final file or, when encode
 * settings were given, to a temp file that the encode stage converts. Encode settings persist once
 * set, and FileCompleted fires after the last stage that runs.
 */
using ValleTec.Core;
using ValleTec.Encoding;
using ValleTec.Internet;
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using Size = System.Windows.Size;

namespace InternetVideoDownloader
{
    public class DownloaderDetails : Details
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected",
            typeof(bool), typeof(DownloaderDetails), new PropertyMetadata(false));
        public static readonly DependencyProperty PageURLProperty = DependencyProperty.Register("PageURL",
            typeof(string), typeof(DownloaderDetails), new PropertyMetadata(""));
        public static readonly Size THUMBNAIL_SIZE = new Size(52, 30);

        public bool IsSelected 
        {
            get
            {
                return (bool)GetValue(IsSelectedProperty);
            }
            set
            {
                SetValue(IsSelectedProperty, value);
            }
        }

        public string PageURL
        {
            get
            {
                return (string)GetValue(PageURLProperty);
            }
            set
            {
                SetValue(PageURLProperty, value);
            }
        }

        public string DownloadURL { get; set; }
        public string DownloadPath { get; set; }

        /// <summary>
        /// Each stage keeps its own thread so Cancel can stop whichever one is busy; errors and
        /// cancellations of all three go to the same shared handlers.
        /// </summary>
        private ProgressItemBackgroundThread m_ParserThread = new ProgressItemBackgroundThread("PageParsingThread");
        private ProgressItemBackgroundThread m_DownloadThread = new ProgressItemBackgroundThread("URLDownloadThread");
        private ProgressItemBackgroundThread m_EncodeThread = new ProgressItemBackgroundThread("EncodeThread");
        /// <summary>
        /// Once set it is never cleared, so a later Download or Parse without settings still
        /// encodes.
        /// </summary>
        private EncoderCMDSettings m_EncodeSettings;

        public bool AutoDownload { get; set; }
        /// <summary>
        /// Number of connections given to each download; the constructor sets it to 1.
        /// </summary>
        public int DownloadThreadCount { get; set; }
        public event EventHandler FileCompleted;

        public DownloaderDetails()
        {
            // The parser thread reports no progress updates; only the download and encode threads
            // wire ProgressItemUpdated.
            m_ParserThread.ProgressItemSuccess += ParserThread_ProgressItemSuccess;
            m_ParserThread.ProgressItemError += ProgressItemThread_ProgressItemError;
            m_ParserThread.ProgressItemCanceled += ProgressItemThread_ProgressItemCanceled;
            m_DownloadThread.ProgressItemSuccess += DownloadThread_ProgressItemSuccess;
            m_DownloadThread.ProgressItemUpdated += ProgressItemThread_ProgressItemUpdated;
            m_DownloadThread.ProgressItemError += ProgressItemThread_ProgressItemError;
            m_DownloadThread.ProgressItemCanceled += ProgressItemThread_ProgressItemCanceled;
            m_EncodeThread.ProgressItemSuccess += EncodeThread_ProgressItemSuccess;
            m_EncodeThread.ProgressItemUpdated += ProgressItemThread_ProgressItemUpdated;
            m_EncodeThread.ProgressItemError += ProgressItemThread_ProgressItemError;
            m_EncodeThread.ProgressItemCanceled += ProgressItemThread_ProgressItemCanceled;
            DownloadThreadCount = 1;
        }

        private void ParserThread_ProgressItemSuccess(object sender, ProgressItemEventArgs e)
        {
            // The title from the parse result becomes the entry's name until Download replaces it
            // with the output file name.
            var Parser = m_ParserThread.ProgressItem as ParsePageProgressItem;
            Filename = Parser.Download.Title;
            if (AutoDownload)
            {
                // Passing reparse false makes Download reuse the parse just finished instead of
                // starting another.
                Download(PageURL, false);
            }
            else
            {
                // Without auto download the entry stops here until Download is called.
                IsWaiting = true;
                Status = "Waiting...";
                Thumbnail = InternetDownloaderDocument.WAITING_THUMBNAIL;
            }
        }

        private void DownloadThread_ProgressItemSuccess(object sender, ProgressItemEventArgs e)
        {
            if (m_EncodeSettings != null)
            {
                Thumbnail = InternetDownloaderDocument.ENCODE_THUMBNAIL;
                // The downloaded temp file is probed so that the encode keeps the source frame
                // rate and never scales above the source height.
                var VideoInfo = ValleTec.Core.VideoInfo.GetFromPath(m_EncodeSettings.InputPath);
                m_EncodeSettings.VideoFrameRateDenominator = VideoInfo.FramerateDenominator;
                m_EncodeSettings.VideoFrameRateNumerator = VideoInfo.FramerateNumerator;
                // When the requested height exceeds the source, the whole size is replaced by the
                // source resolution; for example, a 1280x720 request on a 640x360 source becomes
                // 640x360.
                if (m_EncodeSettings.VideoSize.Height > VideoInfo.CompleteResolution.Height)
                {
                    m_EncodeSettings.VideoSize = VideoInfo.CompleteResolution;
                }
                if (!VideoInfo.IsWidescreen)
                {
                    // Non-widescreen sources get a 4:3 width from the current height, so a height
                    // of 480 gives 640 by 480 and a height of 360 gives 480 by 360.
                    m_EncodeSettings.VideoSize = new Size((m_EncodeSettings.VideoSize.Height / 3) * 4, m_EncodeSettings.VideoSize.Height);
                }

                // The encode progress item is bound to the dispatcher of whichever thread raises
                // this success callback.
                var ProgressItem = new EncoderCMDProgressItem(Dispatcher.CurrentDispatcher);
                ProgressItem.Title = "Encoding";
                ProgressItem.Settings = m_EncodeSettings;
                m_EncodeThread.ProgressItem = ProgressItem;
                m_EncodeThread.Run();
            }
            else
            {
                // Without encoding, the download itself is the last stage, so the entry completes
                // here.
                IsCompleted = true;
                if (FileCompleted != null)
                {
                    FileCompleted(this, new EventArgs());
                }
            }
        }

        private void EncodeThread_ProgressItemSuccess(object sender, ProgressItemEventArgs e)
        {
            IsCompleted = true;
            if (FileCompleted != null)
            {
                FileCompleted(this, new EventArgs());
            }   
        }
        
        /// <summary>
        /// Encode settings replace the stored ones only when they are non-null; download decides
        /// whether a successful parse goes on to Download.
        /// </summary>
        public void Parse(string url, bool download, EncoderCMDSettings encodeSettings = null)
        {
            Status = "Parsing...";
            PageURL = url;
            AutoDownload = download;
            Thumbnail = InternetDownloaderDocument.PARSING_THUMBNAIL;
            m_ParserThread.ProgressItem = new ParsePageProgressItem
            {
                Title = "Parsing",
                PageURL = url
            };
            if (encodeSettings != null)
            {
                m_EncodeSettings = encodeSettings;
            }
            IsBusy = true;
            m_ParserThread.Run();
        }

        public void Download(string url, bool reparse, EncoderCMDSettings encodeSettings = null)
        {
            // A previous parse result is reused only when one exists and reparse is false;
            // otherwise Parse runs with download true, which calls back here once parsing
            // succeeds.
            var ParsePage = m_ParserThread.ProgressItem as ParsePageProgressItem;
            if (ParsePage == null || reparse)
            {
                Parse(url, true, encodeSettings);
            }
            else
            {
                if (encodeSettings != null)
                {
                    m_EncodeSettings = encodeSettings;
                }
                Thumbnail = InternetDownloaderDocument.DOWNLOAD_THUMBNAIL;
                var ProgressItem = new DownloadProgressItemEx();
                ProgressItem.Title = "Downloading";
                // Size, source URL, user agent, referer and cookies all come from the stored parse
                // result.
                ProgressItem.TotalBytes = ParsePage.DownloadSize;
                ProgressItem.InputURL = ParsePage.Download.URL;
                ProgressItem.UserAgent = ParsePage.Download.UserAgent;
                ProgressItem.Referer = ParsePage.Download.Referer;
                ProgressItem.Cookies = ParsePage.Download.Cookies;
                ProgressItem.Connections = DownloadThreadCount;
                if (m_EncodeSettings != null)
                {
                    // When encoding is set, the download goes to a temp file with the source
                    // extension. The encode step then reads it from InputPath and writes the final
                    // file in the download folder.
                    ProgressItem.OutputPath = TempManager.GetTempFile(ParsePage.Download.Extension);
                    m_EncodeSettings.InputPath = ProgressItem.OutputPath;
                    var Extension = EncoderCMDSettings.GetOutputDevice(m_EncodeSettings.OutputType).FileExtension;
                    // The final name is the page title with backslashes removed, placed in
                    // DownloadPath, with the encoder's output extension.
                    m_EncodeSettings.OutputPath = FileUtil.GenerateFilePath(DownloadPath, ParsePage.Download.Title.Replace(@"\", ""), Extension);

                    // An empty file is created at the output path because ExtractAssociatedIcon
                    // needs an existing file to read the icon from.
                    File.Create(m_EncodeSettings.OutputPath).Close();
                    OutputPath = m_EncodeSettings.OutputPath;
                    FileIcon = Util.LoadBitmap(Icon.ExtractAssociatedIcon(m_EncodeSettings.OutputPath).ToBitmap());
                    // Audio outputs show just the format and the source size; other outputs go
                    // through LoadQualityInfo with the friendly format name and the requested
                    // video size.
                    if (m_EncodeSettings.OutputType == EncoderCMDOutput.mp3)
                    {
                        QualityInfo = string.Format("Quality: MP3, {0}",
                            FileUtil.UpConvertBytes(ParsePage.DownloadSize, true));
                    }
                    else if (m_EncodeSettings.OutputType == EncoderCMDOutput.wav)
                    {
                        QualityInfo = string.Format("Quality: WAV, {0}",
                            FileUtil.UpConvertBytes(ParsePage.DownloadSize, true));
                    }
                    else if (m_EncodeSettings.OutputType == EncoderCMDOutput.m4a)
                    {
                        QualityInfo = string.Format("Quality: M4A, {0}",
                            FileUtil.UpConvertBytes(ParsePage.DownloadSize, true));
                    }
                    else if (m_EncodeSettings.OutputType == EncoderCMDOutput.flac)
                    {
                        QualityInfo = string.Format("Quality: FLAC, {0}",
                            FileUtil.UpConvertBytes(ParsePage.DownloadSize, true));
                    }
                    else
                    {
                        LoadQualityInfo(InternetDownloaderDocument.GetFormatFriendlyName(m_EncodeSettings.OutputType.ToString()), m_EncodeSettings.VideoSize, FileUtil.UpConvertBytes(ParsePage.DownloadSize, true));
                    }
                }
                else
                {
                    // Without encoding, the download writes straight to the final path with the
                    // source extension.
                    OutputPath = FileUtil.GenerateFilePath(DownloadPath, ParsePage.Download.Title.Replace(@"\", ""), ParsePage.Download.Extension);
                    ProgressItem.OutputPath = OutputPath;
                }
                // The displayed name switches from the page title to the chosen output file name.
                Filename = Path.GetFileName(OutputPath);
                IsBusy = true;
                m_DownloadThread.ProgressItem = ProgressItem;
                m_DownloadThread.Run();
            }
        }

        /// <summary>
        /// Stops each stage that is currently busy; idle stages are left alone.
        /// </summary>
        public void Cancel()
        {
            if (m_ParserThread.IsBusy)
            {
                m_ParserThread.Cancel();
            }
            if (m_DownloadThread.IsBusy)
            {
                m_DownloadThread.Cancel();
            }
            if (m_EncodeThread.IsBusy)
            {
                m_EncodeThread.Cancel();
            }
        }
    }
}
