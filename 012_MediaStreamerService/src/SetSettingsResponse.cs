/*
 * Changes the service's stored streaming settings from request parameters and saves them. After
 * the base handler runs, the request is acted on only when the remote endpoint text starts with
 * the local IP address followed by a colon. Other callers get no settings change and nothing sent
 * from this method. Each recognised parameter overwrites one user-scoped setting, and unrecognised
 * keys are ignored. The whole set is saved once at the end, and then an empty 200 reply is sent.
 */
using System;
using System.Net.Sockets;
using System.Web;
using MediaStreamerService.MediaStreamerDB;
namespace MediaStreamerService
{
    class SetSettingsResponse: FileResponse
    {
        public override void OnHandleResponse()
        {
            base.OnHandleResponse();

            //DO NOT ALLOW EXTERNAL NETWORK DEVICES TO CHANGE SETTINGS!    VERY SECURITY SENSITIVE
            if (ConnectedSocket.RemoteEndPoint.ToString().StartsWith(ValleTec.Core.Util.GetLocalIPAddress() + ":"))
            {
                //we get all the parameters from Parameters array, then do the update.
                if (Parameters.ContainsKey("VideoInternalVideoBitrate"))
                {
                    // int.Parse throws on a non-numeric value. Any settings assigned before that
                    // point stay changed in memory for the life of the process, but Save below is
                    // never reached, so they are not persisted.
                    MediaStreamerService.Properties.Settings.Default.VideoInternalVideoBitrate = int.Parse(Parameters["VideoInternalVideoBitrate"]);
                }

                if (Parameters.ContainsKey("VideoInternalAudioBitrate"))
                {
                    MediaStreamerService.Properties.Settings.Default.VideoInternalAudioBitrate = int.Parse(Parameters["VideoInternalAudioBitrate"]);
                }

                if (Parameters.ContainsKey("VideoExternalVideoBitrate"))
                {
                    MediaStreamerService.Properties.Settings.Default.VideoExternalVideoBitrate = int.Parse(Parameters["VideoExternalVideoBitrate"]);
                }

                if (Parameters.ContainsKey("VideoExternalAudioBitrate"))
                {
                    MediaStreamerService.Properties.Settings.Default.VideoExternalAudioBitrate = int.Parse(Parameters["VideoExternalAudioBitrate"]);
                }

                if (Parameters.ContainsKey("MusicInternalBitrate"))
                {
                    MediaStreamerService.Properties.Settings.Default.MusicInternalBitrate = int.Parse(Parameters["MusicInternalBitrate"]);
                }

                // Each Internal and External value is a separate setting, so a request may change
                // one side of a pair without touching the other.
                if (Parameters.ContainsKey("MusicInternalSampleRate"))
                {
                    MediaStreamerService.Properties.Settings.Default.MusicInternalSampleRate = int.Parse(Parameters["MusicInternalSampleRate"]);
                }

                if (Parameters.ContainsKey("MusicExternalBitrate"))
                {
                    MediaStreamerService.Properties.Settings.Default.MusicExternalBitrate = int.Parse(Parameters["MusicExternalBitrate"]);
                }

                if (Parameters.ContainsKey("MusicExternalSampleRate"))
                {
                    MediaStreamerService.Properties.Settings.Default.MusicExternalSampleRate = int.Parse(Parameters["MusicExternalSampleRate"]);
                }

                if (Parameters.ContainsKey("PhotoInternalFormat"))
                {
                    MediaStreamerService.Properties.Settings.Default.PhotoInternalFormat = int.Parse(Parameters["PhotoInternalFormat"]);
                }

                if (Parameters.ContainsKey("PhotoInternalMaxWidth"))
                {
                    MediaStreamerService.Properties.Settings.Default.PhotoInternalMaxWidth = int.Parse(Parameters["PhotoInternalMaxWidth"]);
                }

                if (Parameters.ContainsKey("PhotoInternalMaxHeight"))
                {
                    MediaStreamerService.Properties.Settings.Default.PhotoInternalMaxHeight = int.Parse(Parameters["PhotoInternalMaxHeight"]);
                }

                if (Parameters.ContainsKey("PhotoExternalFormat"))
                {
                    MediaStreamerService.Properties.Settings.Default.PhotoExternalFormat = int.Parse(Parameters["PhotoExternalFormat"]);
                }

                if (Parameters.ContainsKey("PhotoExternalMaxWidth"))
                {
                    MediaStreamerService.Properties.Settings.Default.PhotoExternalMaxWidth = int.Parse(Parameters["PhotoExternalMaxWidth"]);
                }

                if (Parameters.ContainsKey("PhotoExternalMaxHeight"))
                {
                    MediaStreamerService.Properties.Settings.Default.PhotoExternalMaxHeight = int.Parse(Parameters["PhotoExternalMaxHeight"]);
                }

                if (Parameters.ContainsKey("CacheFolder"))
                {
                    // Stored exactly as sent, with no check that the folder exists, and an empty
                    // value is accepted.
                    MediaStreamerService.Properties.Settings.Default.CacheFolder = Parameters["CacheFolder"];
                }

                if (Parameters.ContainsKey("CacheSize"))
                {
                    // The request key is CacheSize while the setting is CacheMaxSize. long.Parse
                    // is needed because the setting's default of 10737418240 is larger than
                    // int.MaxValue, 2147483647.
                    MediaStreamerService.Properties.Settings.Default.CacheMaxSize = long.Parse(Parameters["CacheSize"]);
                }

                if (Parameters.ContainsKey("HostID"))
                {
                    // new Guid throws on text that is not in GUID form. The effect on earlier
                    // unsaved changes is the same as for a bad number.
                    MediaStreamerService.Properties.Settings.Default.HostID = new Guid(Parameters["HostID"]);
                }

                if (Parameters.ContainsKey("VideoInternalResolution"))
                {
                    // The resolution is an index, not a pixel height: VideoResponse maps 0 to 4
                    // onto heights from 240 to 1080.
                    MediaStreamerService.Properties.Settings.Default.VideoInternalResolution = int.Parse(Parameters["VideoInternalResolution"]);
                }

                if (Parameters.ContainsKey("VideoExternalResolution"))
                {
                    MediaStreamerService.Properties.Settings.Default.VideoExternalResolution = int.Parse(Parameters["VideoExternalResolution"]);
                }
  
        
                //save settings
                MediaStreamerService.Properties.Settings.Default.Save();

                //now we respond with empty HTML, we don't really need to send anything back.
                String OutString = "";
                // The length is zero, so the header announces an empty body.
                int iTotBytes = OutString.Length;

                SendHeader(DateTime.Now, "text/html", iTotBytes, "200 OK");

                //send html back to browser.
                SendToBrowser(OutString);
            }
        }
    }
}
