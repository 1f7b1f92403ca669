/*
 * Extends overlay settings with an image source. When asked for encoder data, it rasterises that
 * image to a temporary PNG at the overlay's size, opacity and rotation. Rotation can make the
 * rendered bitmap larger than Width by Height, so the position taken from the base data is shifted
 * by half the growth, keeping the image's centre where the unrotated image's centre would be.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ValleTec.Core;
using ValleTec.Encoder;


namespace ValleTec.Encoding.VideoEditor
{
    public class ImageOverlaySettings : OverlaySettings
    {
        #region ImageInfo
        public ImageInfo Info { get; set; }
        #endregion        

        #region Clone

        public override OverlaySettings Clone()
        {
            ImageOverlaySettings settings = new ImageOverlaySettings();
            CopyTo(settings);
            return settings;
        }

        /// <summary>
        /// The target receives Info only when it is an ImageOverlaySettings; the base fields are
        /// copied in either case.
        /// </summary>
        public override void CopyTo(OverlaySettings settings)
        {
            var s = settings as ImageOverlaySettings;
            if (s != null)
            {
                s.Info = Info;
            }

            base.CopyTo(settings);
        }

        #endregion

        #region GetOverlaySettingsData

        public override OverlaySettingsData GetOverlaySettingsData()
        {
            OverlaySettingsData data = base.GetOverlaySettingsData();
         
            data.OverlayFilePath = TempManager.GetTempFile("png");

            var grid = new Grid()
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };

            var img = new Image();
            img.Source = new BitmapImage(new Uri(Info.Path));
            img.Opacity = Opacity;
            img.Height = Height;
            img.Width = Width;
            img.Stretch = System.Windows.Media.Stretch.Fill;
            img.LayoutTransform = new System.Windows.Media.RotateTransform(RotationAngle);
            grid.Children.Add(img);            

            // The grid is never shown, so layout is run by hand here. Without Measure and Arrange,
            // ActualWidth and ActualHeight would stay at zero and the bounds below would be empty.
            grid.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            grid.Arrange(new Rect(0, 0, grid.DesiredSize.Width, grid.DesiredSize.Height));

            var offset = img.TransformToVisual(grid);
            var bounds = offset.TransformBounds(new Rect(0, 0, img.ActualWidth, img.ActualHeight));

            //render
            RenderTargetBitmap bmp = new RenderTargetBitmap(
                (int)bounds.Width, (int)bounds.Height,
                ImageInfo.DpiX, ImageInfo.DpiY,
                System.Windows.Media.PixelFormats.Pbgra32);
            bmp.Render(grid);

            PngBitmapEncoder enc = new PngBitmapEncoder();
            enc.Frames.Add(BitmapFrame.Create(bmp));
            using (var fs = System.IO.File.Create(data.OverlayFilePath))
            {
                enc.Save(fs);
            }


            // Example: a 100x50 image rotated 90 degrees renders 50 wide and 100 high, so xOffset
            // = (50 - 100) / 2 = -25 and yOffset = 25, moving the position 25 right and 25 up.
            // bmp.Width is in device-independent units, which match pixels at 96 DPI.
            double xOffset = (bmp.Width - Width) / 2;
            double yOffset = (bmp.Height - Height) / 2;

            data.OverlayPosition = new Point(data.OverlayPosition.X - xOffset, data.OverlayPosition.Y - yOffset);

            return data;
        }
        #endregion
    }
}
