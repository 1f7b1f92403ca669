using System;
using System.Collections.Generic;

namespace ValleTec.Encoder
{
    /// <summary>
    /// What the engine encodes to: container and codec names (FFmpeg's), size, frame rate, bit
    /// rates and metadata. The output goes through this object's Open/Write/Seek/Close.
    /// </summary>
    public class EncoderSettings : ISettings
    {
        /// <summary>
        /// Values of Seek's whence, as in DecoderSettings.
        /// </summary>
        public const int FFSEEK_SET = 0;
        public const int FFSEEK_CUR = 1;
        public const int FFSEEK_END = 2;
        public const int FFSEEK_SIZE = 0x10000;

        public EncoderSettings()
        {
            GuidID = Guid.NewGuid().ToString();
            ProtocolName = "stream";
            CanWrite = true;
            CanSeek = true;
            VideoSize = new Resolution(0, 0);
            VideoParamaters = new Dictionary<string, string>();
            AudioParamaters = new Dictionary<string, string>();
            MetaData = new Dictionary<string, string>();
            AudioChannels = 2;
            AudioSampleRate = 44100;
        }

        public string GuidID { get; set; }
        public string ProtocolName { get; set; }

        public bool CanRead { get; set; }
        public bool CanSeek { get; set; }
        public bool CanWrite { get; set; }

        /// <summary>
        /// FFmpeg names: container format, video and audio encoder; an empty codec leaves that
        /// stream out.
        /// </summary>
        public string OutputFormat { get; set; }
        public string VideoCodecName { get; set; }
        public string AudioCodecName { get; set; }

        public Resolution VideoSize { get; set; }
        public int VideoFrameRateNumerator { get; set; }
        public int VideoFrameRateDenominator { get; set; }
        public int VideoBitRate { get; set; }
        public int VideoBitRateMax { get; set; }
        public int VideoGopSize { get; set; }
        public string VideoFourceCC { get; set; }

        public int AudioBitRate { get; set; }
        public int AudioSampleRate { get; set; }
        public int AudioChannels { get; set; }

        /// <summary>
        /// Extra encoder options by FFmpeg option name.
        /// </summary>
        public Dictionary<string, string> VideoParamaters { get; set; }
        public Dictionary<string, string> AudioParamaters { get; set; }
        public Dictionary<string, string> MetaData { get; set; }

        /// <summary>
        /// Seconds the audio is moved against the video in the output.
        /// </summary>
        public double AudioSync { get; set; }

        public int EncoderThreads { get; set; }
        public double? MaxDelay { get; set; }

        public virtual bool Open()
        {
            return true;
        }

        public virtual bool Close()
        {
            return true;
        }

        public virtual int Read(byte[] buf, int size)
        {
            return 0;
        }

        public virtual int Write(byte[] buf, int size)
        {
            return 0;
        }

        public virtual long Seek(long pos, int whence)
        {
            return -1;
        }
    }
}
