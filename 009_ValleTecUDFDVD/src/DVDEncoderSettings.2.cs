/*
 * Builds DVD encoder settings: loads a DVD device profile, picks NTSC or PAL frame rate and size,
 * sets six audio channels, then derives bitrates to fit a target size over a duration.
 */
#region

using System;
using ValleTec.Encoding;
using ValleTec.Encoder;

#endregion /namespaces/

namespace ValleTec.UDF.DVD
{
    public class DVDEncoderSettings : FileEncoderSettings
    {
        #region constructors

        public DVDEncoderSettings(long targetSize, TimeSpan duration, bool isntsc)
        {
            // The loaded device also supplies the bitrate limits passed to
            // CalculateBitrateFromSize below.
            var device = OutputDevice.DeserializeFromResource("DVDMovieOnly");
            LoadOutputDevice(device);
            
            if (isntsc)
            {
                // 30000/1001 gives about 29.97 frames per second.
                VideoFrameRateNumerator = 30000;
                VideoFrameRateDenominator = 1001;                

                VideoSize = new Resolution(720, 480);
            }
            else
            {
                // 25/1 gives exactly 25 frames per second.
                VideoFrameRateNumerator = 25;                    
                VideoFrameRateDenominator = 1;
                VideoSize = new Resolution(720, 576);
            }                

            AudioChannels = 6;

            // Duration is passed in seconds, and the device limits are cast to int.
            CalculateBitrateFromSize(
                targetSize,
                duration.TotalSeconds,
                (int)device.MaximumAudioBitrate,
                (int)device.MaximumVideoBitrate,
                (int)device.MinimumAudioBitrate);               
        }

       
        #endregion /constructors/        
    }
}
