/*
 * Builds encoder settings from an output device profile and writes them to the log.
 * FromOutputDevice creates an instance through the constructor, which gives it a new GUID string
 * and the protocol name "stream". It then copies format, codec, frame rate, audio and parameter
 * values from the device, filling defaults where the device leaves values unset.
 * CalculateBitrateFromSize forwards fixed ceilings to the five-argument overload. LogInfo writes
 * the settings between a header and a footer, turning codec and container identifiers into
 * readable labels through the three lookup helpers.
 */
using ValleTec.Core;
using System;
using System.Collections.Generic;
using System.Text;

namespace ValleTec.Encoding
{
    /// <summary>
    /// This encoder class adds some wrapper to the default one that the codebase uses.  These methods help with the configuration
    /// of the OutputDevice
    /// </summary>
    public class EncoderSettingsEx : FileEncoderSettings
    {
        public System.IO.Stream OutputStream { get; set; }

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the EncoderSettingsEx class.
        /// </summary>
        public EncoderSettingsEx()
        {
            // Each instance gets its own GUID string, which LogInfo later reports as the output
            // source.
            this.GuidID = Guid.NewGuid().ToString();

            this.ProtocolName = "stream";
        }

        #endregion

        /// <summary>
        /// Creates an instance of this object with the output source preconfigured
        /// </summary>
        /// <param name="device">The device profile whose settings are copied.</param>
        /// <returns>The configured settings.</returns>
        public static EncoderSettingsEx FromOutputDevice(OutputDevice device)
        {
            var item = new EncoderSettingsEx();

            item.OutputFormat = device.Format.GetStringValue();

            item.VideoCodecName = device.VideoCodec.GetStringValue();
            item.AudioCodecName = device.AudioCodec.GetStringValue();

            item.PostProcessing = device.PostProcessing;

            // A blank or whitespace-only FourCC is not assigned, so the property keeps whatever
            // value it already had.
            if (!String.IsNullOrWhiteSpace(device.VideoFourCC))
                item.VideoFourceCC = device.VideoFourCC;

            // A GOP size of zero or below counts as unset and falls back to 12; for example a
            // device GopSize of 0 gives VideoGopSize 12, while 30 is kept as 30.
            if (device.GopSize > 0)
                item.VideoGopSize = device.GopSize;
            else
                item.VideoGopSize = 12;

            item.VideoFrameRateNumerator = device.FramerateNumerator;
            item.VideoFrameRateDenominator = device.FramerateDenominator;

            item.AudioSampleRate = device.AudioSamplingRate;
            // The channel count is fixed at two no matter what the device profile holds.
            item.AudioChannels = 2;

            item.VideoParamaters = device.VideoParamaters;
            // The explicit cast needs the device's audio parameters to be a Dictionary<string,
            // string> at run time; any other runtime type throws InvalidCastException, and null
            // passes through as null.
            item.AudioParamaters = (Dictionary<string, string>)device.AudioParamaters;

            return item;
        }

        /// <summary>
        /// The default ceilings work out to 512 * 1000 = 512,000 for audio and 20 * 1024 * 1024 =
        /// 20,971,520 for video, and both are passed on together with int.MinValue as the lower
        /// bound.
        /// </summary>
        public void CalculateBitrateFromSize(double targetSize, double totalSeconds, int maxAudioBitrate = 512 * 1000, int maxVideoBitrate = 20*1024*1024)
        {
            // No lower limit on the audio rate.
            CalculateBitrateFromSize(targetSize, totalSeconds, maxAudioBitrate, maxVideoBitrate, int.MinValue);
        }

        /// <summary>
        /// Writes this entire object to the session log
        /// </summary>
        public void LogInfo()
        {
            // Lines go to the shared Logger in a fixed order: the source, then the video block,
            // then the audio block, with each part followed by a blank line.
            Logger.WriteHeader("Encoder Settings");

            Logger.WriteLine("Output Source: {0}", this.GuidID);
            Logger.WriteLine("");
            Logger.WriteLine("Container Format: {0}", GetFriendlyFormat(this.OutputFormat));
            Logger.WriteLine("Video Format: {0}", GetFriendlyVideoCodec(this.VideoCodecName));
            Logger.WriteLine("Video Bitrate: {0}", this.VideoBitRate);
            Logger.WriteLine("Video Framerate: {0}/{1}", this.VideoFrameRateDenominator, this.VideoFrameRateNumerator);
            Logger.WriteLine("Video Size: {0}x{1}", this.VideoSize.Width, this.VideoSize.Height);
            Logger.WriteLine("Video Header Tag: {0}", this.VideoFourceCC);

            Logger.WriteLine("");
            Logger.WriteLine("Audio Format: {0}", GetFriendlyAudioCodec(this.AudioCodecName));
            Logger.WriteLine("Audio Bitrate: {0}", this.AudioBitRate);
            Logger.WriteLine("Audio Samplerate: {0}", this.AudioSampleRate);
            Logger.WriteLine("Audio Channels: {0}", this.AudioChannels);
            Logger.WriteLine("");

            Logger.WriteFooter("Encoder Settings");
        }

        #region Helper Methods

        /// <summary>
        /// Maps encoder video codec identifiers to display labels; an unrecognised identifier is
        /// returned unchanged, and a null falls to the default case and comes back as null.
        /// </summary>
        public string GetFriendlyVideoCodec(string codec)
        {
            switch (codec)
            {
                case "flv": return "Flash Video";
                case "libx264": return "h.264";
                case "mpeg1video": return "MPEG1";
                case "mpeg2video": return "MPEG2";
                case "mpeg4": return "MPEG4";
                case "wmv2": return "Windows Media Video";
                case "libxvid": return "XVID";
                default: return codec;
            }
        }

        /// <summary>
        /// Follows the same pass-through rule as the video lookup, so an unknown audio identifier
        /// comes back exactly as given.
        /// </summary>
        public string GetFriendlyAudioCodec(string codec)
        {
            switch (codec)
            {
                case "libfaac": return "AAC";
                case "mp1": return "MPEG1";
                case "mp2": return "MPEG2";
                case "libmp3lame": return "MP3";
                case "ac3_fixed": return "AC3";
                case "wmav2": return "Windows Media Audio";
                default: return codec;
            }
        }

        /// <summary>
        /// Container identifiers map the same way; "flv" also appears in the video lookup, so it
        /// reads as Flash Video whether it is logged as a container or as a codec.
        /// </summary>
        public string GetFriendlyFormat(string codec)
        {
            switch (codec)
            {
                case "asf": return "Windows Media";
                case "flv": return "Flash Video";
                case "ntsc": return "NTSC DVD Video";
                case "vob": return "VOB";
                case "dvd": return "DVD Video";
                case "ipod": return "Apple MP4";
                case "psp": return "PSP";
                case "mp4": return "MP4";
                case "matroska": return "Matroska";
                case "mov": return "Quicktime";
                case "mpeg": return "MPEG";
                case "mpegts": return "M2TS";
                case "webm": return "WebM";
                case "mp3": return "MP3";
                default: return codec;
            }
        }
        #endregion
    }
}
