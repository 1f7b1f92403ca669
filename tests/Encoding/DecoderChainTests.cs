/*
 * ChainClips makes the test media once per test class with ffmpeg's lavfi sources, in a temporary
 * folder. The media are clips of different sizes, tones and colours, a clip whose sound stops
 * early, and a still PNG. DecoderChainTests builds DecoderChain objects and opens them on a
 * MediaEncoder. Open runs ValidateSettings and then LoadDecoders. Frames are pulled one at a time
 * with Next, which copies each frame's native buffer into a byte array. The tests check frame
 * counts, times, audio length, luma, seeking, clip removal and a failed open. One test instead
 * runs ConvertDecoderChainToFileJob and reads the joined file back with ffprobe.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ValleTec.Core;
using ValleTec.Encoder;
using ValleTec.Encoding;
using ValleTec.Tests.Core;
using Xunit;

namespace ValleTec.Tests.Encoding
{
    /// <summary>
    /// Clips of different sizes, each with its own tone, and a still picture, made with ffmpeg.
    /// </summary>
    public class ChainClips : IDisposable
    {
        public string Folder { get; private set; }
        public string Wide { get; private set; }
        public string Small { get; private set; }
        public string Still { get; private set; }

        public ChainClips()
        {
            // The GUID keeps this fixture's files apart from any other run's.
            Folder = Path.Combine(Path.GetTempPath(), "vt-chain-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Wide = Path.Combine(Folder, "wide.mp4");
            Small = Path.Combine(Folder, "small.mp4");
            Still = Path.Combine(Folder, "still.png");
            // A moving test pattern at 640x360 and 30000/1001 fps for 3 s, with a 440 Hz stereo
            // AAC tone. -shortest ends the file at the shorter stream.
            MediaClips.FFmpeg("-f lavfi -i testsrc=size=640x360:rate=30000/1001:duration=3 -f lavfi -i sine=frequency=440:sample_rate=44100:duration=3 -ac 2 -c:v libx264 -preset ultrafast -pix_fmt yuv420p -c:a aac -shortest \"" + Wide + "\"");
            // A plain blue 320x240 clip of 2 s with an 880 Hz tone, so the chain joins clips of
            // two frame sizes.
            MediaClips.FFmpeg("-f lavfi -i color=c=blue:size=320x240:rate=30000/1001:duration=2 -f lavfi -i sine=frequency=880:sample_rate=44100:duration=2 -ac 2 -c:v libx264 -preset ultrafast -pix_fmt yuv420p -c:a aac -shortest \"" + Small + "\"");
            // A single 400x300 frame, which has no sound.
            MediaClips.FFmpeg("-f lavfi -i color=c=red:size=400x300 -frames:v 1 \"" + Still + "\"");
            White = Path.Combine(Folder, "white.mp4");
            Blue = Path.Combine(Folder, "blue.mp4");
            ShortSound = Path.Combine(Folder, "shortsound.mov");
            // White and Blue share 160x120 at 25 fps. In limited-range BT.601 YUV, white has luma
            // 235 and blue about 41, which the luma ranges in the tests expect.
            MediaClips.FFmpeg("-f lavfi -i color=c=white:size=160x120:rate=25:duration=2 -f lavfi -i sine=frequency=440:sample_rate=44100:duration=2 -ac 2 -c:v libx264 -preset ultrafast -pix_fmt yuv420p -c:a aac -shortest \"" + White + "\"");
            MediaClips.FFmpeg("-f lavfi -i color=c=blue:size=160x120:rate=25:duration=2 -f lavfi -i sine=frequency=880:sample_rate=44100:duration=2 -ac 2 -c:v libx264 -preset ultrafast -pix_fmt yuv420p -c:a aac -shortest \"" + Blue + "\"");
            // two seconds of video with one second of sound
            MediaClips.FFmpeg("-f lavfi -i color=c=white:size=160x120:rate=25:duration=2 -f lavfi -i sine=frequency=440:sample_rate=44100:duration=1 -ac 2 -c:v libx264 -preset ultrafast -pix_fmt yuv420p -c:a pcm_s16le \"" + ShortSound + "\"");
        }

        public string White { get; private set; }
        public string Blue { get; private set; }
        public string ShortSound { get; private set; }

        public void Dispose()
        {
            // Any error while deleting is ignored.
            try { Directory.Delete(Folder, true); } catch { }
        }
    }

    public class DecoderChainTests : IClassFixture<ChainClips>
    {
        private readonly ChainClips m_Clips;

        public DecoderChainTests(ChainClips clips)
        {
            m_Clips = clips;
        }

        private static string FFprobe(string arguments)
        {
            var info = new ProcessStartInfo("ffprobe", "-v error " + arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (var process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Trim();
            }
        }

        private static double Seconds(string text)
        {
            // ffprobe prints a dot decimal, so parsing uses the invariant culture.
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The wide clip trimmed to 0.5..2.5 s with a 1 s transition into the small clip, then the
        /// still picture for 1.5 s.
        /// </summary>
        private DecoderChain Chain()
        {
            var chain = new DecoderChain();
            var wide = new FileDecoderSettings(m_Clips.Wide);
            wide.TrimStartTime = TimeSpan.FromSeconds(0.5);
            wide.TrimStopTime = TimeSpan.FromSeconds(2.5);
            // The 2 s duration equals the 0.5 to 2.5 s trim window. The 1 s transition overlaps
            // the end of this clip with the start of the next.
            wide.Duration = TimeSpan.FromSeconds(2);
            wide.Transition = TransitionType.Cut;
            wide.TransitionDuration = TimeSpan.FromSeconds(1);
            chain.PrimaryVideoStream.Add(wide);
            var small = new FileDecoderSettings(m_Clips.Small);
            small.Transition = TransitionType.None;
            chain.PrimaryVideoStream.Add(small);
            // The still is shown at 400x300 for 1.5 s.
            chain.PrimaryVideoStream.Add(new ImageDecoderSettings(m_Clips.Still, new System.Windows.Size(400, 300), TimeSpan.FromSeconds(1.5)));
            return chain;
        }

        private class Decoded
        {
            public FrameType Type;
            public double Seconds;
            public byte[] Data;

            /// <summary>
            /// Mean of the luma plane of a video frame.
            /// </summary>
            public double Luma(int width, int height)
            {
                // The first width×height bytes are taken as the luma plane, as in a planar YUV
                // frame. For 160x120 that is 19,200 bytes.
                return Data.Take(width * height).Average(b => (double)b);
            }
        }

        private static DecoderChain Open(MediaEncoder engine, params ManagedDecoderSettings[] items)
        {
            var chain = new DecoderChain();
            foreach (ManagedDecoderSettings item in items)
                chain.PrimaryVideoStream.Add(item);
            // Settings are validated before any decoder is loaded on the engine.
            chain.ValidateSettings();
            chain.LoadDecoders(engine);
            return chain;
        }

        private static Decoded Next(DecoderChain chain, MediaEncoder engine)
        {
            // DecodeFrame returning false ends the chain; null tells the callers to stop.
            if (!chain.DecodeFrame(engine))
                return null;
            var frame = new Decoded();
            frame.Type = engine.GetCurrentFrameType();
            frame.Seconds = engine.GetCurrentFrameTime();
            IntPtr data = IntPtr.Zero;
            int size = 0;
            double frameTime = 0, currentTime = 0;
            long user = 0;
            // When the engine gives no frame buffer, Data stays null. Otherwise the size bytes at
            // data are copied into a managed array.
            if (engine.DecoderGetAVFrame(ref data, ref size, ref frameTime, ref currentTime, ref user))
            {
                frame.Data = new byte[size];
                Marshal.Copy(data, frame.Data, 0, size);
            }
            return frame;
        }

        /// <summary>
        /// The video and audio frames the chain gives, in order, up to its end.
        /// </summary>
        private static List<Decoded> DecodeAll(DecoderChain chain, MediaEncoder engine)
        {
            var frames = new List<Decoded>();
            Decoded frame;
            while ((frame = Next(chain, engine)) != null)
            {
                // Only video and audio frames are kept; any other frame type is skipped.
                if (frame.Type == FrameType.VideoFrame || frame.Type == FrameType.AudioFrame)
                    frames.Add(frame);
            }
            // The loop must have stopped because the chain reached its end.
            Assert.True(chain.IsEOF);
            return frames;
        }

        private static double AudioSeconds(IEnumerable<Decoded> frames)
        {
            // This assumes 44,100 samples per second × 2 channels × 2 bytes = 176,400 bytes per
            // second. For example, 264,600 bytes of audio is 1.5 s.
            return frames.Where(f => f.Type == FrameType.AudioFrame).Sum(f => f.Data.Length) / (44100.0 * 4);
        }

        [Fact]
        public void ConvertJobJoinsTheChainIntoOneFile()
        {
            string output = Path.Combine(m_Clips.Folder, "joined.mp4");
            var job = new ConvertDecoderChainToFileJob();
            job.Chain = Chain();
            job.OutputPath = output;
            job.Device = OutputDevice.DeserializeFromResource("h264");
            job.VideoBitrate = 400000;
            job.AudioBitrate = 96000;
            job.WidescreenResolution = new Resolution(480, 270);
            job.FullscreenResolution = new Resolution(320, 240);
            // The test waits here for the job to finish; a null ErrorMessage below means it
            // succeeded.
            job.RunAndWait();

            Assert.Null(job.ErrorMessage);
            // 2 s + 2 s + 1.5 s less the 1 s the clips overlap in the transition
            Assert.InRange(Seconds(FFprobe("-show_entries format=duration -of csv=p=0 \"" + output + "\"")), 4.3, 4.7);
            // With csv=p=0 the size prints as "480,270", the widescreen resolution set above.
            Assert.Equal("480,270", FFprobe("-select_streams v -show_entries stream=width,height -of csv=p=0 \"" + output + "\""));
            // The audio must span the still picture too, although the PNG has no sound of its own.
            Assert.InRange(Seconds(FFprobe("-select_streams a -show_entries stream=duration -of csv=p=0 \"" + output + "\"")), 4.3, 4.7);
        }

        [Fact]
        public void TrimmedClipPlaysFromItsTrimStartToItsTrimStop()
        {
            using (var engine = new MediaEncoder())
            {
                var clip = new FileDecoderSettings(m_Clips.Wide);
                clip.TrimStartTime = TimeSpan.FromSeconds(1);
                clip.TrimStopTime = TimeSpan.FromSeconds(2.5);
                // The trim keeps 1.5 s. At about 29.97 fps that is about 45 frames, hence the
                // range of 44 to 46.
                List<Decoded> frames = DecodeAll(Open(engine, clip), engine);

                List<Decoded> video = frames.Where(f => f.Type == FrameType.VideoFrame).ToList();
                Assert.InRange(video.Count, 44, 46);
                // Frame times restart at 0, not at the 1 s trim start.
                Assert.Equal(0.0, video[0].Seconds, 3);
                Assert.InRange(AudioSeconds(frames), 1.45, 1.55);
                // the first frame is the source's frame at 1 s, not the one at its start
                byte[] atTrim = Gray(m_Clips.Wide, 1.0), atStart = Gray(m_Clips.Wide, 0);
                Assert.True(Difference(video[0].Data, atTrim) < Difference(video[0].Data, atStart));
            }
        }

        private static byte[] Gray(string path, double seconds)
        {
            // -ss before -i seeks in the input. The gray pixel format gives one byte per pixel,
            // matching the luma plane of a decoded frame.
            var info = new ProcessStartInfo("ffmpeg", "-v error -ss " + seconds.ToString(CultureInfo.InvariantCulture) + " -i \"" + path + "\" -frames:v 1 -f rawvideo -pix_fmt gray -");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (var process = Process.Start(info))
            {
                var output = new MemoryStream();
                process.StandardOutput.BaseStream.CopyTo(output);
                process.WaitForExit();
                return output.ToArray();
            }
        }

        private static double Difference(byte[] frame, byte[] gray)
        {
            double sum = 0;
            // The loop runs over gray's length, so only the luma part of the decoded frame is
            // compared.
            for (int i = 0; i < gray.Length; i++)
                sum += Math.Abs(frame[i] - gray[i]);
            return sum / gray.Length;
        }

        [Fact]
        public void AudioShorterThanItsClipIsFilledWithSilence()
        {
            using (var engine = new MediaEncoder())
            {
                var clip = new FileDecoderSettings(m_Clips.ShortSound);
                clip.Transition = TransitionType.None;
                // The first clip has 2 s of video with 1 s of sound, and Blue adds 2 s. That is 4
                // s in all: 100 frames at 25 fps and 4 s of audio.
                List<Decoded> frames = DecodeAll(Open(engine, clip, new FileDecoderSettings(m_Clips.Blue)), engine);

                Assert.InRange(frames.Count(f => f.Type == FrameType.VideoFrame), 99, 101);
                Assert.InRange(AudioSeconds(frames), 3.95, 4.05);
                // the second without sound at the end of the first clip is silent, the next clip's is not
                double at = 0;
                foreach (Decoded audio in frames.Where(f => f.Type == FrameType.AudioFrame))
                {
                    // The windows stay away from the edges at 1, 2 and 4 s, where a frame can
                    // straddle silence and sound.
                    if (at > 1.1 && at < 1.9)
                        Assert.True(audio.Data.All(b => b == 0));
                    if (at > 2.1 && at < 3.9)
                        Assert.Contains(audio.Data, b => b != 0);
                    // at is the running start time of each audio frame, computed from byte counts
                    // as in AudioSeconds.
                    at += audio.Data.Length / (44100.0 * 4);
                }
            }
        }

        [Fact]
        public void TransitionBlendsTheOverlappingClips()
        {
            using (var engine = new MediaEncoder())
            {
                var white = new FileDecoderSettings(m_Clips.White);
                // White's 1 s transition overlaps Blue, so the chain lasts 2 + 2 − 1 = 3 s, as the
                // next check expects.
                white.TransitionDuration = TimeSpan.FromSeconds(1);
                DecoderChain chain = Open(engine, white, new FileDecoderSettings(m_Clips.Blue));
                Assert.Equal(3.0, chain.Duration.TotalSeconds, 1);
                List<Decoded> video = DecodeAll(chain, engine).Where(f => f.Type == FrameType.VideoFrame).ToList();

                // 3 s at 25 fps is 75 frames.
                Assert.InRange(video.Count, 74, 77);
                // Frame 10 is at 0.4 s, showing white alone. Frame 37 is at about 1.48 s, inside
                // the 1 to 2 s overlap, so its luma lies between the two. Frame 65 is at 2.6 s,
                // showing blue alone.
                Assert.InRange(video[10].Luma(160, 120), 230, 240);
                Assert.InRange(video[37].Luma(160, 120), 100, 180);
                Assert.InRange(video[65].Luma(160, 120), 36, 46);
            }
        }

        [Fact]
        public void SeekLandsInTheClipThatHoldsThePosition()
        {
            using (var engine = new MediaEncoder())
            {
                DecoderChain chain = Open(engine, new FileDecoderSettings(m_Clips.White), new FileDecoderSettings(m_Clips.Blue));
                // With no transition, the clips run 0 to 2 s and 2 to 4 s. So 3 s lies 1 s into
                // the second clip, index 1.
                Assert.True(chain.SetPosition(engine, TimeSpan.FromSeconds(3)));

                Assert.Equal(1, chain.PrimaryVideoStream.CurrentDecoderIndex);
                Decoded frame;
                // Audio and other frames are skipped until the first video frame after the seek.
                while ((frame = Next(chain, engine)).Type != FrameType.VideoFrame)
                {
                }
                Assert.Equal(3.0, frame.Seconds, 1);
                Assert.InRange(frame.Luma(160, 120), 36, 46);
            }
        }

        [Fact]
        public void RemovingAClipMovesTheTimesOfTheClipsAfterIt()
        {
            // The DecoderStream is used directly, with no engine, so only its timing bookkeeping
            // is tested.
            var stream = new DecoderStream();
            stream.Add(new ImageDecoderSettings(m_Clips.Still, new System.Windows.Size(400, 300), TimeSpan.FromSeconds(2)));
            stream.Add(new ImageDecoderSettings(m_Clips.Still, new System.Windows.Size(400, 300), TimeSpan.FromSeconds(3)));
            // Removing the 2 s image moves the 3 s image from 2..5 s to 0..3 s.
            stream.RemoveAt(0);

            Assert.Single(stream.Info);
            Assert.Equal(TimeSpan.Zero, stream.Info[0].StartTime);
            Assert.Equal(TimeSpan.FromSeconds(3), stream.Info[0].EndTime);
            Assert.Equal(TimeSpan.FromSeconds(3), stream.Duration);
        }

        [Fact]
        public void InputThatFailsToOpenStopsTheChain()
        {
            string gone = Path.Combine(m_Clips.Folder, "gone.mp4");
            // The copy lets ValidateSettings see an existing file. It is deleted before
            // LoadDecoders, so only the open fails.
            File.Copy(m_Clips.Blue, gone);
            using (var engine = new MediaEncoder())
            {
                var chain = new DecoderChain();
                chain.PrimaryVideoStream.Add(new FileDecoderSettings(m_Clips.White));
                chain.PrimaryVideoStream.Add(new FileDecoderSettings(gone));
                chain.ValidateSettings();
                File.Delete(gone);

                Assert.ThrowsAny<Exception>(() => chain.LoadDecoders(engine));
                // The first decoder stays open; only the input that failed is marked Error, and
                // the engine keeps the message.
                Assert.Equal(DecoderState.Open, chain.PrimaryVideoStream.Info[0].State);
                Assert.Equal(DecoderState.Error, chain.PrimaryVideoStream.Info[1].State);
                Assert.Equal("Could not open the decoder input stream.", engine.LastError);
            }
        }
    }
}
