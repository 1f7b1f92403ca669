using System;

namespace ValleTec.Encoder
{
    /// <summary>
    /// What the engine decodes and how: the source (a file path, or this object's stream
    /// callbacks when ProtocolName is "stream" or "streamnoseek"), the streams to take, trims and
    /// the raw frame format it hands out.
    /// </summary>
    public class DecoderSettings : ISettings
    {
        /// <summary>
        /// Values of Seek's whence: from the start, from the current position, from the end, and
        /// a query of the total size that leaves the position alone.
        /// </summary>
        public const int FFSEEK_SET = 0;
        public const int FFSEEK_CUR = 1;
        public const int FFSEEK_END = 2;
        public const int FFSEEK_SIZE = 0x10000;

        /// <summary>
        /// The path the engine opens when ProtocolName is "file".
        /// </summary>
        protected string m_inputFile;

        public DecoderSettings()
        {
            GuidID = Guid.NewGuid().ToString();
            ProtocolName = "file";
            CanRead = true;
            CanSeek = true;
            AudioStreamIndex = -1;
            SubtitleStreamIndex = -1;
            VideoStreamID = -1;
            AudioStreamID = -1;
            SubtitleStreamID = -1;
            DisplayVideoSize = new Resolution(0, 0);
            OutputVideoSize = new Resolution(0, 0);
            VideoPixelFormat = MediaPixelFormat.NULL;
            Duration = TimeSpan.Zero;
            AudioVolume = 1.0f;
        }

        public string GuidID { get; set; }
        public string ProtocolName { get; set; }

        /// <summary>
        /// The file path the engine decodes for the "file" protocol.
        /// </summary>
        public string InputFile
        {
            get { return m_inputFile; }
        }

        public bool CanRead { get; set; }
        public bool CanSeek { get; set; }
        public bool CanWrite { get; set; }

        public bool IgnoreVideo { get; set; }
        public bool IgnoreAudio { get; set; }
        public bool IgnoreSubtitle { get; set; }
        public bool DecodeSubtitle { get; set; }
        public bool BakeSubtitle { get; set; }
        public bool ForcedSubtitlesOnly { get; set; }

        public bool DeInterlace { get; set; }
        public bool FastDecode { get; set; }
        public bool StretchVideo { get; set; }

        /// <summary>
        /// Stream IDs as the container numbers them; -1 takes the first stream of the kind.
        /// </summary>
        public int VideoStreamID { get; set; }
        public int AudioStreamID { get; set; }
        public int SubtitleStreamID { get; set; }

        /// <summary>
        /// Stream indexes among all of the input's streams; -1 takes the first stream of the kind.
        /// </summary>
        public int AudioStreamIndex { get; set; }
        public int SubtitleStreamIndex { get; set; }

        /// <summary>
        /// Probe limits in microseconds of input.
        /// </summary>
        public long MaxAnalyze { get; set; }
        public long MaxProbe { get; set; }
        public int DiscontinuousThreshold { get; set; }
        public int ThreadCount { get; set; }

        public TimeSpan Duration { get; set; }
        public TimeSpan? TrimStartTime { get; set; }
        public TimeSpan? TrimStopTime { get; set; }
        public long TrimStartByte { get; set; }

        public Resolution DisplayVideoSize { get; set; }

        /// <summary>
        /// The size decoded frames are scaled to; 0x0 keeps the source size.
        /// </summary>
        public Resolution OutputVideoSize { get; set; }
        public MediaPixelFormat VideoPixelFormat { get; set; }
        public int FrameRateNumerator { get; set; }
        public int FrameRateDenominator { get; set; }
        public long VideoFrameIndex { get; set; }

        /// <summary>
        /// Decoded audio format; 0 keeps the source's rate or channel count.
        /// </summary>
        public int OutputAudioSampleRate { get; set; }

        /// <summary>
        /// Gain of the decoded audio (1 keeps it); an input without audio gives silence of its
        /// length when CreateBlankAudio is set.
        /// </summary>
        public float AudioVolume { get; set; }
        public bool CreateBlankAudio { get; set; }

        /// <summary>
        /// Whether an overlay picture is converted to the video's YUV layout before blending.
        /// </summary>
        public bool PreConvertToYUV { get; set; }
        public int OutputAudioChannels { get; set; }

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
