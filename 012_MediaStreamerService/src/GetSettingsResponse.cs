/*
 * Answers a settings request with an XML list of the video, music, photo and cache settings. It
 * replies only when the remote end of the connected socket has the same address that
 * Util.GetLocalIPAddress reports, and otherwise returns without writing anything. OnHandleResponse
 * runs the base handling first, then builds the document one element at a time through
 * GetXmlOption. It finally sends a header followed by the body over the socket.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using ValleTec.Core;

namespace MediaStreamerService
{
    /// <summary>
    /// Derives from ServiceResponse, which supplies the ConnectedSocket, SendHeader and
    /// SendToBrowser members used below.
    /// </summary>
    class GetSettingsResponse : ServiceResponse
    {
        public override void OnHandleResponse()
        {
            base.OnHandleResponse();

            //We only want to allow this response on the local network.
            IPEndPoint remoteEndPoint = this.ConnectedSocket.RemoteEndPoint as IPEndPoint;
            IPAddress localAddress;
            // The reply is sent only if the endpoint is an IP endpoint, the local address string
            // parses, and both addresses are equal; an unparsable local address or a non-IP
            // endpoint skips the reply without any error.
            if(remoteEndPoint != null && IPAddress.TryParse(Util.GetLocalIPAddress(), out localAddress) && remoteEndPoint.Address.Equals(localAddress))
            {
                // Element names match the keys MainService.SetSettings reads, and CacheMaxSize is
                // published as CacheSize, the same key SetSettings expects.
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("<MediaStreamerServiceSettings>");

                //Video Options
                builder.AppendLine(GetXmlOption("VideoInternalVideoBitrate", Properties.Settings.Default.VideoInternalVideoBitrate.ToString()));
                builder.AppendLine(GetXmlOption("VideoInternalAudioBitrate", Properties.Settings.Default.VideoInternalAudioBitrate.ToString()));
                builder.AppendLine(GetXmlOption("VideoInternalResolution", Properties.Settings.Default.VideoInternalResolution.ToString()));

                builder.AppendLine(GetXmlOption("VideoExternalVideoBitrate", Properties.Settings.Default.VideoExternalVideoBitrate.ToString()));
                builder.AppendLine(GetXmlOption("VideoExternalAudioBitrate", Properties.Settings.Default.VideoExternalAudioBitrate.ToString()));
                builder.AppendLine(GetXmlOption("VideoExternalResolution", Properties.Settings.Default.VideoExternalResolution.ToString()));

                //Music Options
                builder.AppendLine(GetXmlOption("MusicInternalBitrate", Properties.Settings.Default.MusicInternalBitrate.ToString()));
                builder.AppendLine(GetXmlOption("MusicInternalSampleRate", Properties.Settings.Default.MusicInternalSampleRate.ToString()));
                builder.AppendLine(GetXmlOption("MusicExternalBitrate", Properties.Settings.Default.MusicExternalBitrate.ToString()));
                builder.AppendLine(GetXmlOption("MusicExternalSampleRate", Properties.Settings.Default.MusicExternalSampleRate.ToString()));

                //Photo/Image Options
 
                builder.AppendLine(GetXmlOption("PhotoInternalFormat", Properties.Settings.Default.PhotoInternalFormat.ToString()));         
                builder.AppendLine(GetXmlOption("PhotoInternalMaxWidth", Properties.Settings.Default.PhotoInternalMaxWidth.ToString()));
                builder.AppendLine(GetXmlOption("PhotoInternalMaxHeight", Properties.Settings.Default.PhotoInternalMaxHeight.ToString()));

                builder.AppendLine(GetXmlOption("PhotoExternalFormat", Properties.Settings.Default.PhotoExternalFormat.ToString()));
                builder.AppendLine(GetXmlOption("PhotoExternalMaxWidth", Properties.Settings.Default.PhotoExternalMaxWidth.ToString()));
                builder.AppendLine(GetXmlOption("PhotoExternalMaxHeight", Properties.Settings.Default.PhotoExternalMaxHeight.ToString()));

                builder.AppendLine(GetXmlOption("CacheFolder", Properties.Settings.Default.CacheFolder)); 
                builder.AppendLine(GetXmlOption("CacheSize", Properties.Settings.Default.CacheMaxSize.ToString()));

                builder.AppendLine("</MediaStreamerServiceSettings>");

                // The length is the character count of the built text, taken after the closing tag
                // is appended so it covers the whole body.
                long length = builder.Length;
                SendHeader(DateTime.Now, "text/html", length, "200 OK");
                SendToBrowser(builder.ToString());
            }
        }

        /// <summary>
        /// Wraps value in an element named after name, e.g. ("CacheSize", "500") yields
        /// &lt;CacheSize&gt;500&lt;/CacheSize&gt;, with the value inserted as given.
        /// </summary>
        private string GetXmlOption(string name, string value)
        {
            return string.Format("<{0}>{1}</{0}>", name, value);
        }
    }
}
