/*
 * Serves a stored picture re-encoded as BMP, PNG or JPEG, decoded at a smaller size when it
 * exceeds a size limit. The limits and format come first from the internal or external photo
 * settings, chosen by IsLocalConnection. The maxheight, maxwidth and format query parameters then
 * override them. The encoded bytes are collected in memory so the header can carry the exact
 * length before SendToBrowser writes them.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using ValleTec.Core;
using System.Xml.Serialization;

namespace MediaStreamerService
{
    class ImageResponse : FileResponse
    {
        public override void OnHandleResponse()
        {
            base.OnHandleResponse();

            string format = "";
            int maxHeight = 0;
            int maxWidth = 0;
            int imageFormat = 0;

            if(IsLocalConnection)
            {
                maxHeight = Properties.Settings.Default.PhotoInternalMaxHeight;
                maxWidth = Properties.Settings.Default.PhotoInternalMaxWidth;
                imageFormat = Properties.Settings.Default.PhotoInternalFormat;
            }
            else
            {
                maxHeight = Properties.Settings.Default.PhotoExternalMaxHeight;
                maxWidth = Properties.Settings.Default.PhotoExternalMaxWidth;
                imageFormat = Properties.Settings.Default.PhotoExternalFormat;
            }
            
            // Settings codes 0 to 3 map to a format name; any other code leaves it empty, and both
            // empty and "original" end up in the JPEG branch below.
            switch(imageFormat)
            {
                case 0:
                    format = "original";
                    break;
                case 1:
                    format = "jpg";
                    break;
                case 2:
                    format = "bmp";
                    break;
                case 3:
                    format = "png";
                    break;
            }



            // Int32.Parse throws on a non-numeric value, so a malformed maxheight or maxwidth
            // throws out of this method before any header is sent.
            if(this.Parameters.ContainsKey("maxheight"))
            {
                maxHeight = Int32.Parse(Parameters["maxheight"]);
            }

            if(this.Parameters.ContainsKey("maxwidth"))
            {
                maxWidth = Int32.Parse(Parameters["maxwidth"]);
            }
            // MainService.ListenForSocket creates ImageResponse only when a format parameter is
            // present and is not "original", so on that path this override always applies.
            if(this.Parameters.ContainsKey("format"))
            {
                format = Parameters["format"];
            }

            MemoryStream memStream = new MemoryStream();
            BitmapImage image = new BitmapImage(new Uri(this.FilePath));
            // Re-decoding happens when either limit is smaller than the image, e.g. a 4000x3000
            // picture with limits 1920x1080; the first BitmapImage is then replaced by one decoded
            // straight to the scaled size.
            if(maxHeight < image.PixelHeight || maxWidth < image.PixelWidth)
            {
                Size newSize = Util.ScaleSize(new Size(image.PixelWidth, image.PixelHeight), new Size(maxWidth, maxHeight));
                image = new BitmapImage();
                image.BeginInit();
                // Only positive dimensions are set, so a zero from ScaleSize leaves that axis for
                // the decoder to derive from the other while keeping the aspect ratio.
                if (newSize.Height > 0)
                    image.DecodePixelHeight = (int)newSize.Height;
                if (newSize.Width > 0)
                    image.DecodePixelWidth = (int)newSize.Width;
                image.UriSource = new Uri(this.FilePath);
                image.CreateOptions = BitmapCreateOptions.None;
                image.CacheOption = BitmapCacheOption.Default;
                image.EndInit();

            }
            
            if (format == "bmp")
            {
                //Bitmap
                BmpBitmapEncoder bEncoder = new BmpBitmapEncoder();
                bEncoder.Frames.Add(BitmapFrame.Create(image));
                bEncoder.Save(memStream);
            }
            else if (format == "png")
            {
                //Png
                PngBitmapEncoder pEncoder = new PngBitmapEncoder();
                pEncoder.Frames.Add(BitmapFrame.Create(image));
                pEncoder.Save(memStream);
            }
            else
            {
                //Jpg
                format = "jpg";
                JpegBitmapEncoder jEncoder = new JpegBitmapEncoder();
                jEncoder.Frames.Add(BitmapFrame.Create(image));
                jEncoder.QualityLevel = 65;
                jEncoder.Save(memStream);
            }
            // At this point format is bmp, png or jpg, which is what GetMimeType receives for the
            // header.
            byte[] buffer = memStream.ToArray();
            SendHeader(DateTime.Now, GetMimeType(format), buffer.Length, "200 OK");
            SendToBrowser(buffer);           
        }
    }
}
