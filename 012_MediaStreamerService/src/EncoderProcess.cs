/*
 * Runs one decode-to-encode pass with a MediaEncoder. A decoder and an encoder are registered and
 * the header is written; then frames are decoded and encoded one at a time until the source ends,
 * a step fails or Stop is called. FrameEncoded fires after each encoded frame, on the thread
 * running ProcessEncode, so a listener can act between frames. Every exit path except the
 * access-violation one disposes the encoder, so one instance serves one encode.
 */
namespace MediaStreamerService
{
    using System;
    using System.Diagnostics;
    using System.Runtime.ExceptionServices;
    using ValleTec.Encoder;
    using ValleTec.Encoding;

    /// <summary>
    /// The encoder process.
    /// </summary>
    internal class EncoderProcess
    {
        /// <summary>
        /// A flag if the encoding should be stopped.
        /// </summary>
        private bool m_ShouldCancel;

        /// <summary>
        /// The Frame encoded event.
        /// </summary>
        public event EventHandler FrameEncoded;
        
        /// <summary>
        /// Initializes a new instance of the EncoderProcess class.
        /// </summary>
        public EncoderProcess()
        {
            this.Encoder = new MediaEncoder();
        }

        /// <summary>
        /// Gets or sets the encoder object.
        /// </summary>
        public MediaEncoder Encoder
        {
            get;
            set;
        }

        /// <summary>
        /// Raises the FrameEncoded event.
        /// </summary>
        protected virtual void OnFrameEncoded()
        {
            if (FrameEncoded != null)
            {
                FrameEncoded(this, new EventArgs());
            }
        }

        /// <summary>
        /// Processes the encode.
        /// </summary>
        /// <param name="decodeSettings">The decode settings.</param>
        /// <param name="encoderSettings">The encoder settings.</param>
        [HandleProcessCorruptedStateExceptions]
        public void ProcessEncode(DecoderSettings decodeSettings, EncoderSettings encoderSettings)
        {
            try
            {
                this.Encoder.MediaStreamer = true;

                bool result = false;

                // Each setup step that returns false logs the encoder's LastError, disposes the
                // encoder and returns without raising anything to the caller.
                result = this.Encoder.AddDecoder(decodeSettings);
                if (!result)
                {
                    EventLog.WriteEntry(MainService.LOGSOURCE, this.Encoder.LastError);
                    this.Encoder.Dispose();
                    return;
                }

                result = this.Encoder.AddEncoder(encoderSettings);
                if (!result)
                {
                    EventLog.WriteEntry(MainService.LOGSOURCE, this.Encoder.LastError);
                    this.Encoder.Dispose();
                    return;
                }

                result = this.Encoder.WriteHeader(encoderSettings.GuidID);
                if (!result)
                {
                    EventLog.WriteEntry(MainService.LOGSOURCE, this.Encoder.LastError);
                    this.Encoder.Dispose();
                    return;
                }

                // Stop only sets this flag, so cancellation takes effect at the next frame
                // boundary, after the current frame's decode, encode and event have finished.
                while (!this.m_ShouldCancel)
                {
                    result = this.Encoder.DecodeFrame(decodeSettings.GuidID);
                    // A false decode at decoder end-of-file is the normal finish and gets the
                    // trailer; a false decode before end-of-file is an error and ends without a
                    // trailer.
                    if (!result && this.Encoder.IsDecoderEOF(decodeSettings.GuidID))
                    {
                        result = this.Encoder.WriteTrailer(encoderSettings.GuidID);
                        if (!result)
                        {
                            EventLog.WriteEntry(MainService.LOGSOURCE, this.Encoder.LastError);
                        }
                        
                        break;
                    }
                    else if (!result)
                    {
                        EventLog.WriteEntry(MainService.LOGSOURCE, this.Encoder.LastError);
                        break;
                    }

                    result = this.Encoder.EncodeFrame(encoderSettings.GuidID);
                    // An encode failure ends the loop without logging and without writing a
                    // trailer.
                    if (!result)
                    {
                        break;
                    }

                    this.OnFrameEncoded();
                }

                this.Encoder.Dispose();
            }
            catch (AccessViolationException e)
            {
                EventLog.WriteEntry(MainService.LOGSOURCE, string.Format("AccessViolationException occured in Encoder Response. ERR - {0}", e.Message));
                // The attribute on this method lets the corrupted-state AccessViolationException
                // be caught here; the encoder is not disposed, SkipCleanup is set, and the whole
                // process exits with code 1.
                this.Encoder.SkipCleanup = true;

                Environment.Exit(1);
            }
            catch (Exception e)
            {
                EventLog.WriteEntry(MainService.LOGSOURCE, string.Format("Error occured in Encoder Response. ERR - {0}", e.Message));
                // Other exceptions are logged and the encoder is disposed; nothing is rethrown to
                // the caller.
                this.Encoder.Dispose();
            }
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            this.m_ShouldCancel = true;
        }
    }
}
