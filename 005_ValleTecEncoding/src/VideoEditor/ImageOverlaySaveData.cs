/*
 * Holds a flat copy of an image overlay's position, stacking order, size, opacity, rotation,
 * flips, animations and source path. The second constructor fills it from an ImageOverlaySettings,
 * and CopyTo writes it back into one. Only the file path is kept, not the loaded image, so
 * restoring reads the image again from that path.
 */
using System.Windows;
using ValleTec.Encoder;
using ValleTec.Core;

namespace ValleTec.Encoding.VideoEditor
{
    public class ImageOverlaySaveData
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Z { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public double Opacity { get; set; }
        public double RotationAngle { get; set; }
        public bool FlipVertical { get; set; }
        public bool FlipHorizontal { get; set; }
        public ManagedOverlayAnimationIn AnimationIn { get; set; }
        public ManagedOverlayAnimationOut AnimationOut { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// Leaves every property at its default.
        /// </summary>
        public ImageOverlaySaveData()
        {
        }
        public ImageOverlaySaveData(ImageOverlaySettings data)
        {
            // Only the original path is taken from the image info. Other data held in Info is not
            // saved.
            this.Path = data.Info.OriginalPath;
            this.AnimationIn = data.AnimationIn;
            this.AnimationOut = data.AnimationOut;
            this.FlipHorizontal = data.FlipHorizontal;
            this.FlipVertical = data.FlipVertical;
            this.Height = data.Height;
            this.Opacity = data.Opacity;
            this.RotationAngle = data.RotationAngle;
            this.Width = data.Width;
            this.X = data.X;
            this.Y = data.Y;
            this.Z = data.Z;
        }
        public void CopyTo(ImageOverlaySettings data)
        {
            // The target's Info is replaced with one built from the saved path, and its thumbnail
            // is generated from the same file. This happens before the other values are copied, so
            // the image file must still be at Path.
            data.Info = ImageInfo.GetFromPath(Path, new Size(10000, 10000));
            data.Info.ThumbnailImage = ImageInfo.GenerateThumbnail(Path);
            data.AnimationIn = this.AnimationIn;
            data.AnimationOut = this.AnimationOut;
            data.FlipHorizontal = this.FlipHorizontal;
            data.FlipVertical = this.FlipVertical;
            data.Height = this.Height;
            data.Opacity = this.Opacity;
            data.RotationAngle = this.RotationAngle;
            data.Width = this.Width;
            data.X = this.X;
            data.Y = this.Y;
            data.Z = this.Z;
        }
    }
}
