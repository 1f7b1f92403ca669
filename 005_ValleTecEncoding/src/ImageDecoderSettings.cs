using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using ValleTec.Core;
using ValleTec.Encoder;


namespace ValleTec.Encoding
{
    /// <summary>
    /// Settings for showing a still image as video for a given duration, decoded from a file path.
    /// </summary>
    public class ImageDecoderSettings : ManagedDecoderSettings
    {
        public ImageDecoderSettings(ImageInfo info, System.TimeSpan duration)
            : this(info.Path, info.ImageSize, duration)
        {
        }

        public ImageDecoderSettings(string imagePath, Size imageSize, System.TimeSpan duration)
        {
            m_inputFile = imagePath;
            // Paths with Unicode characters are replaced by the short path, or by a temp copy when
            // no short path file exists, so the decoder receives a plain path.
            if (Util.ContainsUnicodeCharacters(m_inputFile))
            {
                string shortPath = FileUtil.GetShortPath(m_inputFile); ;
                if (!File.Exists(shortPath))
                {
                    shortPath = TempManager.GetTempFile(Path.GetExtension(m_inputFile));
                    File.Copy(m_inputFile, shortPath);
                }
                m_inputFile = shortPath;
            }

            ProtocolName = "file";
            IgnoreAudio = true;
            StretchVideo = false;
            DeInterlace = false;
            Duration = duration;
            CanSeek = true;
            // Starts at the first frame, with no frame id.
            FrameID = "";
            VideoFrameIndex = 0;
            // Adjust the size of the image just in case we get a large wallpaper
            DisplayVideoSize = new Resolution((int)imageSize.Width, (int)imageSize.Height);
            CheckForLargeImage(imagePath, imageSize);
        }

        public string FrameID { get; set; }

        public string InputPath
        {
            get { return m_inputFile; }
            set { m_inputFile = value; }
        }

        public override double TotalSeekUnits
        {
            get {
                return Duration.TotalSeconds;
            }
        }

        /// <summary>
        /// Examine the image and see if we need to shrink it so that we can display it
        /// FFmpeg has a max texture size of 5120x5120, this will further shrink it down in
        /// case we generate massive textures
        /// </summary>
        private bool CheckForLargeImage(string imagePath, Size imageSize)
        {
            // Images over 5100 px on either side are decoded downscaled to fit 2000x1100, written
            // as a temp BMP, and used as the input instead. Returns whether this happened.
            if (imageSize.Width > 5100 || imageSize.Height > 5100)
            {
                ShrinkImage(imagePath, imageSize);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Kept apart from CheckForLargeImage so that a picture of usual size is taken without
        /// loading WPF imaging (Mono has none).
        /// </summary>
        private void ShrinkImage(string imagePath, Size imageSize)
        {
            Size newSize = Util.ScaleSize(imageSize, new Size(2000, 1100));
            FileStream fileStream = File.OpenRead(imagePath);
            BitmapImage sourceBitmap = new BitmapImage();
            sourceBitmap.BeginInit();
            sourceBitmap.StreamSource = fileStream;
            sourceBitmap.DecodePixelWidth = (int)newSize.Width;
            sourceBitmap.DecodePixelHeight = (int)newSize.Height;
            sourceBitmap.EndInit();

            // We cannot use PNGBitmapEncoder due to transparent pixels inside the image, always
            // convert to a uncompressed, no alpha BMP so FFmpeg can try to decode it.
            string smallImage = TempManager.GetTempFile("bmp");
            FileStream outImage = File.OpenWrite(smallImage);
            BmpBitmapEncoder encoder = new BmpBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(sourceBitmap));
            encoder.Save(outImage);
            // The source stream is closed only after Save, because the bitmap may read from it
            // lazily until then.
            fileStream.Close();
            outImage.Close();
            m_inputFile = smallImage;
            DisplayVideoSize = new Resolution((int)newSize.Width, (int)newSize.Height);
        }
    }
}
