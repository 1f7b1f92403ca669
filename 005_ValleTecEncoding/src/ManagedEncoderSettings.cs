using System;
using ValleTec.Core;
using ValleTec.Encoder;

namespace ValleTec.Encoding
{
    /// <summary>
    /// Encoder settings that can be filled in from an OutputDevice profile.
    /// </summary>
    public class ManagedEncoderSettings : EncoderSettings
    {
        public OutputDevicePostProcessing PostProcessing { get; set; }

        /// <summary>
        /// Copies the device's container, codecs, rates and options; the output is always
        /// stereo, and a GOP size of zero or less falls back to 12.
        /// </summary>
        public void LoadOutputDevice(OutputDevice device)
        {
            OutputFormat = device.Format.GetStringValue();
            VideoCodecName = device.VideoCodec.GetStringValue();
            AudioCodecName = device.AudioCodec.GetStringValue();
            PostProcessing = device.PostProcessing;

            if (!String.IsNullOrWhiteSpace(device.VideoFourCC))
                VideoFourceCC = device.VideoFourCC;

            if (device.GopSize > 0)
                VideoGopSize = device.GopSize;
            else
                VideoGopSize = 12;

            VideoFrameRateNumerator = device.FramerateNumerator;
            VideoFrameRateDenominator = device.FramerateDenominator;

            VideoBitRate = device.VideoBitrate;
            AudioBitRate = device.AudioBitrate;
            AudioSampleRate = device.AudioSamplingRate;
            AudioChannels = 2;

            VideoParamaters = device.VideoParamaters;
            AudioParamaters = device.AudioParamaters;
        }

        /// <summary>
        /// targetSize is in bytes and totalSeconds must be above zero; the results are in bits per
        /// second. Audio gets 5% of the size, kept between minAudioBitrate and maxAudioBitrate;
        /// video gets 90% of what remains, capped at maxVideoBitrate.
        /// </summary>
        public void CalculateBitrateFromSize(double targetSize, double totalSeconds, int maxAudioBitrate, int maxVideoBitrate, int minAudioBitrate)
        {
            AudioBitRate = (int)(targetSize * 0.05 / totalSeconds * 8);

            if (AudioBitRate > maxAudioBitrate)
                AudioBitRate = maxAudioBitrate;
            if (AudioBitRate < minAudioBitrate)
                AudioBitRate = minAudioBitrate;

            var size = targetSize - (totalSeconds * AudioBitRate / 8);
            var videoBitrate = (size * 0.9) / totalSeconds * 8;

            if (videoBitrate > maxVideoBitrate)
                VideoBitRate = maxVideoBitrate;
            else
                VideoBitRate = (int)videoBitrate;
        }
    }
}
