using System;
using ValleTec.Core;

namespace ValleTec.Encoding
{
    /// <summary>
    /// The step that converts one source (DecodeChain when set, else DecodeSettings) to
    /// EncodeSettings through a SimpleEncoder; progress is the source's bytes read.
    /// </summary>
    public class SimpleConvertProgressItem : ProgressItem
    {
        private SimpleEncoder m_Encoder;

        public ManagedDecoderSettings DecodeSettings { get; set; }
        public IDecoderInterface DecodeChain { get; set; }
        public ManagedEncoderSettings EncodeSettings { get; set; }

        public override void OnStart()
        {
            base.OnStart();
            if (m_ShouldCancel)
                return;

            m_Encoder = new SimpleEncoder();
            m_Encoder.Decoder = DecodeChain != null ? DecodeChain : DecodeSettings;
            m_Encoder.EncodeSettings = EncodeSettings;

            // A total set before the start (e.g. the title's size) is kept.
            bool useDecoderTotal = m_TotalBytes <= 0;
            m_Encoder.FrameDecoded += (sender, e) =>
            {
                if (useDecoderTotal)
                    m_TotalBytes = m_Encoder.Decoder.GetTotalProgressBytes();
                m_CurrentBytes = m_Encoder.Decoder.GetCurrentProgressBytes(m_Encoder.GetDecodedFrameTime());
            };

            try
            {
                m_Encoder.ValidateSettings();
                m_Encoder.ProcessEncode();
                if (!m_ShouldCancel)
                    m_CurrentBytes = m_TotalBytes;
            }
            finally
            {
                m_Encoder.Cleanup();
            }
        }

        public override void OnCancel()
        {
            base.OnCancel();
            if (m_Encoder != null)
                m_Encoder.ShouldCancel = true;
        }
    }
}
