using System;
using System.Text;
using System.Runtime.InteropServices;

using ValleTec.Encoder;
using ValleTec.Core;

using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ValleTec.Encoding
{
    /// <summary>
    /// Grabs one decoded frame at a requested position and returns it as raw 24-bit pixel bytes;
    /// static helpers turn such bytes into WPF bitmaps.
    /// </summary>
    public class Thumbnail
    {
        #region Events
        public event EventHandler FrameDecoded;
        public event EventHandler GenerateStarted;
        public event EventHandler GenerateCompleted;

        #endregion

        #region Properties
        public ManagedDecoderSettings DecoderSettings { get; set; }
        /// <summary>
        /// Held as an object so that the class also loads where WPF is missing (Mono), whose type
        /// loader resolves the type of every field; GenerateThumbnail does not use it.
        /// </summary>
        public WriteableBitmap ThumbBitmap
        {
            get { return (WriteableBitmap)m_ThumbBitmap; }
            set { m_ThumbBitmap = value; }
        }
        private object m_ThumbBitmap;
        public double MaxSeconds { get; set; }
        public bool ShouldCancel { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The settings object passed in is changed here: its pixel format is forced to RGB24, so
        /// the caller's instance is altered too.
        /// </summary>
        public Thumbnail(ManagedDecoderSettings settings)
        {
            //force video output mode to bitmap
            settings.VideoPixelFormat = MediaPixelFormat.RGB24;

            DecoderSettings = settings;
            MaxSeconds = 4;
            m_ThumbBitmap = null;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Decodes from the start with no time offset.
        /// </summary>
        public byte[] GenerateThumbnail()
        {
            return GenerateThumbnail(0, TimeSpan.Zero);
        }

        public byte[] GenerateThumbnail(long seekPosition)
        {
            return GenerateThumbnail(seekPosition, TimeSpan.Zero);
        }

        public byte[] GenerateThumbnail(TimeSpan timePosition)
        {
            return GenerateThumbnail(0, timePosition);
        }

        /// <summary>
        /// Raises GenerateStarted and GenerateCompleted around the decode; returns null when
        /// ShouldCancel is set, with no completed event in that case.
        /// </summary>
        public byte[] GenerateThumbnail(long seekPosition, TimeSpan timePosition)
        {
            var args = new EventArgs();
            if (GenerateStarted != null)
                GenerateStarted(this, args);

            byte[] data = null;
            using (MediaEncoder mixedEncoder = new MediaEncoder())
            {
                try
                {
                    mixedEncoder.AddDecoder(DecoderSettings);
                }
                catch
                {
                    throw new Exception(string.Format(Lang.GetText("TEXT_ENCODING_ERROR_THUMBNAILGENERATION"), mixedEncoder.LastError));
                }


                //set the seek and time positions
                if (seekPosition > 0)
                    DecoderSettings.Seek(seekPosition, ManagedDecoderSettings.FFSEEK_SET);

                // The decoder is placed MaxSeconds before the target so frames can be decoded
                // forward to it. Example: with MaxSeconds 4, a target of 10 s seeks to 6 s and
                // decodes until 6 + 4 = 10 s. A target of 3 s instead shrinks MaxSeconds to 3 and
                // decodes from the start. Either change persists for later calls on this instance.
                if (timePosition > TimeSpan.Zero)
                {
                    //set the time position, find a frame within 4 seconds of the requested time

                    //if we are going to seek to the timeSeconds - 4 seconds and that time is < 0, tweak the seek
                    if (timePosition.TotalSeconds - MaxSeconds < 0)
                    {
                        MaxSeconds -= Math.Abs(timePosition.TotalSeconds - MaxSeconds);//make the max seconds the seek position at this point
                        timePosition = TimeSpan.Zero;//and decode it from the start
                    }
                    else
                        timePosition -= TimeSpan.FromSeconds(MaxSeconds);//otherwise just seek MaxSeconds away

                    mixedEncoder.DecoderSetPosition(DecoderSettings.GuidID, timePosition.TotalSeconds);
                }

                //any files that have less than 2 seconds total, get the first frame or if they're shorter than maxseconds + 1 seconds get a frame at 1.5 seconds in
                double decodeTime = MaxSeconds;
                // Short files get an earlier target so the loop does not run past the end: under 2
                // s uses the first frame, under MaxSeconds + 1 uses 1.5 s.
                double duration = DecoderSettings.Duration.TotalSeconds;

                if (duration < 2)
                    decodeTime = 0;
                else if (duration < (MaxSeconds + 1))
                    decodeTime = 1.5;


                // A decode failure always throws, with separate messages for reading errors and
                // end of file; the loop stops only on a video frame at or past the target time, or
                // on cancel.
                while (!ShouldCancel)
                {
                    if (!mixedEncoder.DecodeFrame(DecoderSettings.GuidID))
                        if (!mixedEncoder.IsDecoderEOF(DecoderSettings.GuidID))
                            throw new Exception(string.Format(Lang.GetText("TEXT_ENCODING_ERROR_THUMBNAILREADFRAME"), mixedEncoder.LastError));
                        else
                            throw new Exception(Lang.GetText("TEXT_ENCODING_ERROR_THUMBNAILEOF"));

                    if (mixedEncoder.GetCurrentFrameTime() >= (decodeTime + timePosition.TotalSeconds)
                        && mixedEncoder.GetCurrentFrameType() == FrameType.VideoFrame)
                        break;

                    if (FrameDecoded != null)
                        FrameDecoded(this, args);
                }

                if (ShouldCancel)
                    return null;

                // The buffer is sized from the output size at 3 bytes per pixel, with no row
                // padding; Marshal.Copy reads exactly that many bytes from the native frame.
                var size = DecoderSettings.OutputVideoSize.Width * DecoderSettings.OutputVideoSize.Height * 3; //3 x RGB
                data = new byte[size];

                //extract the frame to a managed array
                IntPtr pData = new IntPtr(0);
                int outSize = 0;
                double frameTime = 0, curTime = 0;
                long userDefined = 0;

                mixedEncoder.DecoderGetAVFrame(ref pData, ref outSize, ref frameTime, ref curTime, ref userDefined);
                Marshal.Copy(pData, data, 0, data.Length);
            }

            if (GenerateCompleted != null)
                GenerateCompleted(this, args);

            return data;
        }

        /// <summary>
        /// Width * height * 4 is assumed to match the input length; the loop is driven by
        /// bgrData.Length, so a longer input runs past the end of the output. Each pixel keeps its
        /// byte order and gets opaque alpha. Example: a 2x1 image of 6 bytes becomes 8 bytes.
        /// </summary>
        public static byte[] ConvertBGR24bytesToBGRA32bytes(byte[] bgrData, int width, int height)
        {
            byte[] bgraData = new byte[width * height * 4];

            int bgraPos = 0;

            for (int i = 0; i < bgrData.Length; )
            {
                //BGR + Alpha Channel
                bgraData[bgraPos++] = bgrData[i++];
                bgraData[bgraPos++] = bgrData[i++];
                bgraData[bgraPos++] = bgrData[i++];
                bgraData[bgraPos++] = 255; // full alpha
            }
            return bgraData;
        }

        public static WriteableBitmap GenerateAlphaBitmapFromBytes(byte[] bgraData, int width, int height)
        {
            var b = new WriteableBitmap(width, height,
                ImageInfo.DpiX, ImageInfo.DpiY,
                PixelFormats.Bgra32, null);

            var rect = new Int32Rect(0, 0, width, height);

            b.Lock();
            // Stride is width * 4 because Bgra32 rows have no padding in this buffer.
            b.WritePixels(rect, bgraData, (width * 4), 0);
            b.Unlock();

            return b;
        }

        public static WriteableBitmap GenerateBitmapFromBytes(byte[] bgrData, int width, int height)
        {
            var b = new WriteableBitmap(width, height,
                ImageInfo.DpiX, ImageInfo.DpiY,
                PixelFormats.Bgr24, null);

            var rect = new Int32Rect(0, 0, width, height);

            b.Lock();
            // Stride is width * 3 for packed Bgr24 rows.
            b.WritePixels(rect, bgrData, (width * 3), 0);
            b.Unlock();

            return b;
        }

        /// <summary>
        /// Reads the decoder's current frame and stores it as ThumbBitmap, using the same sizing
        /// rule as GenerateThumbnail.
        /// </summary>
        protected void ConvertFrameToBitmap(MediaEncoder mixedEncoder)
        {
            var size = DecoderSettings.OutputVideoSize.Width * DecoderSettings.OutputVideoSize.Height * 3; //3 x RGB
            byte[] data = new byte[size];

            //extract the frame to a managed array
            IntPtr pData = new IntPtr(0);
            int outSize = 0;
            double time = 0, curTime = 0;
            long userDefined = 0;

            mixedEncoder.DecoderGetAVFrame(ref pData, ref outSize, ref time, ref curTime, ref userDefined);
            Marshal.Copy(pData, data, 0, data.Length);

            ThumbBitmap = GenerateBitmapFromBytes(data, DecoderSettings.OutputVideoSize.Width, DecoderSettings.OutputVideoSize.Height);
        }

        #endregion
    }
}
