using System;
using ValleTec.Encoder;

namespace ValleTec.Encoding
{
    public class AVSDecoderSettings : ManagedDecoderSettings
    {
        public AVSDecoderSettings(string scriptPath, TimeSpan duration)
        {
            m_inputFile = scriptPath;
            ProtocolName = "file";

            //We are doing this so that it picks the second "Track" which is actually the first Audio track
            AudioStreamIndex = 1;
            StretchVideo = true;
            DeInterlace = false;
            Duration = duration;

            CanSeek = true;
        }

        /// <summary>
        /// With no setter, writes from the base class constructor go nowhere, and the value always
        /// follows Duration.
        /// </summary>
        public override double TotalSeekUnits
        {
            get
            {
                return Duration.TotalSeconds;
            }
        }
    }
}
