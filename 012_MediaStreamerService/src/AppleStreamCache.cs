namespace MediaStreamerService
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;

    using ValleTec.Core;
    using ValleTec.Encoder;
    using ValleTec.Encoding;

    /// <summary>
    /// Caches video streams in 10 second breakdowns.  This class helps breakdown a file into multiple 10 second files
    /// /// </summary>
    internal class AppleStreamCache
    {
        /// <summary>
        /// To start encoding asynchrously
        /// </summary>
        private BackgroundWorker m_BackgroundThread = new BackgroundWorker();

        /// <summary>
        /// Initializes a new instance of the AppleStreamCache class.
        /// </summary>
        public AppleStreamCache()
        {
            this.m_BackgroundThread.DoWork += this.m_BackgroundThread_DoWork;
        }

        /// <summary>
        /// Gets or sets the output folder.
        /// </summary>
        public string OutputPath 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Gets or sets the input path.
        /// </summary>
        /// <value>The input path.</value>
        public string InputPath 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is inter network].
        /// </summary>
        /// <value><c>true</c> if [is inter network]; otherwise, <c>false</c>.</value>
        public bool IsInterNetwork 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Cancel the encoding process
        /// </summary>
        public void Cancel()
        {
        }

        /// <summary>
        /// Cleanups the specified encoder.
        /// </summary>
        /// <param name="encoder">The encoder.</param>
        protected void Cleanup(MediaEncoder encoder)
        {
            encoder.Dispose();
        }

        /// <summary>
        /// Handles the DoWork event of the m_BackgroundThread control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
        private void m_BackgroundThread_DoWork(object sender, DoWorkEventArgs e)
        {
            AppleTSOutputStream outputStream = null;
            FileStream input = null;
            MediaEncoder encoder = null;
            try
            {
                // The return value is not used; the call only runs the path through VideoInfo.
                VideoInfo.GetFromPath(this.InputPath);

                int bitrate = 1024000;
                int audiobitrate = 128000;
                int resolution = 480;

                // True selects the internal quality settings, in the same way that
                // IsLocalConnection does in HTSResponse.
                if (this.IsInterNetwork)
                {
                    bitrate = MediaStreamerService.Properties.Settings.Default.VideoInternalVideoBitrate;
                    audiobitrate = MediaStreamerService.Properties.Settings.Default.VideoInternalAudioBitrate;
                    
                    switch (MediaStreamerService.Properties.Settings.Default.VideoInternalResolution)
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
                }
                else
                {
                    bitrate = MediaStreamerService.Properties.Settings.Default.VideoExternalVideoBitrate;
                    audiobitrate = MediaStreamerService.Properties.Settings.Default.VideoExternalAudioBitrate;

                    switch (MediaStreamerService.Properties.Settings.Default.VideoExternalResolution)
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
                }

                OutputDevice device = OutputDevice.DeserializeFromResource("Appleh264");

                EncoderSettingsEx encodeSettings = EncoderSettingsEx.FromOutputDevice(device);
                encodeSettings.OutputFormat = StringEnum.GetStringValue(Formats.HTTPLiveStreaming);

                encodeSettings.VideoSize.Height = resolution;
                encodeSettings.VideoBitRate = bitrate;
                encodeSettings.AudioBitRate = audiobitrate;

                // The stream creates a temp file as soon as it is constructed.
                outputStream = new AppleTSOutputStream(FileUtil.FixFilePath(this.OutputPath));
                encodeSettings.OutputStream = outputStream;

                encoder = new MediaEncoder();
                encoder.AddEncoder(encodeSettings);
                // Only the header is written; no frames are decoded or encoded here before the
                // finally block closes everything.
                encoder.WriteHeader(encodeSettings.GuidID);
            }
            catch (Exception ex)
            {
                EventLog.WriteEntry(MainService.LOGSOURCE, string.Format("Error occured duing conversion. ERR - {0}", ex.Message));
            }
            finally
            {
                // Closing the stream moves its last temp file into the output folder.
                if (outputStream != null)
                {
                    outputStream.Close();
                }

                if (input != null)
                {
                    input.Close();
                }

                if (encoder != null)
                {
                    this.Cleanup(encoder);
                }
            }
        }

        /// <summary>
        /// Runs this instance of the encode.
        /// </summary>
        public void Run()
        {
            this.m_BackgroundThread.RunWorkerAsync();
        }
    }
}
