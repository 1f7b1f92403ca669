/*
 * Transcodes the requested media and writes it directly to the client socket. Bitrates and target
 * height come from the internal or external settings, chosen by whether the connection is local.
 * The format parameter selects the output device profile and the MIME type. The header is sent
 * without a length before ProcessEncode starts writing.
 */
using System;
using System.Net.Sockets;

using ValleTec.Encoder;
using ValleTec.Encoding;


namespace MediaStreamerService
{
    class VideoResponse : EncoderResponse 
    {
        public bool IsInterNetwork { get; set; }

        public override void OnHandleResponse()
        {
            base.OnHandleResponse();

            var strFormat = "";

            int iVideoBitrate = 1024000;
            int iAudioBitrate = 192000;
            // The audio sample rate is fixed at 44100 and does not read the Music sample rate
            // settings.
            int iAudioSampleRate = 44100;
            int iVideoResolution = 480;
            int iVideoResolutionSetting = 0;

            if (IsLocalConnection)
            {
                iVideoBitrate = MediaStreamerService.Properties.Settings.Default.VideoInternalVideoBitrate;
                iAudioBitrate = MediaStreamerService.Properties.Settings.Default.VideoInternalAudioBitrate;
                iVideoResolutionSetting = MediaStreamerService.Properties.Settings.Default.VideoInternalResolution;
            }
            else
            {
                iVideoBitrate = MediaStreamerService.Properties.Settings.Default.VideoExternalVideoBitrate;
                iAudioBitrate = MediaStreamerService.Properties.Settings.Default.VideoExternalAudioBitrate;
                iVideoResolutionSetting = MediaStreamerService.Properties.Settings.Default.VideoExternalResolution;
            }

            // Settings 0 to 4 map to heights of 240, 360, 480, 720 and 1080. Any other value keeps
            // the 480 assigned above.
            switch (iVideoResolutionSetting)
            {
                case 0:
                    iVideoResolution = 240;
                    break;
                case 1:
                    iVideoResolution = 360;
                    break;
                case 2:
                    iVideoResolution = 480;
                    break;
                case 3:
                    iVideoResolution = 720;
                    break;
                case 4:
                    iVideoResolution = 1080;
                    break;
            }

            strFormat = Parameters["format"];


            ManagedDecoderSettings settings = GetDecoderSettings();

            
            SocketEncoderSettings encSettings = new SocketEncoderSettings();

            // The encoder writes to the same socket that the header is sent on.
            encSettings.ConnectedSocket = ConnectedSocket;

            OutputDevice outputDevice = null;
            // A value other than wmv or android loads no device profile and sends no header, and
            // the encode below still runs.
            switch (strFormat)
            {
                case "wmv":
                    outputDevice = OutputDevice.DeserializeFromResource("WindowsMedia");
                    encSettings.LoadOutputDevice(outputDevice);
                    // The length is null because the encoded size is not known until encoding
                    // finishes.
                    SendHeader(DateTime.Now, GetMimeType("wmv"), null, "200 OK");
                    break;
                case "android":
                    outputDevice = OutputDevice.DeserializeFromResource("Android");
                    encSettings.LoadOutputDevice(outputDevice);
                    // The Android profile is loaded first and then its container is switched to
                    // M2TS, which matches the ts MIME type sent next.
                    encSettings.OutputFormat = ValleTec.Core.StringEnum.GetStringValue(Formats.M2TS);
                    SendHeader(DateTime.Now, GetMimeType("ts"), null, "200 OK");
                    break;
            }

            encSettings.AudioBitRate = iAudioBitrate;
            encSettings.AudioSampleRate = iAudioSampleRate;
            encSettings.AudioChannels = 2;
            encSettings.VideoBitRate = iVideoBitrate;

            //resize video to iVideoResolution keeping aspect ratio.
            double ratio = ((double)iVideoResolution / (double)settings.DisplayVideoSize.Height);
            // For example, a 1920x1080 source scaled to 480 gives a ratio of 0.444 and a width of
            // 853.33. The cast truncates this to 853, and the next line makes it even as 852.
            int width = (int)(settings.DisplayVideoSize.Width * ratio);
            if (width % 2 == 1) { width--; }

            encSettings.VideoSize.Height = iVideoResolution;
            encSettings.VideoSize.Width = width;

            ProcessEncode(settings, encSettings);
        }
    }
}
