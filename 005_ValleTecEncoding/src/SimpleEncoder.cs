using System;
using ValleTec.Core;
using ValleTec.Encoder;

namespace ValleTec.Encoding
{
    /// <summary>
    /// Encodes one decoder source into one encoder output: loads the decoders, writes the header,
    /// then decodes and encodes frame by frame until the source ends, and writes the trailer.
    /// FrameDecoded and FrameEncoded are raised for each frame.
    /// </summary>
    public class SimpleEncoder
    {
        private MediaEncoder m_Encoder;

        public event EventHandler FrameDecoded;
        public event EventHandler FrameEncoded;

        public SimpleEncoder()
        {
            ShouldCancel = false;
        }

        public IDecoderInterface Decoder { get; set; }
        public ManagedEncoderSettings EncodeSettings { get; set; }

        /// <summary>
        /// Checked between frames; a set flag ends the encode after the current frame, without a
        /// trailer.
        /// </summary>
        public bool ShouldCancel { get; set; }

        /// <summary>
        /// Time of the frame decoded last; zero before the encode starts.
        /// </summary>
        public TimeSpan GetDecodedFrameTime()
        {
            if (m_Encoder == null || Decoder == null)
                return TimeSpan.Zero;
            return Decoder.GetDecodedFrameTime(m_Encoder);
        }

        /// <summary>
        /// Throws when the source or the output is missing; lets the source settle its sizes.
        /// </summary>
        public void ValidateSettings()
        {
            if (Decoder == null)
                throw new ArgumentException("No decoder settings were given to the encoder.");
            if (EncodeSettings == null)
                throw new ArgumentException("No encoder settings were given to the encoder.");

            Decoder.ValidateSettings();
        }

        /// <summary>
        /// Runs the whole encode; throws with the engine's error when a step fails.
        /// </summary>
        public void ProcessEncode()
        {
            m_Encoder = new MediaEncoder();

            if (Decoder is ManagedDecoderSettings)
                ((ManagedDecoderSettings)Decoder).LogInfo();
            if (EncodeSettings is EncoderSettingsEx)
                ((EncoderSettingsEx)EncodeSettings).LogInfo();

            Decoder.LoadDecoders(m_Encoder);

            if (!m_Encoder.AddEncoder(EncodeSettings))
                throw new Exception("Could not add the encoder. " + m_Encoder.LastError);

            if (!m_Encoder.WriteHeader(EncodeSettings.GuidID))
                throw new Exception("Could not write the output header. " + m_Encoder.LastError);

            while (!ShouldCancel)
            {
                if (!Decoder.DecodeFrame(m_Encoder))
                {
                    // The end of the source is the normal way to finish; any other failure is an
                    // error.
                    if (Decoder.IsEOF)
                    {
                        if (!m_Encoder.WriteTrailer(EncodeSettings.GuidID))
                            throw new Exception("Could not write the output trailer. " + m_Encoder.LastError);
                        break;
                    }
                    throw new Exception("Could not decode a frame. " + m_Encoder.LastError);
                }

                if (FrameDecoded != null)
                    FrameDecoded(this, new EventArgs());

                if (!m_Encoder.EncodeFrame(EncodeSettings.GuidID))
                    throw new Exception("Could not encode a frame. " + m_Encoder.LastError);

                if (FrameEncoded != null)
                    FrameEncoded(this, new EventArgs());
            }
        }

        /// <summary>
        /// Releases the engine: its decoders and encoder are closed.
        /// </summary>
        public void Cleanup()
        {
            if (m_Encoder != null)
            {
                m_Encoder.Dispose();
                m_Encoder = null;
            }
        }
    }
}
