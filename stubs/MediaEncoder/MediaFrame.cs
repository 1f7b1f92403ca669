// Stand-in for the native media engine of ValleTec.Encoder.MediaEncoder: one decoded frame, held
// in memory as raw bytes (planar YUV 4:2:0 or packed BGR video, interleaved signed 16-bit audio).
namespace ValleTec.Encoder
{
    /// <summary>
    /// A raw decoded frame with its times: PTS in microseconds and seconds, for this frame and the
    /// next one.
    /// </summary>
    internal class MediaFrame
    {
        public FrameType Type;
        public byte[] Data;
        public ulong PTS;
        public ulong NextPTS;
        public double Seconds;
        public double NextSeconds;
        public string DecoderGuid;
        public bool NewStream;

        public int Width;
        public int Height;
        public MediaPixelFormat PixelFormat;

        public int SampleRate;
        public int Channels;

        public MediaFrame Clone()
        {
            var f = (MediaFrame)MemberwiseClone();
            if (Data != null)
                f.Data = (byte[])Data.Clone();
            return f;
        }

        /// <summary>
        /// Bytes of one video frame: packed 3 bytes a pixel, or a full luma plane plus two
        /// quarter chroma planes.
        /// </summary>
        public static int VideoFrameSize(int width, int height, MediaPixelFormat format)
        {
            if (format == MediaPixelFormat.RGB24)
                return width * height * 3;
            return width * height + 2 * ((width + 1) / 2) * ((height + 1) / 2);
        }

        /// <summary>
        /// FFmpeg's name of the raw layout: RGB24 frames carry the B, G, R byte order.
        /// </summary>
        public static string PixelFormatName(MediaPixelFormat format)
        {
            if (format == MediaPixelFormat.RGB24)
                return "bgr24";
            return "yuv420p";
        }
    }
}
