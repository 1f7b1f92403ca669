/*
 * Draws outlines around a menu screen's buttons onto two overlay images, one in the highlight
 * colour and one in the select colour. Both images are sized to the output video size of the menu
 * background decoder. Plain menu icons get rectangles. The next and previous buttons get a polygon
 * traced from the opaque shape of their button image files, then shifted to the button's position.
 * Each overlay is saved as a temporary PNG and passed to Util.ResizeImage at 720x480, with
 * HighlightFileName or SelectFileName as the destination. The work runs once, from OnEnding, and
 * needs MenuScreen to be set first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using ValleTec.Core;

namespace ValleTec.UDF.DVD
{
    /// <summary>
    /// Its properties must be set before OnEnding runs: the colours and output names are always
    /// used, while NextButtonFile and PreviousButtonFile are read only when MenuScreen has the
    /// matching button.
    /// </summary>
    class CreateMenuPNGProgressItem : ProgressItem
    {
        /// <summary>
        /// Highlight and select colours each fill a separate 5-pixel pen, so the two overlays share
        /// the same geometry and differ only in colour.
        /// </summary>
        public System.Drawing.Color HighlightColor { get; set; }
        public System.Drawing.Color SelectColor { get; set; }
        public DVDMenuScreen MenuScreen { get; set; }
        public string HighlightFileName { get; set; }
        public string SelectFileName { get; set; }
        /// <summary>
        /// Path of the image whose non-transparent pixels give the next button's outline; its
        /// coordinates are local to that image.
        /// </summary>
        public string NextButtonFile { get; set; }
        public string PreviousButtonFile { get; set; }

        #region CreateMenuPngProgressItem
        public CreateMenuPNGProgressItem()
        {
            m_Title = Lang.GetText("TEXT_DVDEXTRAS_TITLE_DVDMENUHIGHLIGHTS");
        }
        #endregion

        #region OnEnding
        /// <summary>
        /// Throws when no menu screen is set; otherwise it does all drawing and file writing
        /// synchronously, before the step ends.
        /// </summary>
        public override void OnEnding()
        {
            if (MenuScreen == null)
            {
                throw new Exception(Lang.GetText("TEXT_DVDEXTRAS_ERROR_CANNOTCREATEMENUPNG"));
            }

            Create();
        }
        #endregion

        #region Create
        public void Create()
        {
            Logger.WriteLine("Creating menu button png files.");

            var highlightBrush = new SolidBrush(HighlightColor);
            var selectBrush = new SolidBrush(SelectColor);

            // The two overlays share one size, so every shape drawn below lands at the same pixel
            // coordinates on both.
            var highlightbitmap = new WriteableBitmap(MenuScreen.BackgroundDecoder.OutputVideoSize.Width, MenuScreen.BackgroundDecoder.OutputVideoSize.Height, ImageInfo.DpiX, ImageInfo.DpiY, System.Windows.Media.PixelFormats.Pbgra32, null);
            var selectbitmap = new WriteableBitmap(MenuScreen.BackgroundDecoder.OutputVideoSize.Width, MenuScreen.BackgroundDecoder.OutputVideoSize.Height, ImageInfo.DpiX, ImageInfo.DpiY, System.Windows.Media.PixelFormats.Pbgra32, null);

            // GDI+ pens are centred on the path by default, so each outline reaches about 2.5
            // pixels inside and outside the button edge.
            float width = 5F;
            var penHighlight = new System.Drawing.Pen(highlightBrush, width);
            var penSelect = new System.Drawing.Pen(selectBrush, width);

            // Cancellation is checked only between menu icons; returning here writes neither
            // output file.
            foreach (var icon in MenuScreen.MenuIcons)
            {
                if (m_ShouldCancel == true)
                {
                    return;
                }

                // The back buffer is only usable between Lock and Unlock, so GDI+ draws into it
                // while it is locked.
                highlightbitmap.Lock();
                // Wraps the WPF back buffer in a GDI+ bitmap without copying; Format32bppPArgb and
                // Pbgra32 are both premultiplied 32-bit BGRA, so pixels drawn here are the ones
                // WPF encodes.
                var highlightoutputImage = new Bitmap(highlightbitmap.PixelWidth, highlightbitmap.PixelHeight, highlightbitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, highlightbitmap.BackBuffer);
                var highlightgraphics = Graphics.FromImage(highlightoutputImage);
                // Float position and size are truncated to int, so an icon at X 10.7 with width
                // 99.9 is outlined from 10 over 99 pixels.
                highlightgraphics.DrawRectangle(penHighlight, (int)icon.IconPosition.X, (int)icon.IconPosition.Y, (int)icon.IconSize.Width, (int)icon.IconSize.Height);
                // Graphics and the wrapping bitmap are released before Unlock, so GDI+ has
                // finished with the buffer when WPF takes it back.
                highlightgraphics.Dispose();
                highlightoutputImage.Dispose();

                // Marks the whole image as changed so WPF picks up the GDI+ drawing on Unlock.
                highlightbitmap.AddDirtyRect(new System.Windows.Int32Rect(0, 0, (int)highlightbitmap.Width, (int)highlightbitmap.Height));
                highlightbitmap.Unlock();

                // Same rectangle, drawn into the select overlay with the select pen.
                selectbitmap.Lock();
                var selectoutputImage = new Bitmap(selectbitmap.PixelWidth, selectbitmap.PixelHeight, selectbitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, selectbitmap.BackBuffer);
                var selectgraphics = Graphics.FromImage(selectoutputImage);
                selectgraphics.DrawRectangle(penSelect, (int)icon.IconPosition.X, (int)icon.IconPosition.Y, (int)icon.IconSize.Width, (int)icon.IconSize.Height);
                selectgraphics.Dispose();
                selectoutputImage.Dispose();

                selectbitmap.AddDirtyRect(new System.Windows.Int32Rect(0, 0, (int)selectbitmap.Width, (int)selectbitmap.Height));
                selectbitmap.Unlock();
            }

            if (MenuScreen.NextMenuButton != null)
            {
                // Loads the next button image only to trace its outline; the bitmap is disposed
                // straight after GetOutlinePoints.
                var bitmap = new Bitmap(NextButtonFile);
                System.Drawing.Point[] points = GetOutlinePoints(bitmap);
                bitmap.Dispose();

                // Moves the traced points from image coordinates to screen coordinates: a point
                // (3,0) on a button at (600,400) becomes (603,400).
                for (int i = 0; i < points.Length; i++)
                {
                    points[i].X += (int)MenuScreen.NextMenuButton.IconPosition.X;
                    points[i].Y += (int)MenuScreen.NextMenuButton.IconPosition.Y;
                }

                highlightbitmap.Lock();
                var highlightoutputImage = new Bitmap(highlightbitmap.PixelWidth, highlightbitmap.PixelHeight, highlightbitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, highlightbitmap.BackBuffer);
                var highlightgraphics = Graphics.FromImage(highlightoutputImage);
                // DrawPolygon joins the last traced point back to the first, closing the outline.
                highlightgraphics.DrawPolygon(penHighlight, points);
                highlightgraphics.Dispose();
                highlightoutputImage.Dispose();

                highlightbitmap.AddDirtyRect(new System.Windows.Int32Rect(0, 0, (int)highlightbitmap.Width, (int)highlightbitmap.Height));
                highlightbitmap.Unlock();
                highlightoutputImage.Dispose();

                selectbitmap.Lock();
                var selectoutputImage = new Bitmap(selectbitmap.PixelWidth, selectbitmap.PixelHeight, selectbitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, selectbitmap.BackBuffer);
                var selectgraphics = Graphics.FromImage(selectoutputImage);
                selectgraphics.DrawPolygon(penSelect, points);
                selectgraphics.Dispose();
                selectoutputImage.Dispose();

                selectbitmap.AddDirtyRect(new System.Windows.Int32Rect(0, 0, (int)selectbitmap.Width, (int)selectbitmap.Height));
                selectbitmap.Unlock();
                selectoutputImage.Dispose();
            }

            if (MenuScreen.PreviousMenuButton != null)
            {
                // Same tracing and offset as for the next button, using PreviousButtonFile and the
                // previous button's position.
                var bitmap = new Bitmap(PreviousButtonFile);
                System.Drawing.Point[] points = GetOutlinePoints(bitmap);
                bitmap.Dispose();

                for (int i = 0; i < points.Length; i++)
                {
                    points[i].X += (int)MenuScreen.PreviousMenuButton.IconPosition.X;
                    points[i].Y += (int)MenuScreen.PreviousMenuButton.IconPosition.Y;
                }

                highlightbitmap.Lock();
                var highlightoutputImage = new Bitmap(highlightbitmap.PixelWidth, highlightbitmap.PixelHeight, highlightbitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, highlightbitmap.BackBuffer);
                var highlightgraphics = Graphics.FromImage(highlightoutputImage);
                highlightgraphics.DrawPolygon(penHighlight, points);
                highlightgraphics.Dispose();
                highlightoutputImage.Dispose();

                highlightbitmap.AddDirtyRect(new System.Windows.Int32Rect(0, 0, (int)highlightbitmap.Width, (int)highlightbitmap.Height));
                highlightbitmap.Unlock();
                highlightoutputImage.Dispose();

                selectbitmap.Lock();
                var selectoutputImage = new Bitmap(selectbitmap.PixelWidth, selectbitmap.PixelHeight, selectbitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, selectbitmap.BackBuffer);
                var selectgraphics = Graphics.FromImage(selectoutputImage);
                selectgraphics.DrawPolygon(penSelect, points);
                selectgraphics.Dispose();
                selectoutputImage.Dispose();

                selectbitmap.AddDirtyRect(new System.Windows.Int32Rect(0, 0, (int)selectbitmap.Width, (int)selectbitmap.Height));
                selectbitmap.Unlock();
                selectoutputImage.Dispose();
            }

            // The highlight overlay is written as PNG to a temp file first, because resizing works
            // from a file path.
            string tempFile = TempManager.GetTempFile("png");
            using (FileStream fileStream = new FileStream(tempFile, FileMode.Create))
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(highlightbitmap));
                encoder.Save(fileStream);
            }
            // Resized with nearest-neighbour interpolation, which picks existing pixels rather
            // than blending between them.
            Util.ResizeImage(tempFile, new System.Drawing.Size(720, 480), HighlightFileName, false, System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor);

            // A new temp file is requested for the select overlay, so it does not overwrite the
            // highlight PNG.
            tempFile = TempManager.GetTempFile("png");
            using (FileStream fileStream = new FileStream(tempFile, FileMode.Create))
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(selectbitmap));
                encoder.Save(fileStream);
            }
            Util.ResizeImage(tempFile, new System.Drawing.Size(720, 480), SelectFileName, false, System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor);

            Logger.WriteLine("Menu png files created.");
        }
        #endregion

        #region GetOutlinePoints
        /// <summary>
        /// Traces the outline of the non-transparent shape in image and returns the points in
        /// tracing order. When the image has no non-transparent pixel, it returns the corners of
        /// the full image rectangle.
        /// </summary>
        public System.Drawing.Point[] GetOutlinePoints(Bitmap image)
        {
            var points = new List<System.Drawing.Point>();
            // Reading as 32bppArgb gives 4 bytes per pixel in B,G,R,A order, so offset 3 in each
            // pixel is its alpha.
            var imageData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            System.Drawing.Point direction = new System.Drawing.Point(0, 0);
            System.Drawing.Point startPoint = new System.Drawing.Point(0, 0);

            byte[] imageBytes = new byte[image.Width * image.Height * 4];
            // The pixel data is copied into a managed array so the trace can index it by stride
            // and column.
            Marshal.Copy(imageData.Scan0, imageBytes, 0, imageBytes.Length);

            bool foundPoint = false;
            // Scans column by column, top to bottom, so the start is the topmost opaque pixel in
            // the leftmost column that has one. With column 0 empty and pixel (1,2) opaque, the
            // start is (1,2).
            for (int x = 0; x < imageData.Width && points.Count == 0; x++)
            {
                for (int y = 0; y < imageData.Height && points.Count == 0; y++)
                {
                    byte alpha = imageBytes[(y * imageData.Stride) + (4 * x) + 3];

                    if (alpha != 0)
                    {
                        var point = new System.Drawing.Point(x, y);
                        points.Add(point);
                        direction = point;
                        startPoint = point;
                        foundPoint = true;
                        // break ends the column scan, and the points.Count condition then stops
                        // the outer loop.
                        break;
                    }
                }
            }

            if (foundPoint == false)
            {
                // This fallback rectangle uses Width and Height, which lie one pixel past the last
                // pixel.
                var array = new System.Drawing.Point[]{
                new System.Drawing.Point(0,0),
                new System.Drawing.Point(0,image.Height),
                new System.Drawing.Point(image.Width, image.Height),
                new System.Drawing.Point(image.Width, 0),
            };

                // The bits are unlocked on this early return as well as at the end.
                image.UnlockBits(imageData);

                return array;
            }

            // The eight neighbour offsets run clockwise in screen coordinates (y down): top-left,
            // top, top-right, right, bottom-right, bottom, bottom-left, left.
            System.Drawing.Point[] searchPattern = new System.Drawing.Point[]{
            new System.Drawing.Point(-1, -1),
            new System.Drawing.Point(0, -1),
            new System.Drawing.Point(1, -1),
            new System.Drawing.Point(1, 0),
            new System.Drawing.Point(1, 1),
            new System.Drawing.Point(0, 1),
            new System.Drawing.Point(-1, 1),
            new System.Drawing.Point(-1, 0)};

            // step holds the offset of the last move; it is read only by the border walk below.
            System.Drawing.Point step = new System.Drawing.Point(1, -1);
            // Tracing stops when it reaches the start again or a pixel already visited, so a shape
            // it cannot close still ends.
            var visited = new HashSet<System.Drawing.Point> { startPoint };
            do
            {
                bool previousPixelWasEmpty = false;
                bool foundPixel = false;

                // Up to two passes round the neighbours (16 tries) let a transparent pixel at the
                // end of the ring pair with an opaque one at its start. From (1,2), if (0,1) is
                // transparent and (1,1) is opaque, then (1,1) is taken and step becomes (0,-1).
                for (int i = 0; i < searchPattern.Length * 2 && foundPixel == false; i++)
                {
                    int searchIndex = i % searchPattern.Length;
                    int tryX = direction.X + searchPattern[searchIndex].X;
                    int tryY = direction.Y + searchPattern[searchIndex].Y;

                    // Neighbours outside the image are skipped; they neither count as transparent
                    // nor become points.
                    if (tryX >= 0 && tryX < image.Width && tryY >= 0 && tryY < image.Height)
                    {
                        byte alpha = 0;

                        if (((tryY * imageData.Stride) + (4 * tryX) + 3) < imageBytes.Length && ((tryY * imageData.Stride) + (4 * tryX) + 3) > 0)
                        {
                            alpha = imageBytes[(tryY * imageData.Stride) + (4 * tryX) + 3];
                        }

                        // An opaque neighbour seen before any transparent one is passed over; only
                        // the first opaque pixel after a transparent one is the next point.
                        if (previousPixelWasEmpty == false)
                        {
                            if (alpha == 0)
                            {
                                previousPixelWasEmpty = true;
                            }
                        }
                        else if (alpha != 0)
                        {
                            var point = new System.Drawing.Point(tryX, tryY);
                            step = searchPattern[searchIndex];

                            direction = point;
                            points.Add(point);
                            foundPixel = true;
                        }
                    }
                }

                // When no transparent-to-opaque pair is found, the trace walks clockwise along the
                // image frame. Corners turn: top-left goes right, top-right goes down,
                // bottom-right goes left, bottom-left goes up.
                if (foundPixel == false)
                {
                    if (direction.X == 0 && direction.Y == 0)
                    {
                        direction.X = direction.X + 1;
                        step.X = 1;
                    }
                    else if (direction.X == image.Width - 1 && direction.Y == 0)
                    {
                        direction.Y = direction.Y + 1;
                        step.Y = 1;
                    }
                    else if (direction.X == image.Width - 1 && direction.Y == image.Height - 1)
                    {
                        direction.X = direction.X - 1;
                        step.X = -1;
                    }
                    else if (direction.X == 0 && direction.Y == image.Height - 1)
                    {
                        direction.Y = direction.Y - 1;
                        step.Y = -1;
                    }
                    else if (direction.X == 0)
                    {
                        // On the left and right edges the walk keeps its vertical step; on the top
                        // and bottom edges it keeps its horizontal step.
                        direction.Y = direction.Y + step.Y;
                    }
                    else if (direction.X == image.Width - 1)
                    {
                        direction.Y = direction.Y + step.Y;
                    }
                    else if (direction.Y == 0)
                    {
                        direction.X = direction.X + step.X;
                    }
                    else if (direction.Y == image.Height - 1)
                    {
                        direction.X = direction.X + step.X;
                    }

                    // If the pixel is not on the frame, no branch moves it, so the same point is
                    // added again and the visited check ends the loop.
                    var point = new System.Drawing.Point(direction.X, direction.Y);
                    direction = point;
                    points.Add(point);
                }

            } while (direction != startPoint && visited.Add(direction));

            image.UnlockBits(imageData);



            // When the trace closes, the start point appears both first and last, because it is
            // added before the loop condition ends the loop.
            return points.ToArray();
        }
        #endregion // GetOutlinePoints

    }
}
