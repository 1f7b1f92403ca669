// Stand-in for the burner SDK wrapper (SolteLin.Burner): checks a DVD-Video folder tree (VIDEO_TS)
// and gives the layout to burn: VIDEO_TS with its files in DVD-Video order, and AUDIO_TS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace SolteLin.Burner
{
    public class VideoDVD : IDisposable
    {
        public VideoDVDValidation Validation { get; set; }

        /// <summary>
        /// The layout built by SetImageLayout.
        /// </summary>
        public DataFile ImageLayout { get; private set; }

        public bool SetImageLayout(DataFile root)
        {
            ImageLayout = null;
            DataFile videoTs = root.Children.FirstOrDefault(c => c.IsDirectory && string.Equals(c.LongFilename, "VIDEO_TS", StringComparison.OrdinalIgnoreCase));
            if (videoTs == null) return Fail(VideoDVDError.VideoTsIfoAccessFailed, "VIDEO_TS folder not found");

            var files = videoTs.Children.Where(c => !c.IsDirectory).ToDictionary(c => c.LongFilename.ToUpperInvariant());
            DataFile ifo;
            if (!files.TryGetValue("VIDEO_TS.IFO", out ifo)) return Fail(VideoDVDError.VideoTsIfoAccessFailed, "VIDEO_TS.IFO not found");
            if (!IsSectorSized(ifo)) return Fail(VideoDVDError.VideoTsIfoBadSize, "VIDEO_TS.IFO size is not a whole number of sectors");

            // Each title set needs its IFO and at least one title VOB
            foreach (string name in files.Keys)
            {
                Match m = Regex.Match(name, @"^VTS_(\d\d)_0\.IFO$");
                if (!m.Success) continue;
                if (!IsSectorSized(files[name])) return Fail(VideoDVDError.VtsIfoBadSize, name + " size is not a whole number of sectors");
                if (!files.ContainsKey("VTS_" + m.Groups[1].Value + "_1.VOB")) return Fail(VideoDVDError.VtsVobNotFound, "VTS_" + m.Groups[1].Value + "_1.VOB not found");
            }
            if (Validation == VideoDVDValidation.Strict)
            {
                foreach (string name in files.Keys)
                {
                    Match m = Regex.Match(name, @"^VTS_(\d\d)_\d\.VOB$");
                    if (m.Success && !files.ContainsKey("VTS_" + m.Groups[1].Value + "_0.IFO"))
                        return Fail(VideoDVDError.VtsVobNotExpected, name + " has no title set IFO");
                }
            }

            // VIDEO_TS in DVD-Video order: video manager first, then each title set (IFO, VOBs, BUP)
            var ordered = files.Values.OrderBy(f => SortKey(f.LongFilename.ToUpperInvariant()), StringComparer.Ordinal).ToList();
            var layout = new DataFile { IsDirectory = true, LongFilename = root.LongFilename, FilePath = root.FilePath };
            var newVideoTs = new DataFile { IsDirectory = true, LongFilename = "VIDEO_TS", FilePath = "VIDEO_TS", FileTime = videoTs.FileTime };
            foreach (DataFile f in ordered) newVideoTs.Children.Add(f);
            layout.Children.Add(newVideoTs);
            DataFile audioTs = root.Children.FirstOrDefault(c => c.IsDirectory && string.Equals(c.LongFilename, "AUDIO_TS", StringComparison.OrdinalIgnoreCase))
                ?? new DataFile { IsDirectory = true, LongFilename = "AUDIO_TS", FilePath = "AUDIO_TS", FileTime = DateTime.Now };
            layout.Children.Add(audioTs);
            foreach (DataFile other in root.Children)
                if (other != videoTs && other != audioTs) layout.Children.Add(other);
            ImageLayout = layout;
            return true;
        }

        private static string SortKey(string name)
        {
            string ext = Path.GetExtension(name);
            int order = ext == ".IFO" ? 0 : ext == ".VOB" ? 1 : 2;
            return Path.GetFileNameWithoutExtension(name).Substring(0, Math.Min(6, name.Length)) + order + name;
        }

        private static bool IsSectorSized(DataFile file)
        {
            return File.Exists(file.FilePath) && new FileInfo(file.FilePath).Length % Device.SectorSize == 0;
        }

        private bool Fail(VideoDVDError error, string message)
        {
            Library.LastError = new ErrorInfo(ErrorFacility.VideoDVD, (int)error, message);
            return false;
        }

        public void Dispose()
        {
        }
    }
}
