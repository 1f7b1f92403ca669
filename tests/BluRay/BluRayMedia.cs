using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using ValleTec.UDF.BluRay;

namespace ValleTec.Tests.BluRay
{
    /// <summary>
    /// Test media made at test time: clips from ffmpeg's lavfi sources and BDMV folders muxed from
    /// them by the suite's tsMuxeR step.
    /// </summary>
    internal static class BluRayMedia
    {
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "vt-bluray-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string Run(string exe, string arguments)
        {
            var psi = new ProcessStartInfo(exe, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (var p = Process.Start(psi))
            {
                var err = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new Exception(exe + " " + arguments + " failed: " + err.Result);
                return output;
            }
        }

        /// <summary>
        /// A transport stream with H.264 video on PID 0x1011 and AC3 audio on PID 0x1100, the
        /// tracks BluRayCreateJob hands to tsMuxeR.
        /// </summary>
        public static string MakeTransportStream(string folder, string name, double seconds)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            Run("ffmpeg", string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "-v error -y -f lavfi -i testsrc=size=1280x720:rate=24000/1001:duration={0} -f lavfi -i sine=frequency=440:sample_rate=48000:duration={0} " +
                "-c:v libx264 -preset ultrafast -g 24 -pix_fmt yuv420p -c:a ac3 -ac 2 -f mpegts -streamid 0:4113 -streamid 1:4352 \"{1}\"", seconds, path));
            return path;
        }

        /// <summary>
        /// A one-title BDMV folder in folder\disc made from a clip of the given length.
        /// </summary>
        public static string MakeDisc(string folder, double seconds)
        {
            string ts = MakeTransportStream(folder, "source.m2ts", seconds);
            string meta = Path.Combine(folder, "disc.meta");
            File.WriteAllText(meta, TsMuxeR.MUXOPT + "\r\n" +
                string.Format("V_MPEG4/ISO/AVC, \"{0}\", track=4113\r\nA_AC3, \"{0}\", track=4352\r\n", ts));
            string disc = Path.Combine(folder, "disc");
            var gen = new GenerateBluRayVideoProgressItem(Dispatcher.CurrentDispatcher);
            gen.TSMuxerDataFile = meta;
            gen.OutputFolder = disc;
            gen.OnStart();
            if (gen.ExitCode != 0)
                throw new Exception("tsMuxeR failed with " + gen.ExitCode);
            return disc;
        }

        static uint BE(byte[] b, int at)
        {
            return (uint)(b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]);
        }

        static void PutBE(byte[] b, int at, uint value, int bytes)
        {
            for (int i = 0; i < bytes; i++)
                b[at + i] = (byte)(value >> (8 * (bytes - 1 - i)));
        }

        /// <summary>
        /// The first play item of a playlist, with its length field.
        /// </summary>
        static byte[] PlayItem(byte[] mpls)
        {
            int start = (int)BE(mpls, 8) + 10;
            return mpls.Skip(start).Take((mpls[start] << 8 | mpls[start + 1]) + 2).ToArray();
        }

        /// <summary>
        /// A BDMV folder whose playlist 00000 plays a clip of the first length, then clip 00001 of
        /// the second (the play item of a second disc); each clip's time stamps start anew.
        /// </summary>
        public static string MakeJoinedDisc(string folder, double first, double second)
        {
            string disc = MakeDisc(folder, first);
            string other = MakeDisc(Path.Combine(folder, "second"), second);
            foreach (string file in new[] { "STREAM/00000.m2ts", "CLIPINF/00000.clpi" })
                File.Copy(Path.Combine(other, "BDMV", file), Path.Combine(disc, "BDMV", file.Replace("00000", "00001")));

            string mplsPath = Path.Combine(disc, "BDMV", "PLAYLIST", "00000.mpls");
            byte[] mpls = File.ReadAllBytes(mplsPath);
            byte[] item = PlayItem(File.ReadAllBytes(Path.Combine(other, "BDMV", "PLAYLIST", "00000.mpls")));
            System.Text.Encoding.ASCII.GetBytes("00001").CopyTo(item, 2);
            int playList = (int)BE(mpls, 8), itemEnd = playList + 10 + PlayItem(mpls).Length;
            byte[] twoItems = mpls.Take(itemEnd).Concat(item).Concat(mpls.Skip(itemEnd)).ToArray();
            PutBE(twoItems, 12, BE(mpls, 12) + (uint)item.Length, 4);
            PutBE(twoItems, playList, BE(mpls, playList) + (uint)item.Length, 4);
            PutBE(twoItems, playList + 6, 2, 2);
            File.WriteAllBytes(mplsPath, twoItems);
            return disc;
        }

        public static double Duration(string path)
        {
            string text = Run("ffprobe", "-v error -show_entries format=duration -of csv=p=0 \"" + path + "\"");
            return double.Parse(text.Trim(), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
