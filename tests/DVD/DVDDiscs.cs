using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ValleTec.Core;
using Xunit;

namespace ValleTec.Tests.DVD
{
    /// <summary>
    /// DVDs made once per run with ffmpeg, spumux and dvdauthor:
    /// MenuDisc: a manager menu with two buttons (jump title 1, jump title 2) and one titleset
    /// holding title 1 (2 s clip) and title 2 (8 s clip, chapters at 0 and 4 s), both 16:9 NTSC;
    /// both titles call the menu when they end.
    /// CellsDisc: no menu; title 1 has two cells, the first with the command g3=1, the second with
    /// a jump to title 2.
    /// TracksDisc: no menu; title 1 (3 s) has the audio tracks 0x80 (fr, silent) and 0x81 (en, 880 Hz)
    /// and the en subtitle 0x20 (white boxes as hl.png) from 0.5 s to 2.5 s.
    /// WideDisc: the 16:9 tracks clip whose one subtitle (fr) is stream 0x21 in the wide mode.
    /// </summary>
    static class DVDDiscs
    {
        static readonly Lazy<string> s_Folder = new Lazy<string>(Build, LazyThreadSafetyMode.ExecutionAndPublication);

        public static string Folder { get { return s_Folder.Value; } }
        public static string MenuDisc { get { return Path.Combine(Folder, "menudisc"); } }
        public static string CellsDisc { get { return Path.Combine(Folder, "cellsdisc"); } }
        public static string TracksDisc { get { return Path.Combine(Folder, "tracksdisc"); } }
        public static string WideDisc { get { return Path.Combine(Folder, "widedisc"); } }
        public static string LongClip { get { return Path.Combine(Folder, "long.mpg"); } }

        public static void Run(string exe, string args, string workDir)
        {
            var info = new ProcessStartInfo(exe, args);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.WorkingDirectory = workDir;
            info.EnvironmentVariables["VIDEO_FORMAT"] = "NTSC";
            using (var p = Process.Start(info))
            {
                p.OutputDataReceived += (s, e) => { };
                p.BeginOutputReadLine();
                string err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, exe + " " + args + " failed: " + err);
            }
        }

        static void Clip(string dir, string name, int seconds)
        {
            Run("ffmpeg", string.Format("-v error -y -f lavfi -i testsrc=size=720x480:rate=30000/1001 -f lavfi -i sine=frequency=440:sample_rate=48000 -t {0} -target ntsc-dvd -aspect 16:9 -b:v 1500k -ac 2 {1}", seconds, name), dir);
        }

        static void ButtonImage(string dir, string name, string color)
        {
            Run("ffmpeg", "-v error -y -f lavfi -i color=c=black@0:s=720x480,format=rgba -f lavfi -i color=c=" + color + ":s=200x60,format=rgba " +
                "-filter_complex [0][1]overlay=100:100[a];[a][1]overlay=100:250,format=rgba -frames:v 1 " + name, dir);
        }

        static string Build()
        {
            string dir = Path.Combine(Path.GetTempPath(), "valletec-dvd-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Clip(dir, "long.mpg", 8);
            Clip(dir, "short.mpg", 2);

            Run("ffmpeg", "-v error -y -f lavfi -i color=c=blue:size=720x480:rate=30000/1001 -f lavfi -i anullsrc=r=48000:cl=stereo -t 1 -target ntsc-dvd -ac 2 menu.mpg", dir);
            ButtonImage(dir, "hl.png", "red");
            ButtonImage(dir, "sel.png", "yellow");
            File.WriteAllText(Path.Combine(dir, "spu.xml"), "<subpictures><stream><spu start=\"00:00:00.0\" force=\"yes\" highlight=\"hl.png\" select=\"sel.png\" autooutline=\"infer\" autoorder=\"rows\"/></stream></subpictures>");
            Run("sh", "-c \"spumux spu.xml < menu.mpg > menu_spu.mpg\"", dir);

            File.WriteAllText(Path.Combine(dir, "menu.xml"),
                "<dvdauthor dest=\"menudisc\"><vmgm><menus><pgc entry=\"title\"><button>jump title 1;</button><button>jump title 2;</button>" +
                "<vob file=\"menu_spu.mpg\" pause=\"inf\"/></pgc></menus></vmgm><titleset><titles>" +
                "<pgc><vob file=\"short.mpg\"/><post>call vmgm menu;</post></pgc>" +
                "<pgc><vob file=\"long.mpg\" chapters=\"0,00:00:04\"/><post>call vmgm menu;</post></pgc>" +
                "</titles></titleset></dvdauthor>");
            Run("dvdauthor", "-x menu.xml", dir);

            File.WriteAllText(Path.Combine(dir, "cells.xml"),
                "<dvdauthor dest=\"cellsdisc\"><vmgm/><titleset><titles>" +
                "<pgc><vob file=\"short.mpg\"><cell start=\"0\" end=\"1\" chapter=\"1\">g3=1;</cell><cell start=\"1\">jump title 2;</cell></vob><post>exit;</post></pgc>" +
                "<pgc><vob file=\"short.mpg\"/><post>exit;</post></pgc>" +
                "</titles></titleset></dvdauthor>");
            Run("dvdauthor", "-x cells.xml", dir);

            Run("ffmpeg", "-v error -y -f lavfi -i testsrc=size=720x480:rate=30000/1001 -f lavfi -i anullsrc=r=48000 -f lavfi -i sine=frequency=880:sample_rate=48000 " +
                "-map 0:v -map 1:a -map 2:a -t 3 -target ntsc-dvd -aspect 16:9 -b:v 1500k -ac 2 tracks.mpg", dir);
            ButtonImage(dir, "sub.png", "white");
            File.WriteAllText(Path.Combine(dir, "sub.xml"), "<subpictures><stream><spu start=\"00:00:00.50\" end=\"00:00:02.50\" image=\"sub.png\"/></stream></subpictures>");
            Run("sh", "-c \"spumux -s 0 sub.xml < tracks.mpg > tracks_spu.mpg\"", dir);
            File.WriteAllText(Path.Combine(dir, "tracks.xml"),
                "<dvdauthor dest=\"tracksdisc\"><vmgm/><titleset><titles><audio lang=\"fr\"/><audio lang=\"en\"/><subpicture lang=\"en\"/>" +
                "<pgc><vob file=\"tracks_spu.mpg\"/></pgc></titles></titleset></dvdauthor>");
            Run("dvdauthor", "-x tracks.xml", dir);

            Run("sh", "-c \"spumux -s 1 sub.xml < tracks.mpg > wide_spu.mpg\"", dir);
            File.WriteAllText(Path.Combine(dir, "wide.xml"),
                "<dvdauthor dest=\"widedisc\"><vmgm/><titleset><titles><video aspect=\"16:9\" widescreen=\"nopanscan\"/>" +
                "<subpicture lang=\"fr\"><stream id=\"0\" mode=\"letterbox\"/><stream id=\"1\" mode=\"widescreen\"/></subpicture>" +
                "<pgc><vob file=\"wide_spu.mpg\"/></pgc></titles></titleset></dvdauthor>");
            Run("dvdauthor", "-x wide.xml", dir);
            return dir;
        }

        /// <summary>
        /// Runs a job and waits for its end; returns its error message (null on success).
        /// </summary>
        public static string RunJob(Job job)
        {
            var done = new ManualResetEvent(false);
            job.JobCompleted += (s, e) => done.Set();
            job.JobErroredOut += (s, e) => done.Set();
            job.JobCanceled += (s, e) => done.Set();
            job.Run();
            Assert.True(done.WaitOne(TimeSpan.FromMinutes(5)), "the job did not end");
            return job.ErrorMessage;
        }

        /// <summary>
        /// ffprobe's value of one entry, e.g. "stream=codec_name".
        /// </summary>
        public static string Probe(string file, string entry)
        {
            var info = new ProcessStartInfo("ffprobe", "-v error -show_entries " + entry + " -of default=nw=1:nk=1 \"" + file + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (var p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output.Trim();
            }
        }
    }
}
