/*
 * Builds DVD encoder settings from the DVDMovieOnly output device. It sets frame rate and frame
 * size by video standard and six audio channels, then derives bitrates from the target size and
 * duration.
 */
using System;
using ValleTec.Core;
using ValleTec.Encoder;
using ValleTec.Encoding;

namespace ValleTec.UDF.DVD
{
    public class DVDEncoderSettings: FileEncoderSettings
    {
        public DVDEncoderSettings(long targetSize, TimeSpan duration, bool isntsc)
        {
            OutputDevice device = OutputDevice.DeserializeFromResource("DVDMovieOnly");

            LoadOutputDevice(device);

            if (isntsc)
            {
                // 30000/1001 gives the NTSC rate of about 29.97 frames per second.
                VideoFrameRateNumerator = 30000;
                VideoFrameRateDenominator = 1001;
                VideoSize = new Resolution(720, 480);
            }
            else
            {
                VideoFrameRateNumerator = 25;
                VideoFrameRateDenominator = 1;
                VideoSize = new Resolution(720, 576);
            }

            if (TestFile.CheckTestFile("MaxDelay"))
            {
                MaxDelay = TitleInfo.DefaultMaxDelay;
            }

            AudioChannels = 6;

            // This runs last, so it gets the loaded device's audio and video bitrate limits, cast
            // to int.
            CalculateBitrateFromSize(targetSize, duration.TotalSeconds, (int)device.MaximumAudioBitrate, 
                (int)device.MaximumVideoBitrate, (int)device.MinimumAudioBitrate);

        }
    }
}
