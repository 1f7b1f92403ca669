/*
 * Holds the output device, bitrates and the two candidate resolutions for a conversion job.
 * LoadEncoderSettings copies them into an encoder settings object, choosing the widescreen or
 * fullscreen resolution from the caller's flag.
 */
using System.Text;
using ValleTec.Core;
using ValleTec.Encoder;

namespace ValleTec.Encoding
{
    public class ConvertJob : ProgressItemJob
    {
        public OutputDevice Device { get; set; }
        public int VideoBitrate { get; set; }
        public int AudioBitrate { get; set; }

        public Resolution FullscreenResolution { get; set; }
        public Resolution WidescreenResolution { get; set; }

        protected void LoadEncoderSettings(ManagedEncoderSettings settings, bool isWidescreen)
        {
            // The device is loaded first, so the bitrates and size assigned below are the last
            // values written to the settings.
            settings.LoadOutputDevice(Device);
            settings.VideoBitRate = VideoBitrate;
            if (isWidescreen)
            {
                settings.VideoSize = WidescreenResolution;
            }
            else
            {
                settings.VideoSize = FullscreenResolution;
            }
            settings.AudioBitRate = AudioBitrate;
        }
    }
}
