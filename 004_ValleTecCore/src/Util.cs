using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace ValleTec.Core
{
    /// <summary>
    /// General helpers shared by the parts: message pumping, sizes, images and the local address.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Runs the work queued on the current thread's dispatcher, down to background priority, then
        /// returns.
        /// </summary>
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrame), frame);
            Dispatcher.PushFrame(frame);
        }

        private static object ExitFrame(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            return null;
        }

        /// <summary>
        /// Scales a size to fit inside maxSize keeping its aspect ratio. A size that fits already
        /// is returned unchanged; 4000x2000 in 2000x1100 gives 2000x1000.
        /// </summary>
        public static System.Windows.Size ScaleSize(System.Windows.Size size, System.Windows.Size maxSize)
        {
            if (size.Width <= 0 || size.Height <= 0)
                return size;
            if (size.Width <= maxSize.Width && size.Height <= maxSize.Height)
                return size;
            double scale = Math.Min(maxSize.Width / size.Width, maxSize.Height / size.Height);
            return new System.Windows.Size(Math.Floor(size.Width * scale), Math.Floor(size.Height * scale));
        }

        /// <summary>
        /// Resizes the image in inputPath and saves it as PNG to outputPath. With keepAspectRatio the
        /// picture is scaled to fit inside size; otherwise it is stretched to it.
        /// </summary>
        public static void ResizeImage(string inputPath, System.Drawing.Size size, string outputPath, bool keepAspectRatio, InterpolationMode interpolationMode)
        {
            using (Image source = Image.FromFile(inputPath))
            {
                System.Drawing.Size target = size;
                if (keepAspectRatio)
                {
                    System.Windows.Size scaled = ScaleSize(new System.Windows.Size(source.Width, source.Height), new System.Windows.Size(size.Width, size.Height));
                    target = new System.Drawing.Size((int)scaled.Width, (int)scaled.Height);
                }
                using (Bitmap result = new Bitmap(target.Width, target.Height))
                {
                    using (Graphics g = Graphics.FromImage(result))
                    {
                        g.InterpolationMode = interpolationMode;
                        g.DrawImage(source, 0, 0, target.Width, target.Height);
                    }
                    result.Save(outputPath, System.Drawing.Imaging.ImageFormat.Png);
                }
            }
        }

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Converts a GDI+ bitmap to a WPF bitmap source.
        /// </summary>
        public static BitmapSource LoadBitmap(Bitmap source)
        {
            IntPtr hBitmap = source.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        /// <summary>
        /// Returns the first IPv4 address of this machine as text, or 127.0.0.1 when it has none.
        /// </summary>
        public static string GetLocalIPAddress()
        {
            try
            {
                foreach (IPAddress address in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(address))
                        return address.ToString();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Unable to read the local IP address");
                Logger.WriteLine(ex);
            }
            return IPAddress.Loopback.ToString();
        }

        /// <summary>
        /// Whether the text holds a character outside 7-bit ASCII.
        /// </summary>
        public static bool ContainsUnicodeCharacters(string text)
        {
            if (text == null)
                return false;
            foreach (char c in text)
            {
                if (c > 127)
                    return true;
            }
            return false;
        }
    }
}
