/*
 * Hosts the downloader's main document: addresses from the URL box, the command line and a local
 * named pipe become download items, and a one-second timer paces when those items start, while a
 * separate tab runs file conversions. Format, quality and thread-count choices are persisted
 * settings that are clamped to what the current license allows, both at startup and whenever a
 * menu or combobox changes them; a refused choice offers to open the embedded shop browser at the
 * missing feature. Each finished file's path goes into a shared queue that a background thread
 * drains one path per run, loading media details and thumbnails back into the matching list
 * entries. Output paths of completed items are saved as pipe-separated settings when the document
 * closes and rebuilt into list entries when it loads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using ValleTec.Core;
using ValleTec.Core.UI;
using ValleTec.Encoding;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using mshtml;
using System.Windows.Navigation;

namespace InternetVideoDownloader
{
    /// <summary>
    /// Interaction logic for InternetDownloaderDocument.xaml
    /// </summary>
    public partial class InternetDownloaderDocument : DocumentControl
    {
        /// <summary>
        /// Defaults to a subfolder of the Downloads folder under the user profile. Download copies
        /// this value into each new item's DownloadPath, and OnDocumentLoaded creates the folder if
        /// it does not exist.
        /// </summary>
        public static readonly SettingDependencyProperty DownloadFolderProperty = SettingDependencyProperty.Register(SettingProperty.Register("DownloadFolder", typeof(string), Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads"), "Internet Video Downloads")), typeof(InternetDownloaderDocument));
        public string DownloadFolder
        {
            get { return (string)GetValue(DownloadFolderProperty.Property); }
            set { SetValue(DownloadFolderProperty.Property, value); }
        }

        /// <summary>
        /// Format strings kept in these settings must match EncoderCMDOutput member names exactly.
        /// Download and ConvertGoButton_Click turn them into enum values with Enum.Parse, which is
        /// case-sensitive here and throws for a name that is not a member.
        /// </summary>
        public static readonly SettingDependencyProperty DownloadFormatProperty = SettingDependencyProperty.Register(SettingProperty.Register("DownloadFormat", typeof(string), "h264"), typeof(InternetDownloaderDocument));
        public string DownloadFormat
        {
            get { return (string)GetValue(DownloadFormatProperty.Property); }
            set { SetValue(DownloadFormatProperty.Property, value); }
        }

        /// <summary>
        /// Display label paired with DownloadFormat. The constructor and the format menu handler
        /// recompute it with GetFormatFriendlyName after the format is validated, and Download
        /// writes it into the encoder's "comment" metadata.
        /// </summary>
        public static readonly SettingDependencyProperty DownloadFormatFriendlyNameProperty = SettingDependencyProperty.Register(SettingProperty.Register("DownloadFormatFriendlyName", typeof(string), "Computer"), typeof(InternetDownloaderDocument));
        public string DownloadFormatFriendlyName
        {
            get { return (string)GetValue(DownloadFormatFriendlyNameProperty.Property); }
            set { SetValue(DownloadFormatFriendlyNameProperty.Property, value); }
        }

        /// <summary>
        /// Quality strings pick a fixed frame size in Download and ConvertGoButton_Click. 480p,
        /// 720p and 1080p are license-gated through GetValidQuality, while 360p and 240p pass
        /// unchecked.
        /// </summary>
        public static readonly SettingDependencyProperty DownloadQualityProperty = SettingDependencyProperty.Register(SettingProperty.Register("DownloadQuality", typeof(string), "480p"), typeof(InternetDownloaderDocument));
        public string DownloadQuality
        {
            get { return (string)GetValue(DownloadQualityProperty.Property); }
            set { SetValue(DownloadQualityProperty.Property, value); }
        }

        /// <summary>
        /// The Convert* settings feed only ConvertGoButton_Click and the convert tab's menus, so
        /// they are independent of the Download tab's choices.
        /// </summary>
        public static readonly SettingDependencyProperty ConvertFormatProperty = SettingDependencyProperty.Register(SettingProperty.Register("ConvertFormat", typeof(string), "h264"), typeof(InternetDownloaderDocument));
        public string ConvertFormat
        {
            get { return (string)GetValue(ConvertFormatProperty.Property); }
            set { SetValue(ConvertFormatProperty.Property, value); }
        }

        public static readonly SettingDependencyProperty ConvertFormatFriendlyNameProperty = SettingDependencyProperty.Register(SettingProperty.Register("ConvertFormatFriendlyName", typeof(string), "Computer"), typeof(InternetDownloaderDocument));
        public string ConvertFormatFriendlyName
        {
            get { return (string)GetValue(ConvertFormatFriendlyNameProperty.Property); }
            set { SetValue(ConvertFormatFriendlyNameProperty.Property, value); }
        }

        public static readonly SettingDependencyProperty ConvertQualityProperty = SettingDependencyProperty.Register(SettingProperty.Register("ConvertQuality", typeof(string), "480p"), typeof(InternetDownloaderDocument));
        public string ConvertQuality
        {
            get { return (string)GetValue(ConvertQualityProperty.Property); }
            set { SetValue(ConvertQualityProperty.Property, value); }
        }

        /// <summary>
        /// Toolbar settings serve "video|" and "audio|" pipe lines and the command-line convert and
        /// audio lists. Video and audio each keep their own format, but both share ToolbarQuality.
        /// </summary>
        public static readonly SettingDependencyProperty ToolbarVideoFormatProperty = SettingDependencyProperty.Register(SettingProperty.Register("ToolbarVideoFormat", typeof(string), "h264"), typeof(InternetDownloaderDocument));
        public string ToolbarVideoFormat
        {
            get { return (string)GetValue(ToolbarVideoFormatProperty.Property); }
            set { SetValue(ToolbarVideoFormatProperty.Property, value); }
        }

        public static readonly SettingDependencyProperty ToolbarAudioFormatProperty = SettingDependencyProperty.Register(SettingProperty.Register("ToolbarAudioFormat", typeof(string), "mp3"), typeof(InternetDownloaderDocument));
        public string ToolbarAudioFormat
        {
            get { return (string)GetValue(ToolbarAudioFormatProperty.Property); }
            set { SetValue(ToolbarAudioFormatProperty.Property, value); }
        }

        public static readonly SettingDependencyProperty ToolbarVideoFormatFriendlyNameProperty = SettingDependencyProperty.Register(SettingProperty.Register("ToolbarVideoFormatFriendlyName", typeof(string), "Computer"), typeof(InternetDownloaderDocument));
        public string ToolbarVideoFormatFriendlyName
        {
            get { return (string)GetValue(ToolbarVideoFormatFriendlyNameProperty.Property); }
            set { SetValue(ToolbarVideoFormatFriendlyNameProperty.Property, value); }
        }

        public static readonly SettingDependencyProperty ToolbarAudioFormatFriendlyNameProperty = SettingDependencyProperty.Register(SettingProperty.Register("ToolbarAudioFormatFriendlyName", typeof(string), "MP3 Audio"), typeof(InternetDownloaderDocument));
        public string ToolbarAudioFormatFriendlyName
        {
            get { return (string)GetValue(ToolbarAudioFormatFriendlyNameProperty.Property); }
            set { SetValue(ToolbarAudioFormatFriendlyNameProperty.Property, value); }
        }

        public static readonly SettingDependencyProperty ToolbarQualityProperty = SettingDependencyProperty.Register(SettingProperty.Register("ToolbarQuality", typeof(string), "480p"), typeof(InternetDownloaderDocument));
        public string ToolbarQuality
        {
            get { return (string)GetValue(ToolbarQualityProperty.Property); }
            set { SetValue(ToolbarQualityProperty.Property, value); }
        }

        /// <summary>
        /// A plain dependency property, not registered as a setting. It holds the source file for
        /// the next conversion and is set by the queue buttons or by the file picker.
        /// </summary>
        public static readonly DependencyProperty ConvertPathProperty = DependencyProperty.Register("ConvertPath", typeof(string), typeof(InternetDownloaderDocument));
        public string ConvertPath
        {
            get { return (string)GetValue(ConvertPathProperty); }
            set { SetValue(ConvertPathProperty, value); }
        }

        /// <summary>
        /// Read and written straight through SettingManager instead of the dependency-property
        /// store. It caps how many items may be busy across both lists; DetailCheckTimer_Tick and
        /// Download compare it with GetBusyCount.
        /// </summary>
        public static readonly SettingProperty MaxDownloadCountProperty = SettingProperty.Register("MaxDownloadCount", typeof(int), 1);
        public int MaxDownloadCount
        {
            get { return (int)SettingManager.GetSettingValue(MaxDownloadCountProperty); }
            set { SettingManager.SetSettingValue(MaxDownloadCountProperty, value); }
        }

        /// <summary>
        /// Copied onto each DownloaderDetails when the item is created, and again just before the
        /// timer starts it, so a change reaches items that have not started yet.
        /// </summary>
        public static readonly SettingProperty DownloadThreadCountProperty = SettingProperty.Register("DownloadThreadCount", typeof(int), 1);
        public int DownloadThreadCount
        {
            get { return (int)SettingManager.GetSettingValue(DownloadThreadCountProperty); }
            set { SettingManager.SetSettingValue(DownloadThreadCountProperty, value); }
        }

        /// <summary>
        /// Passed as the encoder thread count for downloads only; ConvertGoButton_Click sets its
        /// own count from the processor count.
        /// </summary>
        public static readonly SettingProperty EncodeThreadCountProperty = SettingProperty.Register("EncodeThreadCount", typeof(int), 1);
        public int EncodeThreadCount
        {
            get { return (int)SettingManager.GetSettingValue(EncodeThreadCountProperty); }
            set { SettingManager.SetSettingValue(EncodeThreadCountProperty, value); }
        }

        /// <summary>
        /// Output paths of completed downloads joined by '|', for example "C:\v\a.mp4|C:\v\b.mp3".
        /// OnDocumentClosed writes it, and OnDocumentLoaded reads it back. It stays empty when
        /// nothing completed.
        /// </summary>
        public static readonly SettingProperty DownloadedFilesProperty = SettingProperty.Register("DownloadedFiles", typeof(string), "");
        public string DownloadedFiles
        {
            get { return (string)SettingManager.GetSettingValue(DownloadedFilesProperty); }
            set { SettingManager.SetSettingValue(DownloadedFilesProperty, value); }
        }

        /// <summary>
        /// The same pipe-separated list, kept for completed conversions.
        /// </summary>
        public static readonly SettingProperty ConvertedFilesProperty = SettingProperty.Register("ConvertedFiles", typeof(string), "");
        public string ConvertedFiles
        {
            get { return (string)SettingManager.GetSettingValue(ConvertedFilesProperty); }
            set { SettingManager.SetSettingValue(ConvertedFilesProperty, value); }
        }

        /// <summary>
        /// Image resources loaded from this assembly through pack URIs. Because the fields are
        /// static, every document instance shares the same BitmapImage objects.
        /// </summary>
        public static readonly BitmapImage AUDIO_ONLY_THUMBNAIL = new BitmapImage(new Uri("pack://application:,,,/InternetVideoDownloader;component/CompiledResources/Images/audioonly.png"));
        public static readonly BitmapImage PARSING_THUMBNAIL = new BitmapImage(new Uri("pack://application:,,,/InternetVideoDownloader;component/CompiledResources/Images/waiting.png"));
        public static readonly BitmapImage WAITING_THUMBNAIL = new BitmapImage(new Uri("pack://application:,,,/InternetVideoDownloader;component/CompiledResources/Images/waiting.png"));
        public static readonly BitmapImage DOWNLOAD_THUMBNAIL = new BitmapImage(new Uri("pack://application:,,,/InternetVideoDownloader;component/CompiledResources/Images/download.png"));
        public static readonly BitmapImage ENCODE_THUMBNAIL = new BitmapImage(new Uri("pack://application:,,,/InternetVideoDownloader;component/CompiledResources/Images/encoding.png"));
        public static readonly BitmapImage ERROR_THUMBNAIL = new BitmapImage(new Uri("pack://application:,,,/InternetVideoDownloader;component/CompiledResources/Images/parsing.png"));
        /// <summary>
        /// Drives DetailCheckTimer_Tick, which starts waiting downloads when a slot is free.
        /// </summary>
        private DispatcherTimer m_DetailCheckTimer = new DispatcherTimer();
        /// <summary>
        /// Receives text lines from other processes. Each line asks for a download or for a tab to
        /// be shown.
        /// </summary>
        private NamedPipesServer m_PipeServer = new NamedPipesServer();
        /// <summary>
        /// Captured by the field initializer on the thread that constructs the control. Pipe
        /// callbacks use it to queue their work back onto that dispatcher.
        /// </summary>
        private Dispatcher m_UIDispatcher = Dispatcher.CurrentDispatcher;
        private MessageWindowQueue m_MessageManager = new MessageWindowQueue();
        /// <summary>
        /// Paths of finished files whose media details are still to be loaded. The completion
        /// handlers and OnDocumentLoaded fill it, and m_LoadInfoThread takes one path off per run.
        /// </summary>
        private Queue<string> m_LoadInfoQueue = new Queue<string>();
        /// <summary>
        /// Its DoWork and Completed delegates are set in the constructor. Completed reruns the
        /// thread while paths remain, which chains the runs.
        /// </summary>
        private BackgroundThread m_LoadInfoThread = new BackgroundThread("VideoInfoThread");

        /// <summary>
        /// Download items are kept newest first because Download inserts at index 0. The timer
        /// scans from index 0, so the newest waiting item is the first one started.
        /// </summary>
        public ThreadSafeObservableCollection<DownloaderDetails> DownloadDetails { get; set; }
        /// <summary>
        /// Conversion items, also newest first because ConvertGoButton_Click inserts at index 0.
        /// </summary>
        public ThreadSafeObservableCollection<ConverterDetails> ConverterDetails { get; set; }

        public InternetDownloaderDocument()
        {
            // Both collections are created before InitializeComponent, so they are non-null by the
            // time the markup is loaded.
            ConverterDetails = new ThreadSafeObservableCollection<ConverterDetails>();

            DownloadDetails = new ThreadSafeObservableCollection<DownloaderDetails>();
            InitializeComponent();

            // Each tick may start at most one waiting download. With three items waiting and
            // enough free slots, they start over about three seconds.
            m_DetailCheckTimer.Interval = TimeSpan.FromMilliseconds(1000);
            m_DetailCheckTimer.Tick += new EventHandler(DetailCheckTimer_Tick);
            m_DetailCheckTimer.Start();

            // The handler is subscribed before Start, so it is already in place when the server
            // begins listening.
            m_PipeServer.StringMessageReceived += new NamedPipesServer.StringMessageReceivedHandler(PipeServer_StringMessageReceived);
            // Local named-pipe address. Other processes write command lines to it, and
            // PipeServer_StringMessageReceived parses them.
            m_PipeServer.PipeName = "\\\\.\\pipe\\IVDownloadURLPipe";
            m_PipeServer.Start();

            // Navigated is hooked before the first navigation, so the license-reload marker is
            // checked on the first shop page as well.
            m_ShopBrowser.Navigated += new NavigatedEventHandler(ShopBrowser_Navigated);
            m_ShopBrowser.Navigate(string.Format("http://www.videoshop.example/shop/?mid={0}&pid=100", MachineID.CurrentMachineID));

            // The worker delegates must be set before any Run call; OnDocumentLoaded may call Run
            // right after construction.
            m_LoadInfoThread.DoWork = new BackgroundThreadDoWork(LoadInfoThread_DoWork);
            m_LoadInfoThread.Completed = new BackgroundThreadCompleted(LoadInfoThread_Completed);

            // Shows the current temp folder; TempFolderButton_FolderSelected keeps this box and
            // TempManager in step afterwards.
            m_TempFolderTextbox.Text = TempManager.DefaultTempPath;

            // ShowShop is tested after ShowSettings, so when both flags are set, tab 3 ends up
            // selected.
            if (CommandLineParser.ShowSettings)
                m_TabSections.SelectedIndex = 4;

            if (CommandLineParser.ShowShop)
                m_TabSections.SelectedIndex = 3;

            // A stored count above 1 is reset to 1 unless the license has the matching feature, so
            // a value the license does not allow never takes effect.
            if (MaxDownloadCount > 1 && !BlingLicensing.CurrentLicense.CheckFeature("concurrent"))
                MaxDownloadCount = 1;

            if (DownloadThreadCount > 1 && !BlingLicensing.CurrentLicense.CheckFeature("connections"))
                DownloadThreadCount = 1;

            if (EncodeThreadCount > 1 && !BlingLicensing.CurrentLicense.CheckFeature("multicore"))
                EncodeThreadCount = 1;

            // Every persisted choice is validated again against the current license. For example,
            // a stored ToolbarQuality of 720p without video720p becomes 360p, and a stored
            // DownloadFormat of flac without flacoutput becomes mp3. Friendly names are recomputed
            // from the validated formats so that label and format stay in step.
            ToolbarQuality = GetValidQuality(ToolbarQuality);
            DownloadQuality = GetValidQuality(DownloadQuality);
            ConvertQuality = GetValidQuality(ConvertQuality);
            DownloadFormat = GetValidFormat(DownloadFormat);
            DownloadFormatFriendlyName = GetFormatFriendlyName(DownloadFormat);
            ConvertFormat = GetValidFormat(ConvertFormat);
            ConvertFormatFriendlyName = GetFormatFriendlyName(ConvertFormat);
            ToolbarVideoFormat = GetValidFormat(ToolbarVideoFormat);
            ToolbarVideoFormatFriendlyName = GetFormatFriendlyName(ToolbarVideoFormat);
            ToolbarAudioFormat = GetValidFormat(ToolbarAudioFormat);
            ToolbarAudioFormatFriendlyName = GetFormatFriendlyName(ToolbarAudioFormat);

            // Menu items carry their setting string in Tag. These calls check the item matching
            // each validated value and uncheck its siblings.
            CheckTaggedMenuItem(m_DownloadQualityButton.ContextMenu, DownloadQuality);
            CheckTaggedMenuItem(m_DownloadFormatButton.ContextMenu, DownloadFormat);
            CheckTaggedMenuItem(m_ConvertQualityButton.ContextMenu, ConvertQuality);
            CheckTaggedMenuItem(m_ConvertFormatButton.ContextMenu, ConvertFormat);
            CheckTaggedMenuItem(m_ToolbarQualityButton.ContextMenu, ToolbarQuality);
            CheckTaggedMenuItem(m_ToolbarVideoFormatButton.ContextMenu, ToolbarVideoFormat);
            CheckTaggedMenuItem(m_ToolbarAudioFormatButton.ContextMenu, ToolbarAudioFormat);

            // The combobox lists 1 to 4, and a count equals the item index plus one. SelectedIndex
            // is therefore the count minus one, and ConcurrentDownloadCombobox_SelectionChanged
            // reverses the mapping.
            for (int i = 0; i < 4; i++)
                m_ConcurrentDownloadCombobox.Items.Add(i + 1);

            m_ConcurrentDownloadCombobox.SelectedIndex = MaxDownloadCount - 1;

            // Connections per download are offered from 1 to 8, using the same index-plus-one
            // mapping.
            for (int i = 0; i < 8; i++)
                m_ConnectionsPerDownloadCombobox.Items.Add(i + 1);

            m_ConnectionsPerDownloadCombobox.SelectedIndex = DownloadThreadCount - 1;

            // One entry per logical processor, so a machine with 4 logical processors offers 1 to
            // 4 encode threads.
            for (int i = 0; i < SystemInfo.GetCpuNumberOfLogicalProcessors(); i++)
                m_CPUCoresPerEncodeCombobox.Items.Add(i + 1);

            m_CPUCoresPerEncodeCombobox.SelectedIndex = EncodeThreadCount - 1;
        }

        /// <summary>
        /// Maps a format to the license feature that gates it. It returns null for ungated formats,
        /// which are h264, mp3 and any unrecognised string, and callers treat null as always
        /// allowed. The result also becomes the shop's feature parameter when a choice is refused.
        /// </summary>
        private string GetFormatLicenseName(string format)
        {
            string featureName = null;
            switch (format)
            {
                case "iOS":
                    featureName = "iosoutput";
                    break;
                case "android":
                    featureName = "androidoutput";
                    break;
                case "blackberry":
                    featureName = "blackberryoutput";
                    break;
                case "xbox":
                    featureName = "windowsoutput";
                    break;
                case "mpeg4":
                    featureName = "mpegoutput";
                    break;
                case "divx":
                    featureName = "divxoutput";
                    break;
                case "wav":
                    featureName = "wavoutput";
                    break;
                case "m4a":
                    featureName = "m4aoutput";
                    break;
                case "flac":
                    featureName = "flacoutput";
                    break;
            }

            return featureName;
        }

        /// <summary>
        /// Only 1080p, 720p and 480p map to a feature. 360p, 240p and any other string return null
        /// and are therefore never restricted.
        /// </summary>
        private string GetQualityLicenseName(string quality)
        {
            string featureName = null;
            switch (quality)
            {
                case "1080p":
                    featureName = "video1080p";
                    break;
                case "720p":
                    featureName = "video720p";
                    break;
                case "480p":
                    featureName = "video480p";
                    break;
            }

            return featureName;
        }

        /// <summary>
        /// Returns the format unchanged if it is ungated or the license has its feature; a null
        /// license counts as unlicensed. Otherwise audio formats fall back to mp3 and all others to
        /// h264. For example, divx without divxoutput becomes h264. Both fallbacks are ungated, so
        /// the result always passes a second check unchanged.
        /// </summary>
        private string GetValidFormat(string format)
        {
            string newFormat = format;
            string featureName = GetFormatLicenseName(format);
            if (featureName == null)
                return format;

            if (BlingLicensing.CurrentLicense == null || !BlingLicensing.CurrentLicense.CheckFeature(featureName))
            {
                // The fallback keeps an audio choice as audio, so a refused wav, m4a or flac never
                // turns into a video output.
                if (newFormat == "wav" || newFormat == "m4a" || newFormat == "flac")
                    newFormat = "mp3";
                else
                    newFormat = "h264";
            }

            return newFormat;
        }

        /// <summary>
        /// A gated quality that is not licensed comes back as "360p". For example, 1080p without
        /// video1080p gives 360p, while 240p returns unchanged because it has no feature name.
        /// </summary>
        private string GetValidQuality(string quality)
        {
            string newQuality = quality;
            string featureName = GetQualityLicenseName(quality);
            if (featureName == null)
                return quality;

            if (BlingLicensing.CurrentLicense == null || !BlingLicensing.CurrentLicense.CheckFeature(featureName))
                return "360p";

            return newQuality;
        }

        /// <summary>
        /// Runs after each shop page load. If the page HTML contains the ReloadLicense marker
        /// comment, licensing is reloaded so that a purchase can take effect without a restart.
        /// </summary>
        private void ShopBrowser_Navigated(object sender, NavigationEventArgs e)
        {
            HTMLDocument htmldDocument = m_ShopBrowser.Document as HTMLDocument;
            // Document is null or not an mshtml HTMLDocument for non-HTML content, so there is
            // nothing to inspect.
            if (htmldDocument == null)
                return;

            // Exceptions while reading the page's DOM are ignored, so a failing page leaves the
            // license untouched.
            try
            {
                if (htmldDocument.documentElement.innerHTML.Contains("<!--ReloadLicense-->"))
                    App.LoadLicenseing();
            }
            catch
            { }
        }
        
        private void PipeServer_StringMessageReceived(NamedPipesServer.Client client, string message)
        {
            // One message may carry several commands. Splitting on both '\r' and '\n' turns a CRLF
            // into an empty entry, which matches no prefix and is skipped.
            string[] lines = message.Split('\r', '\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].StartsWith("video|"))
                {
                    // "video|" is 6 characters, so "video|abc" yields the address "abc".
                    string url = lines[i].Substring(6);
                    // Queued with BeginInvoke on the UI dispatcher, so the toolbar settings are
                    // read and Download runs on that thread, using the values current at the time
                    // the action executes.
                    m_UIDispatcher.BeginInvoke(new Action(() => Download(url, (EncoderCMDOutput)Enum.Parse(typeof(EncoderCMDOutput), ToolbarVideoFormat), ToolbarVideoFormatFriendlyName, ToolbarQuality)));
                }
                else if (lines[i].StartsWith("download|"))
                {
                    // "download|" is 9 characters long. These use the Download tab's choices.
                    string url = lines[i].Substring(9);
                    m_UIDispatcher.BeginInvoke(new Action(() => Download(url, (EncoderCMDOutput)Enum.Parse(typeof(EncoderCMDOutput), DownloadFormat), DownloadFormatFriendlyName, DownloadQuality)));
                }
                else if (lines[i].StartsWith("audio|"))
                {
                    // Audio requests use ToolbarAudioFormat but share ToolbarQuality with video
                    // requests.
                    string url = lines[i].Substring(6);
                    m_UIDispatcher.BeginInvoke(new Action(() => Download(url, (EncoderCMDOutput)Enum.Parse(typeof(EncoderCMDOutput), ToolbarAudioFormat), ToolbarAudioFormatFriendlyName, ToolbarQuality)));
                }
                else if (lines[i].StartsWith("shop"))
                {
                    m_UIDispatcher.BeginInvoke(new Action(() =>
                        {
                            m_TabSections.SelectedIndex = 3;
                            App.Current.MainWindow.Activate();
                        }));
                }
                else if (lines[i].StartsWith("settings"))
                {
                    m_UIDispatcher.BeginInvoke(new Action(() =>
                        {
                            m_TabSections.SelectedIndex = 4;
                            App.Current.MainWindow.Activate();
                        }));
                }
            }
        }

        /// <summary>
        /// OnDocumentClosed is called when the document is closed.
        /// </summary>
        public override void OnDocumentClosed()
        {
            // Joins the output paths of completed downloads with '|'. The separator is added only
            // once the string is non-empty, so two items give "a|b" with no leading bar.
            // Unfinished items are not saved, so they are gone after a restart.
            string downloadPaths = "";
            for (int i = 0; i < DownloadDetails.Count; i++)
            {
                if (DownloadDetails[i].IsCompleted)
                {
                    if (!string.IsNullOrWhiteSpace(downloadPaths))
                        downloadPaths += "|";
                        
                    downloadPaths += DownloadDetails[i].OutputPath;
                }
            }
            DownloadedFiles = downloadPaths;

            // The same string variable is reused to build the conversion list in the same format.
            downloadPaths = "";
            for (int i = 0; i < ConverterDetails.Count; i++)
            {
                if (ConverterDetails[i].IsCompleted)
                {
                    if (!string.IsNullOrWhiteSpace(downloadPaths))
                        downloadPaths += "|";

                    downloadPaths += ConverterDetails[i].OutputPath;
                }
            }
            ConvertedFiles = downloadPaths;

            // Downloads are cancelled only after their paths have been saved; conversion items are
            // not cancelled here.
            for (int i = 0; i < DownloadDetails.Count; i++)
                DownloadDetails[i].Cancel();

            // The pipe server is closed before the base class handles the close.
            m_PipeServer.Close();
            
            base.OnDocumentClosed();
        }

        /// <summary>
        /// Counts items in both lists that are busy and not completed, so conversions take up the
        /// same slots as downloads. For example, with MaxDownloadCount 2, one busy download and one
        /// busy conversion give 2, and no further download starts.
        /// </summary>
        private int GetBusyCount()
        {
            int count = 0;
            for (int i = 0; i < DownloadDetails.Count; i++)
            {
                if (DownloadDetails[i].IsCompleted == false)
                {
                    if (DownloadDetails[i].IsBusy == true)
                        count++;
                }
            }

            for (int i = 0; i < ConverterDetails.Count; i++)
            {
                if (ConverterDetails[i].IsCompleted == false)
                {
                    if (ConverterDetails[i].IsBusy == true)
                        count++;
                }
            }

            return count;
        }

        private void DetailCheckTimer_Tick(object sender, EventArgs e)
        {
            // Nothing is started while the busy count is at or above the limit; the next tick
            // checks again.
            int busyCount = GetBusyCount();

            if (busyCount < MaxDownloadCount)
            {
                for (int i = 0; i < DownloadDetails.Count; i++)
                {
                    // The first item that is neither completed, busy nor errored is started. Items
                    // with HasError are skipped on every tick and stay in the list until removed.
                    if (DownloadDetails[i].IsCompleted == false
                        && DownloadDetails[i].IsBusy == false
                        && DownloadDetails[i].HasError == false)
                    {
                        // The current connection count is copied in, so a setting changed after
                        // the item was queued still applies.
                        DownloadDetails[i].DownloadThreadCount = DownloadThreadCount;
                        DownloadDetails[i].Download(DownloadDetails[i].PageURL, true);
                        // Only one item starts per tick, even when several slots are free.
                        break;
                    }
                }
            }
        }

        #region DocumentControl Methods

        /// <summary>
        /// OnDocumentLoaded is called when the document is loaded by the shell.
        /// </summary>
        public override void OnDocumentLoaded()
        {
            // The base class runs first, then the folder is prepared and earlier items are
            // restored.
            base.OnDocumentLoaded();

            // A failure to create the folder is only logged, and loading continues.
            try
            {
                if (!Directory.Exists(DownloadFolder))
                    Directory.CreateDirectory(DownloadFolder);
            }
            catch (Exception e)
            {
                Logger.WriteLine("An exception occurred when trying to create the download folder {0}", DownloadFolder);
                Logger.WriteLine(e);
            }

            // Rebuilds list entries for saved downloads. Paths whose file no longer exists are
            // dropped, and each remaining path becomes a completed item and is queued for
            // media-info loading.
            if (!string.IsNullOrWhiteSpace(DownloadedFiles))
            {
                string[] lines = DownloadedFiles.Split('|');
                for (int i = 0; i < lines.Length; i++)
                {
                    if (File.Exists(lines[i]))
                    {
                        DownloaderDetails details = new DownloaderDetails();
                        details.IsWaiting = false;
                        details.OutputPath = lines[i];
                        details.IsCompleted = true;
                        details.Status = "Completed.";
                        details.Filename = Path.GetFileName(lines[i]);
                        m_LoadInfoQueue.Enqueue(lines[i]);
                        // Add keeps the saved order, while new downloads are inserted at index 0
                        // above these entries.
                        DownloadDetails.Add(details);
                    }
                }
                    
                // The thread is started once, after all paths are queued; its Completed handler
                // reruns it until the queue is empty. The IsBusy check avoids a second Run while
                // one is active.
                if (!m_LoadInfoThread.IsBusy)
                    m_LoadInfoThread.Run();
            }

            // Conversions are restored in the same way; if the download batch already started the
            // thread, this batch joins the same queue.
            if (!string.IsNullOrWhiteSpace(ConvertedFiles))
            {
                string[] lines = ConvertedFiles.Split('|');
                for (int i = 0; i < lines.Length; i++)
                {
                    if (File.Exists(lines[i]))
                    {
                        ConverterDetails details = new ConverterDetails();
                        details.IsWaiting = false;
                        details.OutputPath = lines[i];
                        details.IsCompleted = true;
                        details.Status = "Completed.";
                        details.Filename = Path.GetFileName(lines[i]);
                        m_LoadInfoQueue.Enqueue(lines[i]);
                        ConverterDetails.Add(details);
                    }
                }

                if (!m_LoadInfoThread.IsBusy)
                    m_LoadInfoThread.Run();
            }

            // /download addresses use the Download tab choices; /video and /audio addresses use
            // the toolbar format and quality settings.
            for (int i = 0; i < CommandLineParser.DownloadUrls.Count; i++)
                Download(CommandLineParser.DownloadUrls[i], (EncoderCMDOutput)Enum.Parse(typeof(EncoderCMDOutput), DownloadFormat), DownloadFormatFriendlyName, DownloadQuality);

            // Addresses from ConvertUrls are downloaded with the toolbar video format and quality.
            for (int i = 0; i < CommandLineParser.ConvertUrls.Count; i++)
                Download(CommandLineParser.ConvertUrls[i], (EncoderCMDOutput)Enum.Parse(typeof(EncoderCMDOutput), ToolbarVideoFormat), ToolbarVideoFormatFriendlyName, ToolbarQuality);

            for (int i = 0; i < CommandLineParser.AudioUrls.Count; i++)
                Download(CommandLineParser.AudioUrls[i], (EncoderCMDOutput)Enum.Parse(typeof(EncoderCMDOutput), ToolbarAudioFormat), ToolbarAudioFormatFriendlyName, ToolbarQuality);
        }

        /// <summary>
        /// Runs when a download item signals that its file is finished. The handler queues the
        /// output path for info loading, marks the item completed and opens the containing folder.
        /// </summary>
        private void DownloaderDetails_FileCompleted(object sender, EventArgs e)
        {
            DownloaderDetails details = sender as DownloaderDetails;
            if (details == null)
                return;

            // The thread is started only when idle; a running chain picks up this path on a later
            // run through LoadInfoThread_Completed.
            m_LoadInfoQueue.Enqueue(details.OutputPath);
            if (!m_LoadInfoThread.IsBusy)
                m_LoadInfoThread.Run();

            m_MessageManager.ShowMessage("File Downloaded.");
            details.Status = "Completed.";
            details.IsCompleted = true;

            // The folder is opened only if it exists; Process.Start on a directory path opens it
            // in the shell.
            string dir = Path.GetDirectoryName(details.OutputPath);
            if (Directory.Exists(dir))
                Process.Start(dir);
        }

        private void Logo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the address in the user's default browser through the shell.
            Process.Start("http://www.videoshop.example");
        }

        /// <summary>
        /// Clicking an already checked, checkable item unchecks it. This handler checks it again,
        /// so a menu always keeps one selected entry, like a radio group.
        /// </summary>
        private void CheckMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            if (menuItem == null)
                return;

            if (menuItem.IsChecked == false)
                menuItem.IsChecked = true;
        }

        /// <summary>
        /// Checks every checkable item whose Tag equals the string and unchecks the other checkable
        /// items. Entries that are not MenuItems, such as separators, are skipped. If no Tag
        /// matches, every checkable item ends up unchecked.
        /// </summary>
        private void CheckTaggedMenuItem(ContextMenu parentMenu, string tag)
        {
            for (int i = 0; i < parentMenu.Items.Count; i++)
            {
                MenuItem childItem = parentMenu.Items[i] as MenuItem;
                if (childItem != null && childItem.IsCheckable)
                {
                    if ((string)childItem.Tag == tag)
                        childItem.IsChecked = true;
                    else
                        childItem.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Runs on the background thread and handles a single path per run. An empty queue or a
        /// null path returns null. Video detection is tried before audio, so a path accepted by
        /// both is treated as video. Any exception also returns null, and Completed still continues
        /// the chain.
        /// </summary>
        private object LoadInfoThread_DoWork(BackgroundThread sender, object argument)
        {
            try
            {
                if (m_LoadInfoQueue.Count == 0)
                    return null;

                string path = m_LoadInfoQueue.Dequeue();
                if (path == null)
                    return null;

                if (VideoInfo.IsValidVideoPath(path))
                {
                    VideoInfo videoInfo = VideoInfo.GetFromPath(path);
                    FileDecoderSettings fileSettings = new FileDecoderSettings(videoInfo);
                    // The thumbnail is decoded directly at DownloaderDetails.THUMBNAIL_SIZE, so
                    // the image matches the size the list items use.
                    fileSettings.OutputVideoSize = new ValleTec.Encoder.Resolution((int)DownloaderDetails.THUMBNAIL_SIZE.Width, (int)DownloaderDetails.THUMBNAIL_SIZE.Height);
                    Thumbnail thumbnail = new Thumbnail(fileSettings);
                    thumbnail.MaxSeconds = 10;
                    // A thumbnail failure is ignored, so the video details are still returned,
                    // just without ThumbnailData.
                    try
                    {
                        videoInfo.ThumbnailData = thumbnail.GenerateThumbnail();
                    }
                    catch
                    {}

                    return videoInfo;
                }
                else if (AudioInfo.IsValidAudioPath(path))
                    return AudioInfo.GetFromPath(path);


            }
            catch
            {
            }

            return null;
        }

        private void LoadInfoThread_Completed(object result, bool canceled, Exception error)
        {
            // A null result (the queue was empty, the path was unsupported or loading failed)
            // updates nothing but still reaches the rerun check below.
            if (result != null)
            {
                if (result is VideoInfo)
                {
                    VideoInfo videoInfo = result as VideoInfo;
                    for (int i = 0; i < DownloadDetails.Count; i++)
                    {
                        // Matching ignores case under the current culture and does not stop at the
                        // first hit, so every entry in either list with the same output path
                        // receives the details.
                        if (string.Equals(DownloadDetails[i].OutputPath, videoInfo.Path, StringComparison.CurrentCultureIgnoreCase))
                        {
                            DownloadDetails[i].LoadQualityInfo(videoInfo);
                        }
                    }

                    for (int i = 0; i < ConverterDetails.Count; i++)
                    {
                        if (string.Equals(ConverterDetails[i].OutputPath, videoInfo.Path, StringComparison.CurrentCultureIgnoreCase))
                        {
                            ConverterDetails[i].LoadQualityInfo(videoInfo);
                        }
                    }
                }
                else if (result is AudioInfo)
                {
                    AudioInfo audioInfo = result as AudioInfo;
                    for (int i = 0; i < DownloadDetails.Count; i++)
                    {
                        if (string.Equals(DownloadDetails[i].OutputPath, audioInfo.Path, StringComparison.CurrentCultureIgnoreCase))
                        {
                            DownloadDetails[i].LoadQualityInfo(audioInfo);
                        }
                    }

                    for (int i = 0; i < ConverterDetails.Count; i++)
                    {
                        if (string.Equals(ConverterDetails[i].OutputPath, audioInfo.Path, StringComparison.CurrentCultureIgnoreCase))
                        {
                            ConverterDetails[i].LoadQualityInfo(audioInfo);
                        }
                    }
                }
            }

            // Restarting here drains the queue one path per run. Paths queued while a run was
            // active are picked up without another explicit Run call.
            if (m_LoadInfoQueue.Count > 0)
                m_LoadInfoThread.Run();
        }

        /// <summary>
        /// Builds a download item from explicit format and quality arguments, so each caller
        /// decides whether toolbar or Download-tab settings apply. Quality maps to a frame size,
        /// for example 480p gives 854 by 480. An unrecognised quality leaves VideoSize unset.
        /// </summary>
        public void Download(string url, EncoderCMDOutput format, string formatFriendlyName, string quality)
        {
            m_MessageManager.ShowMessage("Added to download queue.");
            DownloaderDetails details = new DownloaderDetails();
            EncoderCMDSettings settings = null;

            details.DownloadThreadCount = DownloadThreadCount;
            details.DownloadPath = DownloadFolder;
            settings = new EncoderCMDSettings();
            settings.OutputType = format;
            // The friendly format name is stored as the output's "comment" metadata.
            settings.MetaData.Add("comment", formatFriendlyName);
            settings.ThreadCount = EncodeThreadCount;

            switch (quality)
            {
                case "1080p":
                    settings.VideoSize = new System.Windows.Size(1920, 1080);
                    break;
                case "720p":
                    settings.VideoSize = new System.Windows.Size(1280, 720);
                    break;
                case "480p":
                    settings.VideoSize = new System.Windows.Size(854, 480);
                    break;
                case "360p":
                    settings.VideoSize = new System.Windows.Size(640, 360);
                    break;
                case "240p":
                    settings.VideoSize = new System.Windows.Size(426, 240);
                    break;
            }

            // The flag passed to Parse is true only while fewer items are busy than
            // MaxDownloadCount allows; otherwise starting the item is left to
            // DetailCheckTimer_Tick.
            details.Parse(url, GetBusyCount() < MaxDownloadCount, settings);
            details.FileCompleted += new EventHandler(DownloaderDetails_FileCompleted);
            // Inserting at index 0 puts the newest request at the top of the list, where the timer
            // looks first.
            DownloadDetails.Insert(0, details);
        }

        private void DownloadQualityMenuItem_Checked(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the menu item whose Checked event was raised, which may differ
            // from the sender the handler is attached to.
            MenuItem menuItem = e.OriginalSource as MenuItem;
            if (menuItem == null)
                return;

            ContextMenu parent = menuItem.Parent as ContextMenu;
            if (parent == null)
                return;

            // Siblings are unchecked first, so only the chosen entry stays checked before
            // validation runs.
            fakeRadioButtonMenu(menuItem, parent);
            string quality = (string)menuItem.Tag;
            // Example: choosing 1080p without video1080p stores 360p, re-checks the 360p item and
            // shows the purchase prompt. On Yes, the shop opens at video1080p, the feature of the
            // requested quality rather than the fallback.
            DownloadQuality = GetValidQuality(quality);
            if (DownloadQuality != quality)
            {
                // Checking the fallback item raises its Checked event. The fallback passes
                // validation unchanged, so any re-entry through this handler does not prompt
                // again.
                CheckTaggedMenuItem(parent, DownloadQuality);
                if (MessageBox.Show("Buy Me", "Internet Video Downloader", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    m_ShopBrowser.Navigate(string.Format("http://www.videoshop.example/shop/?mid={0}&pid=100&feature={1}", MachineID.CurrentMachineID, GetQualityLicenseName(quality)));
                    m_TabSections.SelectedIndex = 3;
                }
            }
        }

        private void DownloadFormatMenuItem_Checked(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = e.OriginalSource as MenuItem;
            if (menuItem == null)
                return;

            ContextMenu parent = menuItem.Parent as ContextMenu;
            if (parent == null)
                return;

            fakeRadioButtonMenu(menuItem, parent);
            string format = (string)menuItem.Tag;
            // Example: choosing m4a without m4aoutput stores mp3 and the label "MP3 Audio", and
            // the shop link names m4aoutput.
            DownloadFormat = GetValidFormat(format);
            DownloadFormatFriendlyName = GetFormatFriendlyName(DownloadFormat);
            if (DownloadFormat != format)
            {
                CheckTaggedMenuItem(parent, DownloadFormat);
                if (MessageBox.Show("Buy Me", "Internet Video Downloader", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    m_ShopBrowser.Navigate(string.Format("http://www.videoshop.example/shop/?mid={0}&pid=100&feature={1}", MachineID.CurrentMachineID, GetFormatLicenseName(format)));
                    m_TabSections.SelectedIndex = 3;
                }
            }
        }

        /// <summary>
        /// Unchecks every other checkable item and leaves the selected item's state as it is.
        /// </summary>
        private void fakeRadioButtonMenu(MenuItem selectedItem, ContextMenu parentMenu)
        {
            for (int i = 0; i < parentMenu.Items.Count; i++)
            {
                MenuItem childItem = parentMenu.Items[i] as MenuItem;
                if (childItem != null && childItem != selectedItem && childItem.IsCheckable)
                    childItem.IsChecked = false;
            }
        }

        private void PasteURLButton_Click(object sender, RoutedEventArgs e)
        {
            string text;
            IDataObject data = Clipboard.GetDataObject();
            // Only text data is used. The pasted text goes into the URL box and is queued at once
            // through the same path as the Go button, so it uses the Download tab settings.
            if (data.GetDataPresent(DataFormats.Text))
            {
                text = (String)data.GetData(DataFormats.Text);
                if (text != null)
                {
                    m_URLTextbox.Text = text;
                    DownloadGoButton_Click(sender, e);
                }
            }
        }

        private void DownloadFolderButton_FolderSelected(object sender, EventArgs e)
        {
            BrowseFolderButton folderButton = sender as BrowseFolderButton;
            if (folderButton == null)
                return;

            // The chosen folder is stored without checking that it exists; OnDocumentLoaded
            // creates it on the next load.
            string path = folderButton.TextDisplay;
            DownloadFolder = path;
        }

        private void DownloadGoButton_Click(object sender, RoutedEventArgs e)
        {
            // The text box content is used as entered, with no trimming or splitting into several
            // addresses.
            Download(m_URLTextbox.Text, (EncoderCMDOutput)Enum.Parse(typeof(EncoderCMDOutput), DownloadFormat), DownloadFormatFriendlyName, DownloadQuality);
        }

        private void RemoveDownloadQueue_Click(object sender, RoutedEventArgs e)
        {
            RibbonButton button = sender as RibbonButton;
            if (button == null)
                return;

            DownloaderDetails details = button.Tag as DownloaderDetails;
            if (details == null)
                return;

            // The item is cancelled before it is removed. Once it leaves the list, neither the
            // timer nor GetBusyCount sees it.
            details.Cancel();
            DownloadDetails.Remove(details);
        }

        private void PlayVideoDownloadQueue_Click(object sender, RoutedEventArgs e)
        {
            RibbonButton button = sender as RibbonButton;
            if (button == null)
                return;

            DownloaderDetails details = button.Tag as DownloaderDetails;
            if (details == null)
                return;

            try
            {
                // Opens the output file with the application associated with its type. Failures
                // are reported in a message box rather than thrown.
                Process.Start(details.OutputPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to open the video for playback: " + ex.Message, "123 Downloader");
            }
        }

        private void ConvertDownloadQueue_Click(object sender, RoutedEventArgs e)
        {
            RibbonButton button = sender as RibbonButton;
            if (button == null)
                return;

            DownloaderDetails details = button.Tag as DownloaderDetails;
            if (details == null)
                return;

            // Loads the finished file as the conversion source and switches to the convert tab.
            // That tab change runs the license check in TabSections_SelectionChanged.
            ConvertPath = details.OutputPath;
            m_TabSections.SelectedIndex = 2;
        }

        private void RipAudioDownloadQueue_Click(object sender, RoutedEventArgs e)
        {
            RibbonButton button = sender as RibbonButton;
            if (button == null)
                return;

            DownloaderDetails details = button.Tag as DownloaderDetails;
            if (details == null)
                return;

            // Takes the same steps as the convert button: set the source path and switch to the
            // convert tab.
            ConvertPath = details.OutputPath;
            m_TabSections.SelectedIndex = 2;
        }

        private void OpenDownloadQueue_Click(object sender, RoutedEventArgs e)
        {
            RibbonButton button = sender as RibbonButton;
            if (button == null)
                return;

            DownloaderDetails details = button.Tag as DownloaderDetails;
            if (details == null)
                return;

            try
            {
                // Opens the folder that contains the output file.
                Process.Start(Path.GetDirectoryName(details.OutputPath));
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to open the video for playback: " + ex.Message, "123 Downloader");
            }
        }

        private void RemoveConvertQueue_Click(object sender, RoutedEventArgs e)
        {
            RibbonButton button = sender as RibbonButton;
            if (button == null)
                return;

            ConverterDetails details = button.Tag as ConverterDetails;
            if (details == null)
                return;

            // Cancels the conversion before removing it, so no running conversion remains without
            // a list entry.
            details.Cancel();
            ConverterDetails.Remove(details);
        }

        private void PlayVideoConvertQueue_Click(object sender, RoutedEventArgs e)
        {
            RibbonButton button = sender as RibbonButton;
            if (button == null)
                return;

            ConverterDetails details = button.Tag as ConverterDetails;
            if (details == null)
                return;

            try
            {
                // Opens the converted file with its associated application.
                Process.Start(details.OutputPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to open the video for playback: " + ex.Message, "123 Downloader");
            }
        }

        private void ConvertConvertQueue_Click(object sender, RoutedEventArgs e)
        {
            RibbonButton button = sender as RibbonButton;
            if (button == null)
                return;

            ConverterDetails details = button.Tag as ConverterDetails;
            if (details == null)
                return;

            // Lets a converted file be used as the source for another conversion.
            ConvertPath = details.OutputPath;
            m_TabSections.SelectedIndex = 2;
        }

        private void RipAudioConvertQueue_Click(object sender, RoutedEventArgs e)
        {
            RibbonButton button = sender as RibbonButton;
            if (button == null)
                return;

            ConverterDetails details = button.Tag as ConverterDetails;
            if (details == null)
                return;

            // Takes the same steps as the convert button for conversion items.
            ConvertPath = details.OutputPath;
            m_TabSections.SelectedIndex = 2;
        }

        private void OpenConvertQueue_Click(object sender, RoutedEventArgs e)
        {
            RibbonButton button = sender as RibbonButton;
            if (button == null)
                return;

            ConverterDetails details = button.Tag as ConverterDetails;
            if (details == null)
                return;

            try
            {
                // Opens the folder that contains the converted file.
                Process.Start(Path.GetDirectoryName(details.OutputPath));
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to open the video for playback: " + ex.Message, "123 Downloader");
            }
        }

        /// <summary>
        /// Maps a format string to its display label. Any string not listed falls back to
        /// "Computer", the same label as h264.
        /// </summary>
        public static string GetFormatFriendlyName(string shortFormat)
        {
            string friendlyName = "Computer";
            switch (shortFormat)
            {
                case "h264":
                    friendlyName = "Computer";
                    break;
                case "iOS":
                    friendlyName = "iOS";
                    break;
                case "android":
                    friendlyName = "Android";
                    break;
                case "blackberry":
                    friendlyName = "Blackberry";
                    break;
                case "xbox":
                    friendlyName = "Windows Mobile 8";
                    break;
                case "mpeg4":
                    friendlyName = "MPEG4";
                    break;
                case "divx":
                    friendlyName = "DivX";
                    break;
                case "mp3":
                    friendlyName = "MP3 Audio";
                    break;
                case "wav":
                    friendlyName = "WAV Audio";
                    break;
                case "m4a":
                    friendlyName = "M4A Audio";
                    break;
                case "flac":
                    friendlyName = "FLAC Audio";
                    break;
            }

            return friendlyName;
        }

        private void ConvertFormatMenuItem_Checked(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = e.OriginalSource as MenuItem;
            if (menuItem == null)
                return;

            ContextMenu parent = menuItem.Parent as ContextMenu;
            if (parent == null)
                return;

            fakeRadioButtonMenu(menuItem, parent);
            string format = (string)menuItem.Tag;
            // Validated in the same way as the Download tab. For example, flac without flacoutput
            // becomes mp3, with the label "MP3 Audio".
            ConvertFormat = GetValidFormat(format);
            ConvertFormatFriendlyName = GetFormatFriendlyName(ConvertFormat);
            if (ConvertFormat != format)
            {
                CheckTaggedMenuItem(parent, ConvertFormat);
                if (MessageBox.Show("Buy Me", "Internet Video Downloader", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    m_ShopBrowser.Navigate(string.Format("http://www.videoshop.example/shop/?mid={0}&pid=100&feature={1}", MachineID.CurrentMachineID, GetFormatLicenseName(format)));
                    m_TabSections.SelectedIndex = 3;
                }
            }
        }

        private void ConvertQualityMenuItem_Checked(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = e.OriginalSource as MenuItem;
            if (menuItem == null)
                return;
            
            ContextMenu parent = menuItem.Parent as ContextMenu;
            if (parent == null)
                return;

            fakeRadioButtonMenu(menuItem, parent);
            string quality = (string)menuItem.Tag;
            // Example: choosing 720p without video720p stores 360p and re-checks the 360p item
            // before prompting.
            ConvertQuality = GetValidQuality(quality);
            if (ConvertQuality != quality)
            {
                CheckTaggedMenuItem(parent, ConvertQuality);
                if (MessageBox.Show("Buy Me", "Internet Video Downloader", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    m_ShopBrowser.Navigate(string.Format("http://www.videoshop.example/shop/?mid={0}&pid=100&feature={1}", MachineID.CurrentMachineID, GetQualityLicenseName(quality)));
                    m_TabSections.SelectedIndex = 3;
                }
            }
        }

        /// <summary>
        /// Creates a conversion item from the Convert tab settings and starts it at once through
        /// Convert. It does not wait for a timer slot, although once busy it counts toward
        /// GetBusyCount.
        /// </summary>
        private void ConvertGoButton_Click(object sender, RoutedEventArgs e)
        {
            m_MessageManager.ShowMessage("Added to convert queue.");
            ConverterDetails details = new ConverterDetails();
            EncoderCMDSettings settings = null;
            // Parsed from the validated ConvertFormat setting, which must be an EncoderCMDOutput
            // member name.
            EncoderCMDOutput format = (EncoderCMDOutput)Enum.Parse(typeof(EncoderCMDOutput), ConvertFormat);

            settings = new EncoderCMDSettings();
            settings.OutputType = format;
            settings.MetaData.Add("comment", ConvertFormatFriendlyName);
            // The thread count comes from the logical processor count rather than from
            // EncodeThreadCount.
            settings.ThreadCount = SystemInfo.GetCpuNumberOfLogicalProcessors();
            
            // Uses the same quality-to-size table as Download; an unrecognised quality leaves
            // VideoSize unset.
            switch (ConvertQuality)
            {
                case "1080p":
                    settings.VideoSize = new System.Windows.Size(1920, 1080);
                    break;
                case "720p":
                    settings.VideoSize = new System.Windows.Size(1280, 720);
                    break;
                case "480p":
                    settings.VideoSize = new System.Windows.Size(854, 480);
                    break;
                case "360p":
                    settings.VideoSize = new System.Windows.Size(640, 360);
                    break;
                case "240p":
                    settings.VideoSize = new System.Windows.Size(426, 240);
                    break;
            }

            // FileCompleted is subscribed before Convert starts the work.
            details.FileCompleted += new EventHandler(ConverterDetails_FileCompleted);
            details.Convert(ConvertPath, settings);
            ConverterDetails.Insert(0, details);
        }

        private void ConvertFilesButton_FilesOpened(object sender, ValleTec.Core.UI.OpenFilesEventArgs e)
        {
            // Only the first selected file is used. A missing file leaves ConvertPath unchanged,
            // and an empty selection does nothing.
            if (e.Files.Length > 0)
            {
                if (!File.Exists(e.Files[0]))
                    return;

                ConvertPath = e.Files[0];
            }
        }

        /// <summary>
        /// Runs when a conversion signals that its output is finished. It takes the same steps as
        /// the download handler: queue the path for info loading, mark the item completed and open
        /// the folder.
        /// </summary>
        private void ConverterDetails_FileCompleted(object sender, EventArgs e)
        {
            ConverterDetails details = sender as ConverterDetails;
            if (details == null)
                return;

            m_LoadInfoQueue.Enqueue(details.OutputPath);
            if (!m_LoadInfoThread.IsBusy)
                m_LoadInfoThread.Run();

            m_MessageManager.ShowMessage("File Converted.");
            details.Status = "Completed.";
            details.IsCompleted = true;

            string dir = Path.GetDirectoryName(details.OutputPath);
            if (Directory.Exists(dir))
                Process.Start(dir);
        }
        
        private void TempFolderButton_FolderSelected(object sender, EventArgs e)
        {
            BrowseFolderButton folderButton = sender as BrowseFolderButton;
            if (folderButton == null)
                return;

            string path = folderButton.TextDisplay;
            // A folder that does not exist is ignored, so the temp path and the text box stay as
            // they were.
            if (!Directory.Exists(path))
                return;

            TempManager.DefaultTempPath = path;
            m_TempFolderTextbox.Text = path;
        }

        private void ToolbarQualityMenuItem_Checked(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = e.OriginalSource as MenuItem;
            if (menuItem == null)
                return;

            ContextMenu parent = menuItem.Parent as ContextMenu;
            if (parent == null)
                return;

            fakeRadioButtonMenu(menuItem, parent);
            ToolbarQuality = (string)menuItem.Tag;
            string quality = (string)menuItem.Tag;
            // The validated value overwrites the raw tag, so an unlicensed 1080p ends up as 360p.
            ToolbarQuality = GetValidQuality(quality);
            if (ToolbarQuality != quality)
            {
                CheckTaggedMenuItem(parent, ToolbarQuality);
                if (MessageBox.Show("Buy Me", "Internet Video Downloader", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    m_ShopBrowser.Navigate(string.Format("http://www.videoshop.example/shop/?mid={0}&pid=100&feature={1}", MachineID.CurrentMachineID, GetQualityLicenseName(quality)));
                    m_TabSections.SelectedIndex = 3;
                }
            }
        }

        private void ToolbarVideoFormatMenuItem_Checked(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = e.OriginalSource as MenuItem;
            if (menuItem == null)
                return;

            ContextMenu parent = menuItem.Parent as ContextMenu;
            if (parent == null)
                return;

            fakeRadioButtonMenu(menuItem, parent);
            string format = (string)menuItem.Tag;
            // Toolbar video choices fall back to h264 when their output feature is not licensed.
            ToolbarVideoFormat = GetValidFormat(format);
            ToolbarVideoFormatFriendlyName = GetFormatFriendlyName(ToolbarVideoFormat);
            if (ToolbarVideoFormat != format)
            {
                CheckTaggedMenuItem(parent, ToolbarVideoFormat);
                if (MessageBox.Show("Buy Me", "Internet Video Downloader", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    m_ShopBrowser.Navigate(string.Format("http://www.videoshop.example/shop/?mid={0}&pid=100&feature={1}", MachineID.CurrentMachineID, GetFormatLicenseName(format)));
                    m_TabSections.SelectedIndex = 3;
                }
            }
        }

        private void ToolbarAudioFormatMenuItem_Checked(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = e.OriginalSource as MenuItem;
            if (menuItem == null)
                return;

            ContextMenu parent = menuItem.Parent as ContextMenu;
            if (parent == null)
                return;

            fakeRadioButtonMenu(menuItem, parent);
            string format = (string)menuItem.Tag;
            // Audio choices such as wav or flac fall back to mp3 when unlicensed.
            ToolbarAudioFormat = GetValidFormat(format);
            ToolbarAudioFormatFriendlyName = GetFormatFriendlyName(ToolbarAudioFormat);
            if (ToolbarAudioFormat != format)
            {
                CheckTaggedMenuItem(parent, ToolbarAudioFormat);
                if (MessageBox.Show("Buy Me", "Internet Video Downloader", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    m_ShopBrowser.Navigate(string.Format("http://www.videoshop.example/shop/?mid={0}&pid=100&feature={1}", MachineID.CurrentMachineID, GetFormatLicenseName(format)));
                    m_TabSections.SelectedIndex = 3;
                }
            }
        }

        private void ConcurrentDownloadCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The item index plus one is the count; an index of -1 (no selection) gives 0.
            int value = m_ConcurrentDownloadCombobox.SelectedIndex + 1;
            if (value > 1 && !BlingLicensing.CurrentLicense.CheckFeature("concurrent"))
            {
                // Resetting the index raises SelectionChanged again with value 1, which passes the
                // check and stores 1. This outer call then returns without storing anything.
                m_ConcurrentDownloadCombobox.SelectedIndex = 0;
                if (MessageBox.Show("Buy Me", "Internet Video Downloader", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    m_ShopBrowser.Navigate(string.Format("http://www.videoshop.example/shop/?mid={0}&pid=100&feature={1}", MachineID.CurrentMachineID, "concurrent"));
                    m_TabSections.SelectedIndex = 3;
                }
                return;
            }

            MaxDownloadCount = value;
        }

        private void ConnectionsPerDownloadCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same pattern as the concurrent-download combobox, gated by the "connections"
            // feature.
            int value = m_ConnectionsPerDownloadCombobox.SelectedIndex + 1;
            if (value > 1 && !BlingLicensing.CurrentLicense.CheckFeature("connections"))
            {
                m_ConnectionsPerDownloadCombobox.SelectedIndex = 0;
                if (MessageBox.Show("Buy Me", "Internet Video Downloader", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    m_ShopBrowser.Navigate(string.Format("http://www.videoshop.example/shop/?mid={0}&pid=100&feature={1}", MachineID.CurrentMachineID, "connections"));
                    m_TabSections.SelectedIndex = 3;
                }
                return;
            }

            DownloadThreadCount = value;
        }

        private void CPUCoresPerEncodeCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same pattern, gated by the "multicore" feature; the stored count applies to later
            // downloads' encoder settings.
            int value = m_CPUCoresPerEncodeCombobox.SelectedIndex + 1;
            if (value > 1 && !BlingLicensing.CurrentLicense.CheckFeature("multicore"))
            {
                m_CPUCoresPerEncodeCombobox.SelectedIndex = 0;
                if (MessageBox.Show("Buy Me", "Internet Video Downloader", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    m_ShopBrowser.Navigate(string.Format("http://www.videoshop.example/shop/?mid={0}&pid=100&feature={1}", MachineID.CurrentMachineID, "multicore"));
                    m_TabSections.SelectedIndex = 3;
                }
                return;
            }

            EncodeThreadCount = value;
        }

        private void TabSections_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Tab 2 is the convert tab, gated by "converttab". On Yes, the shop opens on tab 3; on
            // No, the first tab is selected. Either change raises SelectionChanged again, but
            // neither index is 2, so the check does not repeat.
            if (m_TabSections.SelectedIndex == 2 && !BlingLicensing.CurrentLicense.CheckFeature("converttab"))
            {
                if (MessageBox.Show("Buy Me", "Internet Video Downloader", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    m_ShopBrowser.Navigate(string.Format("http://www.videoshop.example/shop/?mid={0}&pid=100&feature={1}", MachineID.CurrentMachineID, "converttab"));
                    m_TabSections.SelectedIndex = 3;
                }
                else
                    m_TabSections.SelectedIndex = 0;
            }
        }

        #endregion
    }
}
