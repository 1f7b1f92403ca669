/*
 * Builds a short video, an MP3 and a PNG with ffmpeg in a temp folder that the class shares
 * through a fixture. The tests check what VideoInfo, AudioInfo and ImageInfo read from these
 * files: size, frame rate, duration and audio format, which reader accepts which file, and how an
 * image is scaled to a limit. The fixture deletes its folder when the class is done.
 */
using System;
using System.Diagnostics;
using System.IO;
using ValleTec.Core;
using Xunit;

namespace ValleTec.Tests.Core
{
    /// <summary>
    /// Clips made with ffmpeg once for all tests of this class.
    /// </summary>
    public class MediaClips : IDisposable
    {
        public string Folder { get; private set; }
        public string Video { get; private set; }
        public string Audio { get; private set; }
        public string Image { get; private set; }

        public MediaClips()
        {
            Folder = Path.Combine(Path.GetTempPath(), "vt-media-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            // The name holds a space and an accented letter, so the readers are given such a path.
            Video = Path.Combine(Folder, "clip é.mp4");
            Audio = Path.Combine(Folder, "tone.mp3");
            Image = Path.Combine(Folder, "still.png");
            // Makes a 320x180 video at 30000/1001 fps with stereo 44.1 kHz AAC, two seconds long;
            // -shortest ends the file with the shorter stream.
            FFmpeg("-f lavfi -i testsrc=size=320x180:rate=30000/1001:duration=2 -f lavfi -i sine=frequency=440:sample_rate=44100:duration=2 -ac 2 -c:v libx264 -preset ultrafast -pix_fmt yuv420p -c:a aac -shortest \"" + Video + "\"");
            // Makes a mono 22.05 kHz MP3 at 64 kbit/s, three seconds long; the sine source has one
            // channel and no -ac option asks for more.
            FFmpeg("-f lavfi -i sine=frequency=440:sample_rate=22050:duration=3 -c:a libmp3lame -b:a 64k \"" + Audio + "\"");
            FFmpeg("-f lavfi -i testsrc=size=400x300 -frames:v 1 \"" + Image + "\"");
        }

        public static void FFmpeg(string arguments)
        {
            var info = new ProcessStartInfo("ffmpeg", "-nostdin -y -loglevel error " + arguments);
            info.UseShellExecute = false;
            info.RedirectStandardError = true;
            using (var process = Process.Start(info))
            {
                // Standard error is read to the end before waiting, so a full pipe cannot stall
                // ffmpeg.
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("ffmpeg failed: " + error);
            }
        }

        public void Dispose()
        {
            try { Directory.Delete(Folder, true); } catch { }
        }
    }

    public class MediaInfoTests : IClassFixture<MediaClips>
    {
        private readonly MediaClips m_Clips;

        public MediaInfoTests(MediaClips clips)
        {
            m_Clips = clips;
        }

        [Fact]
        public void VideoInfoReadsAClip()
        {
            Assert.True(VideoInfo.IsValidVideoPath(m_Clips.Video));
            VideoInfo info = VideoInfo.GetFromPath(m_Clips.Video);
            Assert.Equal(320, info.CompleteResolution.Width);
            Assert.Equal(180, info.CompleteResolution.Height);
            // 320/180 is about 1.78, above the 1.5 limit checked in the last test.
            Assert.True(info.IsWidescreen);
            Assert.Equal(30000, info.FramerateNumerator);
            Assert.Equal(1001, info.FramerateDenominator);
            // Durations are checked as ranges to allow for container and encoder rounding.
            Assert.InRange(info.Duration.TotalSeconds, 1.9, 2.1);
            Assert.Equal(new FileInfo(m_Clips.Video).Length, info.FileSize);
            Assert.True(info.HasAudio);
            Assert.Equal(44100, info.SelectedAudioStream.SampleRate);
            Assert.Equal(2, info.SelectedAudioStream.ChannelCount);
            Assert.False(info.HasSubtitle);
            Assert.Null(info.SelectedSubtitleStream);
            Assert.Contains("AVC", info.MediaInfo);
        }

        [Fact]
        public void AudioInfoReadsAnMp3AndTellsAudioFromVideo()
        {
            Assert.True(AudioInfo.IsValidAudioPath(m_Clips.Audio));
            Assert.False(VideoInfo.IsValidVideoPath(m_Clips.Audio));
            Assert.False(AudioInfo.IsValidAudioPath(m_Clips.Video));
            AudioInfo info = AudioInfo.GetFromPath(m_Clips.Audio);
            Assert.Equal(22050, info.SampleRate);
            Assert.Equal(1, info.AudioChannelCount);
            Assert.Equal("MPEG Audio", info.Format);
            // The range around 64000 bit/s allows for the bitrate the file is actually read with.
            Assert.InRange(info.Bitrate, 60000, 68000);
            Assert.InRange(info.Duration.TotalSeconds, 2.9, 3.2);
        }

        [Fact]
        public void ImageInfoReadsSizeAndScalesToTheLimit()
        {
            Assert.True(ImageInfo.IsValidImagePath(m_Clips.Image));
            Assert.False(ImageInfo.IsValidImagePath(m_Clips.Audio));
            ImageInfo info = ImageInfo.GetFromPath(m_Clips.Image, new System.Windows.Size(200, 200));
            Assert.Equal(ImageInfoFormat.FORMAT_PNG, info.Format);
            Assert.Equal(new System.Windows.Size(400, 300), info.OriginalSize);
            // The image is scaled to fit 200x200 while keeping its 4:3 shape. The smaller factor,
            // min(200/400, 200/300) = 0.5, gives 200x150.
            Assert.Equal(new System.Windows.Size(200, 150), info.ImageSize);
        }

        [Fact]
        public void GetFromPathRejectsMissingFilesAndReadsOnesWithoutVideo()
        {
            string text = Path.Combine(m_Clips.Folder, "notes.txt");
            File.WriteAllText(text, "not a video");
            Assert.False(VideoInfo.IsValidVideoPath(text));
            Assert.False(VideoInfo.IsValidVideoPath(Path.Combine(m_Clips.Folder, "missing.mp4")));
            // A missing file gives false from IsValidVideoPath but a FileNotFoundException from
            // GetFromPath.
            Assert.Throws<FileNotFoundException>(() => VideoInfo.GetFromPath(Path.Combine(m_Clips.Folder, "missing.mp4")));
            // VideoInfo also reads a file with no video stream: the resolution and frame rate stay
            // 0, while the duration and the audio stream are filled in.
            VideoInfo audio = VideoInfo.GetFromPath(m_Clips.Audio);
            Assert.Equal(0, audio.CompleteResolution.Height);
            Assert.Equal(0, audio.FramerateNumerator);
            Assert.InRange(audio.Duration.TotalSeconds, 2.9, 3.2);
            Assert.Equal(22050, audio.SelectedAudioStream.SampleRate);
        }

        [Fact]
        public void WidescreenIsWiderThanThreeToTwo()
        {
            // 854/480 is about 1.78, so it counts as widescreen. 720/480 is exactly 1.5 and
            // 640/480 about 1.33, and both are refused, so the width-to-height ratio must be
            // strictly above 1.5.
            Assert.True(VideoInfo.IsResolutionWidescreen(new System.Windows.Size(854, 480)));
            Assert.False(VideoInfo.IsResolutionWidescreen(new System.Windows.Size(720, 480)));
            Assert.False(VideoInfo.IsResolutionWidescreen(new System.Windows.Size(640, 480)));
        }
    }
}
