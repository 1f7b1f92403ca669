/*
 * Checks the encoding rules without running an encode. Every EncoderCMDOutput value must have a
 * profile, and named resources must load. A device profile must fill FileEncoderSettings and
 * EncoderSettingsEx alike. CalculateBitrateFromSize must split a byte budget into audio and video
 * rates. The settings XML must round-trip special characters and empty values.
 */
using System;
using System.Windows;
using ValleTec.Encoding;
using Xunit;

namespace ValleTec.Tests.EncoderCMD
{
    /// <summary>
    /// The rules EncoderCMD rests on: device profiles, bit rates from a target size, and the
    /// settings XML it is started with.
    /// </summary>
    public class EncodingSettingsTests
    {
        [Fact]
        public void EveryOutputHasAProfile()
        {
            // Going through Enum.GetValues makes the check cover any value added to the enum.
            foreach (EncoderCMDOutput output in Enum.GetValues(typeof(EncoderCMDOutput)))
            {
                OutputDevice device = EncoderCMDSettings.GetOutputDevice(output);
                Assert.False(string.IsNullOrEmpty(device.FileExtension), output.ToString());
                Assert.NotEqual(AudioCodecs.NONE, device.AudioCodec);
            }
            // The streamer's names, matched without regard to case.
            Assert.Equal(Formats.WindowsMedia, OutputDevice.DeserializeFromResource("WindowsMedia").Format);
            Assert.Equal(VideoCodecs.H264, OutputDevice.DeserializeFromResource("Android").VideoCodec);
            Assert.Equal(Formats.M2TS, OutputDevice.DeserializeFromResource("Appleh264").Format);
            // An unknown name throws ArgumentException instead of returning a profile.
            Assert.Throws<ArgumentException>(() => OutputDevice.DeserializeFromResource("NoSuchDevice"));
        }

        [Fact]
        public void ProfilesLoadIntoEncoderSettings()
        {
            var device = new OutputDevice();
            device.Format = Formats.AVI;
            device.VideoCodec = VideoCodecs.XVID;
            device.AudioCodec = AudioCodecs.MP3;
            device.VideoFourCC = "DX50";
            // 30000/1001 is the NTSC rate of about 29.97 frames per second, kept as a fraction so
            // it stays exact.
            device.FramerateNumerator = 30000;
            device.FramerateDenominator = 1001;

            var managed = new FileEncoderSettings();
            managed.LoadOutputDevice(device);
            EncoderSettingsEx ex = EncoderSettingsEx.FromOutputDevice(device);
            // Both objects are viewed through the shared base type
            // ValleTec.Encoder.EncoderSettings, so the same assertions apply to each.
            foreach (ValleTec.Encoder.EncoderSettings settings in new ValleTec.Encoder.EncoderSettings[] { managed, ex })
            {
                Assert.Equal("avi", settings.OutputFormat);
                Assert.Equal("libxvid", settings.VideoCodecName);
                Assert.Equal("libmp3lame", settings.AudioCodecName);
                Assert.Equal("DX50", settings.VideoFourceCC);
                Assert.Equal(30000, settings.VideoFrameRateNumerator);
                Assert.Equal(1001, settings.VideoFrameRateDenominator);
                // No GOP size in the profile falls back to 12.
                Assert.Equal(12, settings.VideoGopSize);
                // The profile sets no channel count, so 2 is the default that both loaders apply.
                Assert.Equal(2, settings.AudioChannels);
            }
        }

        [Fact]
        public void BitratesFollowTheTargetSize()
        {
            // 10,000,000 bytes over 100 s: audio 5% = 40,000 bit/s, video 90% of the rest.
            var ex = new EncoderSettingsEx();
            // The budget is 10,000,000 bytes × 8 = 80,000,000 bits over 100 s, which is 800,000
            // bit/s. 5% gives 40,000 for audio. 90% of the remaining 760,000 gives 684,000 for
            // video.
            ex.CalculateBitrateFromSize(10000000, 100);
            Assert.Equal(40000, ex.AudioBitRate);
            Assert.Equal(684000, ex.VideoBitRate);

            // Caps: a lower audio cap leaves more room for video, which has its own cap.
            ex.CalculateBitrateFromSize(10000000, 100, 32000, 600000);
            Assert.Equal(32000, ex.AudioBitRate);
            Assert.Equal(600000, ex.VideoBitRate);

            // The profile limits: audio is raised to its minimum before video gets the rest.
            var settings = new FileEncoderSettings();
            // The 5% share, 40,000, is below the 192,000 minimum, so audio becomes 192,000. That
            // is 100 × 192,000 / 8 = 2,400,000 bytes. The remaining 7,600,000 bytes × 0.9 / 100 ×
            // 8 gives 547,200 bit/s, which is under the 9,800,000 cap.
            settings.CalculateBitrateFromSize(10000000, 100, 448000, 9800000, 192000);
            Assert.Equal(192000, settings.AudioBitRate);
            Assert.Equal((int)((10000000 - 100 * 192000 / 8) * 0.9 / 100 * 8), settings.VideoBitRate);
        }

        [Fact]
        public void SettingsXmlRoundTrips()
        {
            var settings = new EncoderCMDSettings();
            // The path mixes a space, double quotes and a non-ASCII letter, all of which must
            // survive the XML.
            settings.InputPath = "/tmp/in \"quoted\" é.mp4";
            settings.OutputPath = "C:\\out\\file.mp4";
            settings.OutputType = EncoderCMDOutput.divx;
            settings.VideoFrameRateNumerator = 30000;
            settings.VideoFrameRateDenominator = 1001;
            settings.VideoSize = new Size(854, 480);
            settings.ThreadCount = 4;
            // '<', '>' and '&' must be escaped in the XML and restored on reading.
            settings.MetaData.Add("comment", "DivX <480p> & more");
            // An empty value must come back as "", not be dropped; the count check below guards
            // this.
            settings.MetaData.Add("title", "");

            string xml = EncoderCMDSettings.SerializeToXML(settings);
            // The XML must be a single line, as the EncoderCMD tests pass it as Main's one
            // argument.
            Assert.DoesNotContain("\n", xml);
            EncoderCMDSettings back = EncoderCMDSettings.DeserializeFromXML(xml);

            Assert.Equal(settings.InputPath, back.InputPath);
            Assert.Equal(settings.OutputPath, back.OutputPath);
            Assert.Equal(EncoderCMDOutput.divx, back.OutputType);
            Assert.Equal(30000, back.VideoFrameRateNumerator);
            Assert.Equal(1001, back.VideoFrameRateDenominator);
            Assert.Equal(new Size(854, 480), back.VideoSize);
            Assert.Equal(4, back.ThreadCount);
            Assert.Equal(2, back.MetaData.Count);
            Assert.Equal("DivX <480p> & more", back.MetaData["comment"]);
            Assert.Equal("", back.MetaData["title"]);
        }
    }
}
