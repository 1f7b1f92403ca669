/*
 * Runs EncoderCMD on clips from the MediaClips fixture in two ways. One way calls its non-public
 * static Main through reflection while the console is redirected into strings. The other runs
 * EncoderCMDProgressItem's OnStart and then OnEnding. Either way, the settings come from Settings:
 * a 160x90 encode into the fixture folder under a fresh file name. The outputs are then checked
 * with ffprobe for format, codecs and duration. The collection with parallel runs turned off keeps
 * other tests' console writes out of the redirected progress lines.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using ValleTec.Encoding;
using ValleTec.Tests.Core;
using Xunit;

namespace ValleTec.Tests.EncoderCMD
{
    /// <summary>
    /// EncoderCMD's progress lines are read from the console, which other tests (the streamer's
    /// database stand-in) also write to, so these tests run on their own.
    /// </summary>
    [CollectionDefinition("EncoderCMD", DisableParallelization = true)]
    public class EncoderCMDCollection
    {
    }

    /// <summary>
    /// EncoderCMD converts a clip made with ffmpeg, by its own Main and through the step the
    /// downloader runs it with; the results are read back with ffprobe.
    /// </summary>
    [Collection("EncoderCMD")]
    public class EncoderCMDTests : IClassFixture<MediaClips>
    {
        /// <summary>
        /// xUnit shares one MediaClips instance across all tests of this class. Its Folder, Video
        /// and Audio paths are used below.
        /// </summary>
        private readonly MediaClips m_Clips;

        public EncoderCMDTests(MediaClips clips)
        {
            m_Clips = clips;
        }

        /// <summary>
        /// ffprobe's format name, stream codecs (in order, joined by ',') and duration of a file.
        /// </summary>
        private static string Probe(string path, out double duration)
        {
            // With default=noprint_wrappers=1, ffprobe prints one key=value line per field, so
            // each field is found by its prefix.
            var info = new ProcessStartInfo("ffprobe", "-v error -show_entries format=format_name,duration:stream=codec_name -of default=noprint_wrappers=1 \"" + path + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            string format = "", codecs = "";
            duration = 0;
            using (var process = Process.Start(info))
            {
                string line;
                while ((line = process.StandardOutput.ReadLine()) != null)
                {
                    if (line.StartsWith("codec_name="))
                        codecs += (codecs.Length > 0 ? "," : "") + line.Substring(11);
                    else if (line.StartsWith("format_name="))
                        format = line.Substring(12);
                    else if (line.StartsWith("duration="))
                        double.TryParse(line.Substring(9), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out duration);
                }
                process.WaitForExit();
            }
            // For example, "mp3|mp3", or "mov,mp4,m4a,3gp,3g2,mj2|h264,aac" for a file with a
            // video stream and an audio stream.
            return format + "|" + codecs;
        }

        private EncoderCMDSettings Settings(EncoderCMDOutput output, string input)
        {
            var settings = new EncoderCMDSettings();
            settings.InputPath = input;
            // The extension comes from the output's device profile. The GUID file name keeps the
            // tests from writing over one another's output.
            settings.OutputPath = Path.Combine(m_Clips.Folder, Guid.NewGuid().ToString("N") + "." + EncoderCMDSettings.GetOutputDevice(output).FileExtension);
            settings.OutputType = output;
            settings.VideoSize = new Size(160, 90);
            settings.ThreadCount = 2;
            // The metadata entry means the serialized settings carry a non-empty dictionary.
            settings.MetaData.Add("comment", "test");
            return settings;
        }

        /// <summary>
        /// Runs EncoderCMD's Main with the settings XML as its argument; returns its stdout and
        /// stderr.
        /// </summary>
        private static void RunMain(string argument, out string stdout, out string stderr)
        {
            // Main is looked up by assembly name as a static non-public method on
            // EncoderCMD.Program.
            MethodInfo main = Assembly.Load("EncoderCMD").GetType("EncoderCMD.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            // The original writers are restored in the finally block, so later code writes to the
            // real console even if Main throws.
            TextWriter oldOut = Console.Out, oldError = Console.Error;
            var outWriter = new StringWriter();
            var errorWriter = new StringWriter();
            Console.SetOut(outWriter);
            Console.SetError(errorWriter);
            try
            {
                // A null argument becomes an empty args array, which is the "no settings" case.
                main.Invoke(null, new object[] { argument == null ? new string[0] : new[] { argument } });
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldError);
            }
            stdout = outWriter.ToString();
            stderr = errorWriter.ToString();
        }

        [Theory]
        [InlineData(EncoderCMDOutput.android, "mov,mp4,m4a,3gp,3g2,mj2|h264,aac")]
        [InlineData(EncoderCMDOutput.mp3, "mp3|mp3")]
        public void EncoderCMDConvertsAClip(EncoderCMDOutput output, string expected)
        {
            EncoderCMDSettings settings = Settings(output, m_Clips.Video);
            string stdout, stderr;
            RunMain(EncoderCMDSettings.SerializeToXML(settings), out stdout, out stderr);

            // EncoderCMD writes its error lines to stderr, so an empty stderr means the encode
            // reported nothing.
            Assert.Equal("", stderr);
            double duration;
            Assert.Equal(expected, Probe(settings.OutputPath, out duration));
            Assert.InRange(duration, 1.9, 2.2);
            // Progress lines: "{total} {current}\r", the last one at the whole input.
            string[] lines = stdout.Split(new[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.NotEmpty(lines);
            string[] last = lines[lines.Length - 1].Split(' ');
            // The total is the input file's size in bytes. The last line must show the current
            // value equal to that total.
            Assert.Equal(new FileInfo(m_Clips.Video).Length.ToString(), last[0]);
            Assert.Equal(last[0], last[1]);
        }

        [Fact]
        public void EncoderCMDReportsErrorLines()
        {
            string stdout, stderr;
            RunMain(null, out stdout, out stderr);
            // Trim removes the line break after the message.
            Assert.Equal("[ERROR]: No settings specified", stderr.Trim());

            // An output that cannot be opened fails inside the encode.
            EncoderCMDSettings settings = Settings(EncoderCMDOutput.wav, m_Clips.Audio);
            // The folder does not exist, so opening the output fails; the assertions expect an
            // error line and no file.
            settings.OutputPath = Path.Combine(m_Clips.Folder, "no-such-folder", "out.wav");
            RunMain(EncoderCMDSettings.SerializeToXML(settings), out stdout, out stderr);
            Assert.StartsWith("[ERROR]:", stderr);
            Assert.False(File.Exists(settings.OutputPath));
        }

        [Fact]
        public void EncoderCMDProgressItemRunsEncoderCMD()
        {
            EncoderCMDSettings settings = Settings(EncoderCMDOutput.m4a, m_Clips.Audio);
            var item = new EncoderCMDProgressItem(Dispatcher.CurrentDispatcher);
            item.Settings = settings;
            // The checks below expect the encode to be finished once OnEnding has returned.
            item.OnStart();
            item.OnEnding();

            Assert.Null(item.ErrorMessage);
            Assert.Equal(0, item.ExitCode);
            double duration;
            Assert.Equal("mov,mp4,m4a,3gp,3g2,mj2|aac", Probe(settings.OutputPath, out duration));
            Assert.InRange(duration, 2.9, 3.2);
            // TotalBytes is the input size, the same total as in EncoderCMD's progress lines.
            // PercentComplete is a fraction, so 1.0 means done.
            Assert.Equal(new FileInfo(m_Clips.Audio).Length, item.TotalBytes);
            Assert.Equal(1.0, item.PercentComplete);
        }

        [Fact]
        public void EncoderCMDProgressItemFailsOnAnErrorLine()
        {
            // The input path does not exist, and the test expects the error message to name it.
            EncoderCMDSettings settings = Settings(EncoderCMDOutput.h264, Path.Combine(m_Clips.Folder, "missing.mp4"));
            var item = new EncoderCMDProgressItem(Dispatcher.CurrentDispatcher);
            item.Settings = settings;
            item.OnStart();
            item.OnEnding();

            Assert.Contains("missing.mp4", item.ErrorMessage);
            Assert.False(File.Exists(settings.OutputPath));
        }
    }
}
