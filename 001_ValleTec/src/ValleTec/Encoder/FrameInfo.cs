/*
 * Carries per-frame encoder data: ID, timestamp, audio data size, stream and time-update flags,
 * and a decoder GUID string.
 */
using System;
using System.Text;
using System.Xml.Serialization;




using System.Windows;

namespace ValleTec.Encoder
{
    public class FrameInfo
    {
        /// <summary>
        /// ID is not set here, so it starts null.
        /// </summary>
        public FrameInfo()
        {
            NeedsTimeUpdate = false;
            AudioDataSize = 0;
            NewStream = false;
            TimeStamp = 0;
            DecoderGuid = null;
        }

        public string ID;

        public double TimeStamp;
        public Int32 AudioDataSize;
        public bool NewStream;
        public bool NeedsTimeUpdate;
        public string DecoderGuid;
    }

}
