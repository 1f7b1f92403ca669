namespace MediaStreamerService
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Web;
    using ValleTec.Core;
    using ValleTec.Encoding;
    using MediaStreamerService.Properties;

    /// <summary>
    /// Sends back a HTS stream response.  This responses starts the HTS encoder, and sends back a response list that references the encoded breakdown as it produces the files.  Since the list isn't properly terminated (unless it is a previously cached file) the media player wil keep requesting an updated list when it finished the previous list.  
    /// </summary>
    internal class HTSResponse : OriginalFileResponse
    {
        /// <summary>
        /// To handle the encoding in the background
        /// </summary>
        private BackgroundWorker m_BackgroundEncode = new BackgroundWorker();

        /// <summary>
        /// The next file time.
        /// </summary>
        private TimeSpan nextFileTime = TimeSpan.FromSeconds(10);

        /// <summary>
        /// The encoder process.
        /// </summary>
        private SimpleEncoder m_EncoderProcess = new SimpleEncoder();

        /// <summary>
        /// A flag if the background encode is still running.
        /// </summary>
        private bool m_EncodeIsRunning;

        /// <summary>
        /// The folder the transport stream files are written to.
        /// </summary>
        private string m_OutputFolder;

        /// <summary>
        /// The encoder settings.
        /// </summary>
        private AppleTSEncoderSettings m_EncoderSettings;

        /// <summary>
        /// The decoder settings.
        /// </summary>
        private FileDecoderSettings m_DecoderSettings;

        /// <summary>
        /// Initializes a new instance of the HTSResponse class.  This is initialized both by a file request, and once broken down into specific Apple transport streams, and placed into the cached folder.
        /// </summary>
        public HTSResponse()
        {
            // Guid.Empty means no file id has been set; the cache folder path is built from this
            // value.
            this.FileGuid = Guid.Empty;

            m_BackgroundEncode.DoWork += this.BackgroundEncode_DoWork;
            m_BackgroundEncode.RunWorkerCompleted += (sender, e) => this.m_EncodeIsRunning = false;
            // Every encoded frame is checked so the output can be split at 10-second boundaries.
            this.m_EncoderProcess.FrameEncoded += EncoderProcess_FrameEncoded;
        }

        /// <summary>
        /// Gets or sets the file GUID.
        /// </summary>
        /// <value>The GUID of the requested file.</value>
        public Guid FileGuid
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the requested ip address
        /// </summary>
        /// <value>The requested ip address.</value>
        public string IPAddress
        {
            get;
            set;
        }

        /// <summary>
        /// The Cancel request handler for the application.
        /// </summary>
        public override void OnCancel()
        {
            // The encoder is stopped first so the background encode loop can finish before the
            // base flag is set.
            this.m_EncoderProcess.ShouldCancel = true;

            base.OnCancel();
        }

        /// <summary>
        /// Handles the EncoderProcess FrameEncoded event.  Checks to see if the newely encoded frame triggered a new file write.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void EncoderProcess_FrameEncoded(object sender, EventArgs e)
        {
            TimeSpan decodedTime = this.m_EncoderProcess.GetDecodedFrameTime();
            // For example, a frame at 10.04 s moves the limit to 20 s and starts file 2; roughly
            // one file is made per 10 seconds of decoded time.
            if (decodedTime > this.nextFileTime)
            {
                this.nextFileTime += TimeSpan.FromSeconds(10);
                this.m_EncoderSettings.OpenNextFile();
            }
        }

        /// <summary>
        /// Handles the BackgroundEncode DoWork event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
        private void BackgroundEncode_DoWork(object sender, DoWorkEventArgs e)
        {
            int bitrate = 1024000;
            int audiobitrate = 128000;
            int resolution = 480;
            int resolutionSetting = 0;

            // Quality comes from the internal settings for subnet clients and from the external
            // settings otherwise.
            if (this.IsLocalConnection)
            {
                bitrate = Settings.Default.VideoInternalVideoBitrate;
                audiobitrate = Settings.Default.VideoInternalAudioBitrate;
                resolutionSetting = Settings.Default.VideoInternalResolution;
            }
            else
            {
                bitrate = Settings.Default.VideoExternalVideoBitrate;
                audiobitrate = Settings.Default.VideoExternalAudioBitrate;
                resolutionSetting = Settings.Default.VideoExternalResolution;
            }

            // A setting outside 0 to 4 leaves the default height of 480.
            switch (resolutionSetting)
            {
                case 0:
                    resolution = 240;
                    break;
                case 1:
                    resolution = 360;
                    break;
                case 2:
                    resolution = 480;
                    break;
                case 3:
                    resolution = 720;
                    break;
                case 4:
                    resolution = 1080;
                    break;
            }

            this.m_DecoderSettings = new FileDecoderSettings(this.FilePath);

            OutputDevice device = OutputDevice.DeserializeFromResource("Appleh264");

            this.m_EncoderSettings = new AppleTSEncoderSettings();
            this.m_EncoderSettings.LoadOutputDevice(device);
            this.m_EncoderSettings.OutputFormat = StringEnum.GetStringValue(Formats.HTTPLiveStreaming);
            this.m_EncoderSettings.PostProcessing = OutputDevicePostProcessing.None;

            // The width is scaled to keep the source aspect ratio; for example, 1920x1080 at 480
            // gives a ratio of 0.444 and a width of 853.
            double ratio = (double)resolution / (double)this.m_DecoderSettings.DisplayVideoSize.Height;
            int width = (int)(this.m_DecoderSettings.DisplayVideoSize.Width * ratio);
            // H.264 needs an even width, so the example 853 becomes 852.
            if (width % 2 == 1)
            {
                width--;
            }

            this.m_EncoderSettings.VideoSize.Height = resolution;
            this.m_EncoderSettings.VideoSize.Width = width;
            this.m_EncoderSettings.VideoBitRate = bitrate;
            this.m_EncoderSettings.AudioBitRate = audiobitrate;
            // Segment files are written into the cache folder that OnHandleResponse lists.
            this.m_EncoderSettings.OutputFolder = FileUtil.FixFilePath(this.m_OutputFolder);

            this.m_EncoderProcess.Decoder = this.m_DecoderSettings;
            this.m_EncoderProcess.EncodeSettings = this.m_EncoderSettings;

            try
            {
                this.m_EncoderProcess.ValidateSettings();
                this.m_EncoderProcess.ProcessEncode();
            }
            catch
            {
            }

            this.m_EncoderProcess.Cleanup();
            // OnHandleResponse waits on this flag after the playlist is sent, so it must be
            // cleared even when the encode fails.
            this.m_EncodeIsRunning = false;
        }

        /// <summary>
        /// The request handler for the application.  It checks to see if the local cache contains suitable streams, and then responses with the source files.  It will also start the complete encoding in the background.
        /// </summary>
        public override void OnHandleResponse()
        {
            // A clipfile request serves one segment that has already been written, not a new
            // playlist.
            if (this.Parameters.ContainsKey("clipfile"))
            {
                string clipFolder = string.Format("{0}CacheData/{1}/hts/local/", FileUtil.FixFolderPath(Settings.Default.CacheFolder), this.FileGuid);
                string clipFilePath = string.Format("{0}{1}.ts", clipFolder, this.Parameters["clipfile"]);
                string fullClipFolder = Path.GetFullPath(clipFolder);
                string fullClipFilePath = Path.GetFullPath(clipFilePath);
                // Rejects clip names that resolve outside the cache folder, such as ones
                // containing "..", and returns without sending any reply.
                if (!fullClipFilePath.StartsWith(fullClipFolder, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                this.FilePath = clipFilePath;
                base.OnHandleResponse();
                return;
            }

            if (this.IsLocalConnection)
            {
                // A local client is sent the server's LAN address in the segment URLs.
                this.IPAddress = Util.GetLocalIPAddress();
            }

            VideoInfo vidInfo = VideoInfo.GetFromPath(this.FilePath);

            double duration = vidInfo.Duration.TotalSeconds;

            this.m_OutputFolder = FileUtil.FixFolderPath(Settings.Default.CacheFolder) + "CacheData/" + this.FileGuid + "/hts/local/";
            if (!Directory.Exists(this.m_OutputFolder))
            {
                Directory.CreateDirectory(this.m_OutputFolder);
            }

            // An empty folder means no encode has produced segments yet, so one is started; a
            // folder with files is used as it stands.
            var files = Directory.GetFiles(this.m_OutputFolder);
            if (files.Length == 0)
            {
                this.m_EncodeIsRunning = true;
                this.m_BackgroundEncode.RunWorkerAsync();
            }

            // Blocks until the encoder has moved its first segment into the folder, or until the
            // encode stops without writing one.
            while (files.Length <= 0 && this.m_EncodeIsRunning)
            {
                Thread.Sleep(TimeSpan.FromMilliseconds(500));
                files = Directory.GetFiles(this.m_OutputFolder);
            }

            files = Directory.GetFiles(this.m_OutputFolder);
            if (files.Length <= 0)
            {
                this.SendHeader(DateTime.Now, this.GetMimeType("m3u8"), 0, "500 Internal Server Error");
                return;
            }
            Array.Sort(files, StringComparer.Ordinal);

            StringBuilder playlist = new StringBuilder();
            playlist.AppendLine("#EXTM3U");
            playlist.AppendLine("#EXT-X-TARGETDURATION:10");

            // For example, 95.4 s gives 9 full clips plus a last clip of 5 s at index 9; 20 s gives
            // a last clip of 10 s at index 1.
            int lastClipIndex = (int)Math.Ceiling(duration / 10) - 1;
            int lastClipLength = (int)Math.Floor(duration - lastClipIndex * 10);

            // Only the files present now are listed; without EXT-X-ENDLIST the player asks for the
            // playlist again and gets the newer segments.
            for (int index = 0; index < files.Length; index++)
            {
                string clipName = HttpUtility.UrlEncode(Path.GetFileNameWithoutExtension(files[index]));

                // The list is closed only once the segment at the last computed index is present.
                if (index == lastClipIndex)
                {
                    playlist.AppendFormat("#EXTINF:{0},\r\nhttp://{1}:{2}/{3}?format=hts&clipfile={4}\r\n", lastClipLength, this.IPAddress, this.Port, this.FileGuid, clipName);
                    playlist.Append("#EXT-X-ENDLIST");
                    break;
                }

                playlist.AppendFormat("#EXTINF:10,\r\nhttp://{0}:{1}/{2}?format=hts&clipfile={3}\r\n", this.IPAddress, this.Port, this.FileGuid, clipName);
            }

            string content = playlist.ToString();
            // Content-Length counts characters, which equals bytes here because the playlist is
            // sent as ASCII.
            this.SendHeader(DateTime.Now, this.GetMimeType("m3u8"), content.Length, "200 OK");
            this.SendToBrowser(content);

            // The socket is closed now so the client gets the playlist while this thread keeps
            // waiting for the encode.
            if (this.ConnectedSocket.Connected)
            {
                this.ConnectedSocket.Close();
            }

            // Keeps the worker busy, and ResponseHandled unraised, until the background encode has
            // finished.
            while (this.m_EncodeIsRunning)
            {
                Thread.Sleep(100);
            }
        }
    }
}
