namespace MediaStreamerService
{
    using ValleTec.Encoding;

    /// <summary>
    /// This class handles an intial encoded file response.
    /// </summary>
    internal class EncoderResponse : FileResponse
    {
        /// <summary>
        /// The media encoder.
        /// </summary>
        protected SimpleEncoder m_EncoderProcess = new SimpleEncoder();
        
        /// <summary>
        /// Determines the decode settings based on the other settings already provided
        /// </summary>
        /// <returns>Returns the decode settings for this response, specifically the device used to decode the incoming video source file.</returns>
        protected ManagedDecoderSettings GetDecoderSettings()
        {
            FileDecoderSettings decodeSettings = null;

            decodeSettings = new FileDecoderSettings(this.FilePath);

            return decodeSettings;
        }

        /// <summary>
        /// Starts the actual conversion process.
        /// </summary>
        /// <param name="decodeSettings">Defines the source of the encoding</param>
        /// <param name="encodeSettings">Defines the target settings of the encoding</param>
        protected void ProcessEncode(ManagedDecoderSettings decodeSettings, ManagedEncoderSettings encodeSettings)
        {
            // This cast only works when the decode settings object implements IDecoderInterface.
            this.m_EncoderProcess.Decoder = (IDecoderInterface)decodeSettings;
            this.m_EncoderProcess.EncodeSettings = encodeSettings;

            // Encoder failures are passed on to the caller, and Cleanup still runs.
            try
            {
                this.m_EncoderProcess.ValidateSettings();
                this.m_EncoderProcess.ProcessEncode();
            }
            catch
            {
                this.m_EncoderProcess.Cleanup();
                throw;
            }

            this.m_EncoderProcess.Cleanup();
        }
    }
}
