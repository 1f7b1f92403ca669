using System;
using System.Text;
using System.Windows;
using System.Windows.Media;
using ValleTec.Core;
using System.IO;

namespace InternetVideoDownloader
{
    public class Details : DependencyObject
    {
        #region DependencyProperty Registration

        public static readonly DependencyProperty PercentCompleteProperty =
            DependencyProperty.Register("PercentComplete", typeof(double), typeof(Details), new PropertyMetadata(0.0));

        public static readonly DependencyProperty FilenameProperty =
            DependencyProperty.Register("Filename", typeof(string), typeof(Details));

        public static readonly DependencyProperty QualityInfoProperty =
            DependencyProperty.Register("QualityInfo", typeof(string), typeof(Details), new PropertyMetadata(""));

        public static readonly DependencyProperty FileIconProperty =
            DependencyProperty.Register("FileIcon", typeof(ImageSource), typeof(Details));

        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register("Status", typeof(string), typeof(Details), new PropertyMetadata(""));

        public static readonly DependencyProperty ThumbnailProperty =
            DependencyProperty.Register("Thumbnail", typeof(ImageSource), typeof(Details));

        public static readonly DependencyProperty IsWaitingProperty =
            DependencyProperty.Register("IsWaiting", typeof(bool), typeof(Details), new PropertyMetadata(false));

        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register("IsBusy", typeof(bool), typeof(Details), new PropertyMetadata(false));

        public static readonly DependencyProperty IsCompletedProperty =
            DependencyProperty.Register("IsCompleted", typeof(bool), typeof(Details), new PropertyMetadata(false));

        public static readonly DependencyProperty HasErrorProperty =
            DependencyProperty.Register("HasError", typeof(bool), typeof(Details), new PropertyMetadata(false));

        #endregion

        #region Properties
        public double PercentComplete
        {
            get { return (double)GetValue(PercentCompleteProperty); }
            set { SetValue(PercentCompleteProperty, value); }
        }

        public string Filename
        {
            get { return (string)GetValue(FilenameProperty); }
            set { SetValue(FilenameProperty, value); }
        }

        public string QualityInfo
        {
            get { return (string)GetValue(QualityInfoProperty); }
            set { SetValue(QualityInfoProperty, value); }
        }

        public ImageSource FileIcon
        {
            get { return (ImageSource)GetValue(FileIconProperty); }
            set { SetValue(FileIconProperty, value); }
        }

        public string Status
        {
            get { return (string)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        public ImageSource Thumbnail
        {
            get { return (ImageSource)GetValue(ThumbnailProperty); }
            set { SetValue(ThumbnailProperty, value); }
        }

        public bool IsWaiting
        {
            get { return (bool)GetValue(IsWaitingProperty); }
            set
            {
                if (value == true)
                    IsBusy = false;

                SetValue(IsWaitingProperty, value);
            }
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set
            {
                if (value == true)
                    IsWaiting = false;

                SetValue(IsBusyProperty, value);
            }
        }

        public bool IsCompleted
        {
            get { return (bool)GetValue(IsCompletedProperty); }
            set
            {
                if (value == true)
                {
                    IsBusy = false;
                    IsWaiting = false;
                }

                SetValue(IsCompletedProperty, value);
            }
        }

        public bool HasError
        {
            get { return (bool)GetValue(HasErrorProperty); }
            set
            {
                if (value == true)
                {
                    IsBusy = false;
                    IsWaiting = false;
                    IsCompleted = false;
                }

                SetValue(HasErrorProperty, value);
            }
        }

        public string OutputPath
        { get; set; }

        #endregion

        #region ctor
        public Details()
        {
            Status = "Waiting...";
            IsWaiting = true;
            Thumbnail = InternetDownloaderDocument.WAITING_THUMBNAIL;
        }
        #endregion

        #region global Events
        protected void ProgressItemThread_ProgressItemUpdated(object sender, ProgressItemEventArgs e)
        {
            double percent = e.ProgressItem.PercentComplete * 100;

            this.Status = string.Format("{0}: {1}%", e.ProgressItem.Title, percent.ToString("0.0"));
            this.PercentComplete = percent;
        }

        protected void ProgressItemThread_ProgressItemCanceled(object sender, ProgressItemEventArgs e)
        {
            if (e.ProgressItem.ErrorMessage != null)
            {
                this.HasError = true;
                this.Status = "Error";
                this.Filename = e.ProgressItem.ErrorMessage;
                this.Thumbnail = InternetDownloaderDocument.ERROR_THUMBNAIL;
            }
        }

        protected void ProgressItemThread_ProgressItemError(object sender, ProgressItemEventArgs e)
        {
            HasError = true;
            this.Status = "Error: " + e.ProgressItem.ErrorMessage;
            this.Thumbnail = InternetDownloaderDocument.ERROR_THUMBNAIL;
        }
        #endregion

        #region Load
        public void LoadQualityInfo(ValleTec.Core.VideoInfo info)
        {
            this.FileIcon = info.Icon;
            this.Thumbnail = ValleTec.Encoding.Thumbnail.GenerateBitmapFromBytes(info.ThumbnailData, (int)DownloaderDetails.THUMBNAIL_SIZE.Width, (int)DownloaderDetails.THUMBNAIL_SIZE.Height);
            LoadQualityInfo(info.Comment, info.CompleteResolution, info.FileSizeString);
        }

        public void LoadQualityInfo(string format, Size resolution, string size)
        {
            string quality = "";
            if (resolution.Height >= 720)
            {
                quality = "High Definition";
            }
            else if (ValleTec.Core.VideoInfo.IsResolutionWidescreen(resolution))
            {
                quality = "Widescreen";
            }
            else
            {
                quality = "Fullscreen";
            }

            QualityInfo = string.Format("Quality: {0} - {1} ({2}p, {3}x{2}), {4}", format, quality, resolution.Height, resolution.Width, size);
        }

        public void LoadQualityInfo(AudioInfo info)
        {
            string format = info.Format;
            if (info.Path.EndsWith("mp3", StringComparison.CurrentCultureIgnoreCase))
            {
                format = "MP3";
            }
            else if (info.Path.EndsWith("m4a", StringComparison.CurrentCultureIgnoreCase))
            {
                format = "M4A";
            }
            else if (info.Path.EndsWith("wav", StringComparison.CurrentCultureIgnoreCase))
            {
                format = "WAV";
            }
            else if (info.Path.EndsWith("flac", StringComparison.CurrentCultureIgnoreCase))
            {
                format = "FLAC";
            }
            QualityInfo = string.Format("Quality: {0} - {1}kb/s, {2}", format, info.Bitrate / 1024, info.FileSizeString);
            FileIcon = info.Icon;
            Thumbnail = InternetDownloaderDocument.AUDIO_ONLY_THUMBNAIL;
        }
        #endregion
    }

    public class ConverterDetails : Details
    {
        public string InputPath
        { get; set; }

        private ValleTec.Core.ProgressItemBackgroundThread m_EncodeThread = new ProgressItemBackgroundThread("EncodeThread");

        private ValleTec.Encoding.EncoderCMDSettings m_EncodeSettings;

        public event EventHandler FileCompleted;

        public ConverterDetails()
        {
            m_EncodeThread.ProgressItemSuccess += new EventHandler<ProgressItemEventArgs>(EncodeThread_ProgressItemSuccess);
            m_EncodeThread.ProgressItemUpdated += new EventHandler<ProgressItemEventArgs>(ProgressItemThread_ProgressItemUpdated);
            m_EncodeThread.ProgressItemError += new EventHandler<ProgressItemEventArgs>(ProgressItemThread_ProgressItemError);
            m_EncodeThread.ProgressItemCanceled += new EventHandler<ProgressItemEventArgs>(ProgressItemThread_ProgressItemCanceled);
        }

        public void Convert(string inputPath, ValleTec.Encoding.EncoderCMDSettings encodeSettings)
        {
            m_EncodeSettings = encodeSettings;
            Thumbnail = InternetDownloaderDocument.DOWNLOAD_THUMBNAIL;
            encodeSettings.InputPath = inputPath;

            ValleTec.Core.VideoInfo info = ValleTec.Core.VideoInfo.GetFromPath(encodeSettings.InputPath);

            string ext = ValleTec.Encoding.EncoderCMDSettings.GetOutputDevice(encodeSettings.OutputType).FileExtension;

            encodeSettings.OutputPath = FileUtil.GenerateFilePath(FileUtil.DefaultVideoPath, Path.GetFileNameWithoutExtension(inputPath), ext);
            File.Create(encodeSettings.OutputPath).Close();
            OutputPath = encodeSettings.OutputPath;
            FileIcon = Util.LoadBitmap(System.Drawing.Icon.ExtractAssociatedIcon(encodeSettings.OutputPath).ToBitmap());

            if (encodeSettings.OutputType == ValleTec.Encoding.EncoderCMDOutput.mp3)
            {
                QualityInfo = string.Format("Quality: MP3, {0}", FileUtil.UpConvertBytes(info.FileSize, true));
            }
            else if (encodeSettings.OutputType == ValleTec.Encoding.EncoderCMDOutput.wav)
            {
                QualityInfo = string.Format("Quality: WAV, {0}", FileUtil.UpConvertBytes(info.FileSize, true));
            }
            else if (encodeSettings.OutputType == ValleTec.Encoding.EncoderCMDOutput.m4a)
            {
                QualityInfo = string.Format("Quality: M4A, {0}", FileUtil.UpConvertBytes(info.FileSize, true));
            }
            else if (encodeSettings.OutputType == ValleTec.Encoding.EncoderCMDOutput.flac)
            {
                QualityInfo = string.Format("Quality: FLAC, {0}", FileUtil.UpConvertBytes(info.FileSize, true));
            }
            else
            {
                LoadQualityInfo(InternetDownloaderDocument.GetFormatFriendlyName(encodeSettings.OutputType.ToString()), encodeSettings.VideoSize, FileUtil.UpConvertBytes(info.FileSize, true));
            }

            Thumbnail = InternetDownloaderDocument.ENCODE_THUMBNAIL;

            encodeSettings.VideoFrameRateDenominator = info.FramerateDenominator;
            encodeSettings.VideoFrameRateNumerator = info.FramerateNumerator;
            if (encodeSettings.VideoSize.Height > info.CompleteResolution.Height)
            {
                encodeSettings.VideoSize = info.CompleteResolution;
            }

            if (!info.IsWidescreen)
            {
                encodeSettings.VideoSize = new Size(encodeSettings.VideoSize.Height / 3 * 4, encodeSettings.VideoSize.Height);
            }

            Filename = Path.GetFileName(OutputPath);
            IsBusy = true;
            ValleTec.Encoding.EncoderCMDProgressItem progItem = new ValleTec.Encoding.EncoderCMDProgressItem(System.Windows.Threading.Dispatcher.CurrentDispatcher);
            progItem.Title = "Encoding";
            progItem.Settings = encodeSettings;

            m_EncodeThread.ProgressItem = progItem;

            m_EncodeThread.Run();
        }

        private void EncodeThread_ProgressItemSuccess(object sender, ProgressItemEventArgs e)
        {
            IsCompleted = true;
            EventHandler e2 = FileCompleted;
            if (e2 != null)
            {
                e2(this, new EventArgs());
            }
        }

        public void Cancel()
        {
            if (m_EncodeThread.IsBusy)
            {
                m_EncodeThread.Cancel();
            }
        }
    }
}
