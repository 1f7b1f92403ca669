/*
 * Sends real HTTP requests and control-pipe commands to one MediaStreamerService process that
 * StreamerFixture starts for the whole class, and checks the answers, files and side effects.
 * Request reads each answer until the service closes the socket and splits it into status, headers
 * and body. HttpAnswer leaves them empty when no header block came. Pipe writes a command and an
 * optional payload, then reads until the pipe closes. xUnit runs the tests of a class one after
 * another, so the restart in PipeSetSettingsAreKeptAfterARestart cannot overlap another request.
 * Tests that run after it use the new process, whose ID Start reads again from the lock file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using Xunit;

namespace ValleTec.Tests.Streamer
{
    /// <summary>
    /// MediaStreamerService as it runs: HTTP requests on its port, its host update and cache
    /// clean-up, its control pipe.
    /// </summary>
    public class MediaStreamerServiceTests : IClassFixture<StreamerFixture>
    {
        /// <summary>
        /// The shared fixture: the service, its port, the media IDs and the run folder.
        /// </summary>
        private StreamerFixture F;

        public MediaStreamerServiceTests(StreamerFixture fixture)
        {
            F = fixture;
        }

        /// <summary>
        /// Writes an answer body into the run folder so ffprobe can read it from disk. Each test
        /// passes its own name, so bodies do not overwrite each other.
        /// </summary>
        private string Save(HttpAnswer answer, string name)
        {
            string path = Path.Combine(F.Folder, name);
            File.WriteAllBytes(path, answer.Body);
            return path;
        }

        [Fact]
        public void OriginalIsTheFileWithItsContentType()
        {
            HttpAnswer answer = F.Request("GET", "/" + F.VideoID + "?format=original");

            Assert.Equal("HTTP/1.1 200 OK", answer.Status);
            Assert.Equal("video/mp4", answer.Headers["Content-Type"]);
            Assert.Equal(File.ReadAllBytes(F.VideoPath), answer.Body);

            answer = F.Request("GET", "/" + F.NoExtensionID + "?format=original");
            Assert.Equal("HTTP/1.1 200 OK", answer.Status);
            // The extensionless copy of the same video gets the generic content type but the same
            // bytes.
            Assert.Equal("application/unknown", answer.Headers["Content-Type"]);
            Assert.Equal(File.ReadAllBytes(F.VideoPath), answer.Body);
        }

        [Fact]
        public void Mp3IsAudioTranscodedToMp3()
        {
            HttpAnswer answer = F.Request("GET", "/" + F.AudioID + "?format=mp3");

            Assert.Equal("HTTP/1.1 200 OK", answer.Status);
            Assert.Equal("audio/mpeg", answer.Headers["Content-Type"]);
            // The saved body is probed as a file, and the probe output is matched line by line,
            // for example codec_name=mp3.
            string probe = StreamerFixture.Probe(Save(answer, "out.mp3"));
            Assert.Contains("codec_name=mp3", probe);
            Assert.Contains("format_name=mp3", probe);
        }

        [Fact]
        public void WmvIsVideoInTheWindowsMediaProfile()
        {
            HttpAnswer answer = F.Request("GET", "/" + F.VideoID + "?format=wmv");

            Assert.Equal("HTTP/1.1 200 OK", answer.Status);
            Assert.Equal("video/x-ms-wmv", answer.Headers["Content-Type"]);
            string probe = StreamerFixture.Probe(Save(answer, "out.wmv"));
            Assert.Contains("format_name=asf", probe);
            Assert.Contains("codec_name=wmv2", probe);
            Assert.Contains("codec_name=wmav2", probe);
        }

        [Fact]
        public void AndroidIsVideoInTheAndroidProfile()
        {
            HttpAnswer answer = F.Request("GET", "/" + F.VideoID + "?format=android");

            Assert.Equal("HTTP/1.1 200 OK", answer.Status);
            Assert.Equal("video/MP2T", answer.Headers["Content-Type"]);
            string probe = StreamerFixture.Probe(Save(answer, "out.ts"));
            Assert.Contains("format_name=mpegts", probe);
            Assert.Contains("codec_name=h264", probe);
            Assert.Contains("codec_name=aac", probe);
        }

        [Fact]
        public void HtsPlaylistEndsAndItsSegmentsPlayToTheEnd()
        {
            string playlist = "";
            // Makes up to 120 requests, one second apart, with no wait before the first, until the
            // playlist carries the end marker that shows segmenting has finished.
            for (int i = 0; i < 120 && !playlist.Contains("#EXT-X-ENDLIST"); i++)
            {
                if (i > 0)
                    Thread.Sleep(1000);
                HttpAnswer answer = F.Request("GET", "/" + F.VideoID + "?format=hts");
                Assert.Equal("HTTP/1.1 200 OK", answer.Status);
                Assert.Equal("application/x-mpegURL", answer.Headers["Content-Type"]);
                playlist = System.Text.Encoding.ASCII.GetString(answer.Body);
            }
            Assert.Contains("#EXT-X-ENDLIST", playlist);

            // 20 s: two clips of 10 s, in order, and the list ends.
            List<string> clips = new List<string>();
            List<string> lengths = new List<string>();
            foreach (string line in playlist.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Duration lines are collected as they are; each segment URL is absolute.
                if (line.StartsWith("#EXTINF:"))
                    lengths.Add(line);
                else if (line.StartsWith("http://"))
                    clips.Add(line.Substring(line.IndexOf('/', "http://".Length)));
            }
            Assert.Equal(new string[] { "#EXTINF:10,", "#EXTINF:10," }, lengths.ToArray());
            Assert.EndsWith("clipfile=Video00001", clips[0]);
            Assert.EndsWith("clipfile=Video00002", clips[1]);

            // The segments are joined into one stream so ffmpeg can check that they decode in
            // sequence.
            string stream = Path.Combine(F.Folder, "hts.ts");
            using (FileStream output = File.Create(stream))
            {
                foreach (string clip in clips)
                {
                    HttpAnswer segment = F.Request("GET", clip);
                    Assert.Equal("HTTP/1.1 200 OK", segment.Status);
                    output.Write(segment.Body, 0, segment.Body.Length);
                }
            }
            // -xerror stops at the first decoding error, and Run then throws, so any broken
            // segment fails the test.
            StreamerFixture.Run("ffmpeg", "-v error -xerror -i \"" + stream + "\" -f null -");
            string probe = StreamerFixture.Probe(stream);
            Assert.Contains("codec_name=h264", probe);
            // Takes the value after the first "duration=" up to its line end; the invariant
            // culture parses the decimal point no matter the machine's locale.
            double duration = double.Parse(probe.Substring(probe.IndexOf("duration=") + 9).Split('\n')[0], System.Globalization.CultureInfo.InvariantCulture);
            Assert.InRange(duration, 19.0, 21.0);
        }

        [Fact]
        public void UnknownOrBadRequestsGet404OrNoAnswer()
        {
            // A well-formed GUID that is not in the media list.
            Assert.Equal("HTTP/1.1 404 Not Found", F.Request("GET", "/" + Guid.NewGuid() + "?format=original").Status);
            Assert.Equal("HTTP/1.1 404 Not Found", F.Request("GET", "/not-a-guid?format=original").Status);
            Assert.Equal("HTTP/1.1 404 Not Found", F.Request("POST", "/" + F.VideoID + "?format=original").Status);
            // A query naming a parameter twice.
            Assert.Equal("HTTP/1.1 404 Not Found", F.Request("GET", "/" + F.AudioID + "?format=mp3&format=wmv").Status);
            // A format the service does not make: no header is sent and the socket is closed.
            HttpAnswer unknownFormat = F.Request("GET", "/" + F.AudioID + "?format=xyz");
            // An empty status means the answer had no CRLFCRLF header block.
            Assert.Equal("", unknownFormat.Status);
            Assert.Empty(unknownFormat.Body);
        }

        [Fact]
        public void StartRecordsTheHostAndTrimsTheCache()
        {
            string line = "";
            // Re-reads the hosts file every 100 ms, up to 100 times, until its line has at least
            // four space-separated fields. The fixture wrote only two, HostID and port.
            for (int i = 0; i < 100 && line.Split(' ').Length < 4; i++)
            {
                Thread.Sleep(100);
                line = File.ReadAllText(F.HostsPath).Trim();
            }
            Assert.StartsWith(string.Format("{0} {1} 127.0.0.1 ", F.HostID, F.Port), line);

            // The two 1000-byte entries exceed the 1500-byte limit, so the older entry is removed
            // and the newer one stays.
            Assert.False(Directory.Exists(Path.Combine(F.Folder, "CacheData", "old")));
            Assert.True(Directory.Exists(Path.Combine(F.Folder, "CacheData", "new")));
        }

        [Fact]
        public void IdleServiceDoesNotSpin()
        {
            // ServiceProcessID is the PID that Start read from the lock file.
            Process service = Process.GetProcessById(F.ServiceProcessID);
            TimeSpan before = service.TotalProcessorTime;
            Thread.Sleep(3000);
            service.Refresh();
            // At most one second of processor time over three idle seconds.
            Assert.InRange((service.TotalProcessorTime - before).TotalSeconds, 0, 1);
        }

        /// <summary>
        /// Sends a command (and its payload, once the command has been read) over the control pipe
        /// and reads the answer until the service closes the pipe.
        /// </summary>
        private string Pipe(string command, string payload)
        {
            // Under Mono the pipe is a socket named after the pipe in the service's folder.
            using (NamedPipeClientStream pipe = new NamedPipeClientStream(F.Folder + "/" + @"\\.\pipe\123MediaStreamer"))
            {
                // Waits up to ten seconds for the service to accept the pipe.
                pipe.Connect(10000);
                byte[] data = System.Text.Encoding.UTF8.GetBytes(command);
                pipe.Write(data, 0, data.Length);
                if (payload != null)
                {
                    // The pause lets the service read the command by itself before the payload
                    // arrives.
                    Thread.Sleep(500);
                    data = System.Text.Encoding.UTF8.GetBytes(payload);
                    pipe.Write(data, 0, data.Length);
                }
                // The answer is complete only when the service closes its end of the pipe.
                return new StreamReader(pipe, System.Text.Encoding.UTF8).ReadToEnd();
            }
        }

        [Fact]
        public void PipeGetSettingsAnswersTheSettings()
        {
            string settings = Pipe("getsettings", null);
            // Both values come from the user.config that the fixture writes before the service
            // first starts.
            Assert.Contains("<CacheFolder>" + F.Folder + "</CacheFolder>", settings);
            Assert.Contains("<CacheSize>1500</CacheSize>", settings);
        }

        /// <summary>
        /// setsettings saves the settings: after a restart the service runs with them, and with the
        /// port GetHost gives for its saved HostID.
        /// </summary>
        [Fact]
        public void PipeSetSettingsAreKeptAfterARestart()
        {
            // The payload is one name=value pair.
            Pipe("setsettings", "MusicInternalBitrate=96000");
            // Stop waits until the port closes, so the Start that follows reaches a new process,
            // which can only know the bitrate from the saved settings.
            F.Stop();
            F.Start();
            string settings = Pipe("getsettings", null);
            Assert.Contains("<MusicInternalBitrate>96000</MusicInternalBitrate>", settings);
            // A setting not named in the payload keeps its earlier value.
            Assert.Contains("<CacheSize>1500</CacheSize>", settings);
        }
    }
}
