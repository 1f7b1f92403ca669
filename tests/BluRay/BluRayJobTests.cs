using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ValleTec.Core;
using ValleTec.Encoder;
using ValleTec.Encoding;
using ValleTec.UDF.BluRay;
using ValleTec.UDF.BluRay.Parsers;
using Xunit;

namespace ValleTec.Tests.BluRay
{
    /// <summary>
    /// Runs BluRayCreateJob once on a short clip, to an image; the tests read what it made.
    /// </summary>
    public class BluRayCreateFixture
    {
        public string Folder { get; private set; }
        public string Clip { get; private set; }
        public string IsoPath { get; private set; }
        public BluRayCreateJob Job { get; private set; }
        public string MuxFolder { get; private set; }

        public BluRayCreateFixture()
        {
            Folder = BluRayMedia.NewFolder();
            Clip = Path.Combine(Folder, "clip.mp4");
            BluRayMedia.Run("ffmpeg", "-v error -y -f lavfi -i testsrc=size=320x240:rate=24000/1001:duration=2 -f lavfi -i sine=frequency=440:sample_rate=48000:duration=2 " +
                "-c:v libx264 -preset ultrafast -pix_fmt yuv420p -c:a aac \"" + Clip + "\"");
            IsoPath = Path.Combine(Folder, "disc.iso");
            Job = new BluRayCreateJob();
            Job.InputFile = Clip;
            Job.Duration = TimeSpan.FromSeconds(2);
            Job.TargetSize = 4 * 1024 * 1024;
            Job.VolumeName = "VTBLURAY";
            Job.BurnToIso = true;
            Job.ISOPath = IsoPath;
            Job.RunAndWait();
            MuxFolder = Job.ProgressItems.OfType<GenerateBluRayVideoProgressItem>().Single().OutputFolder;
        }
    }

    public class BluRayJobTests : IClassFixture<BluRayCreateFixture>
    {
        readonly BluRayCreateFixture m_Created;

        public BluRayJobTests(BluRayCreateFixture created)
        {
            m_Created = created;
        }

        [Fact]
        public void CreateJob_MakesABlurayFolderWithTheMenuFilesAndAnImage()
        {
            Assert.Null(m_Created.Job.ErrorMessage);
            string bdmv = Path.Combine(m_Created.MuxFolder, "BDMV");
            Assert.Equal(ValleTec.UDF.BluRay.Properties.BDMVData.index, File.ReadAllBytes(Path.Combine(bdmv, "index.bdmv")));
            Assert.Equal(ValleTec.UDF.BluRay.Properties.BDMVData.MovieObject, File.ReadAllBytes(Path.Combine(bdmv, "MovieObject.bdmv")));

            string streams = BluRayMedia.Run("ffprobe", "-v error -show_entries stream=codec_name,width,height -of csv=p=0 \"" + Path.Combine(bdmv, "STREAM", "00000.m2ts") + "\"");
            Assert.Contains("h264,1920,1080", streams);
            Assert.Contains("ac3", streams);

            Assert.True(File.Exists(m_Created.IsoPath));
            string listing = BluRayMedia.Run("xorriso", "-indev \"" + m_Created.IsoPath + "\" -find / -type f");
            Assert.Contains("/BDMV/STREAM/00000.m2ts", listing);
            Assert.Contains("/BDMV/PLAYLIST/00000.mpls", listing);
        }

        [Fact]
        public void ConvertJob_ConvertsTheCreatedTitleToAFile()
        {
            var disc = new BluRayVideoDisc();
            disc.Open(m_Created.MuxFolder);
            PlayListInfo playlist = disc.Playlists[0];
            var title = new BlurayTitleInfo();
            title.Name = "Title 1";
            title.PlaylistIndex = 0;
            title.Title = 1;
            title.Duration = playlist.Duration;
            title.ByteSize = playlist.PlayList.PlayList.Sum(i => i.ClipFileSize);
            title.Resolution = new System.Windows.Size(1920, 1080);
            title.AudioInfo = new[] { new TitleAudioInfo() };

            string output = Path.Combine(m_Created.Folder, "converted");
            Directory.CreateDirectory(output);
            var job = new BluRayConvertJob();
            job.Disc = disc;
            job.OutputFolder = output;
            job.Device = OutputDevice.DeserializeFromResource("mpeg4");
            job.WidescreenResolution = new Resolution(320, 180);
            job.FullscreenResolution = new Resolution(320, 240);
            job.VideoBitrate = 400;
            job.AudioBitrate = 96;
            job.IsMovieOnly = true;
            job.Items = new[] { title };
            job.Filenames = new[] { "movie" };
            job.ImportMode = true;
            job.RunAndWait();

            Assert.Null(job.ErrorMessage);
            string file = Directory.GetFiles(output).Single();
            Assert.InRange(BluRayMedia.Duration(file), playlist.Duration.TotalSeconds - 0.3, playlist.Duration.TotalSeconds + 0.3);
            Assert.Equal(m_Created.MuxFolder.TrimEnd('/'), disc.DiscPath);
        }
    }

    public class BluRayPlaylistTests
    {
        static uint BE(byte[] b, int at)
        {
            return (uint)(b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]);
        }

        static void PutBE(byte[] b, int at, uint value, int bytes)
        {
            for (int i = 0; i < bytes; i++)
                b[at + i] = (byte)(value >> (8 * (bytes - 1 - i)));
        }

        static MPLS Read(string path)
        {
            var mpls = new MPLS();
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                mpls.from_file_input_stream(fs);
            return mpls;
        }

        [Fact]
        public void PlayListUpdate_TakesTheTimesAndVideoFormatFromTheClipInfo()
        {
            string disc = BluRayMedia.MakeDisc(BluRayMedia.NewFolder(), 2);
            string bdmv = Path.Combine(disc, "BDMV");
            string mplsPath = Path.Combine(bdmv, "PLAYLIST", "00000.mpls");
            MPLS before = Read(mplsPath);
            uint start = before.PlayList.PlayItems[0].INTime, end = before.PlayList.PlayItems[0].OUTTime;
            uint mark = before.PlayListMark.MarkTimeStamp[0];

            // The playlist of the clip before it was re-encoded: 0.1 s earlier, MPEG-2 1080i.
            before.PlayList.PlayItems[0].INTime = start - 4500;
            before.PlayList.PlayItems[0].OUTTime = end - 4500;
            before.PlayListMark.MarkTimeStamp[0] = mark - 4500;
            before.PlayList.PlayItems[0].STNTable.PrimaryVideoStreamAttributes[0].StreamCodingType = 0x02;
            before.PlayList.PlayItems[0].STNTable.PrimaryVideoStreamAttributes[0].VideoFormat = (byte)VideoFormat.i1080;
            before.WriteFile(mplsPath);

            var update = new PlayListUpdateProgressItem();
            update.BDMVPath = bdmv;
            update.ClipInfoDict = new Dictionary<string, BDClipInfo>
            {
                { "00000", new BDClipInfo("00000", Path.Combine(bdmv, "STREAM", "00000.m2ts"), 0, TimeSpan.FromSeconds(2)) },
            };
            update.OnStart();

            MPLS after = Read(mplsPath);
            Assert.Equal(start, after.PlayList.PlayItems[0].INTime);
            Assert.Equal(end, after.PlayList.PlayItems[0].OUTTime);
            Assert.Equal(mark, after.PlayListMark.MarkTimeStamp[0]);
            StreamAttributes video = after.PlayList.PlayItems[0].STNTable.PrimaryVideoStreamAttributes[0];
            Assert.Equal(0x1B, video.StreamCodingType);
            Assert.Equal((byte)VideoFormat.p720, video.VideoFormat);
        }

        [Fact]
        public void RipPlaylist_JoinsThePlaylistClipsIntoOneFile()
        {
            string folder = BluRayMedia.NewFolder();
            string disc = BluRayMedia.MakeDisc(folder, 2);
            string second = BluRayMedia.MakeDisc(Path.Combine(folder, "second"), 1);
            string stream = Path.Combine(disc, "BDMV", "STREAM");
            File.Copy(Path.Combine(second, "BDMV", "STREAM", "00000.m2ts"), Path.Combine(stream, "00001.m2ts"));

            // The playlist gets a second play item, for clip 00001.
            string mplsPath = Path.Combine(disc, "BDMV", "PLAYLIST", "00000.mpls");
            byte[] mpls = File.ReadAllBytes(mplsPath);
            int playList = (int)BE(mpls, 8), itemStart = playList + 10;
            int itemLength = (mpls[itemStart] << 8 | mpls[itemStart + 1]) + 2;
            byte[] item = mpls.Skip(itemStart).Take(itemLength).ToArray();
            Encoding.ASCII.GetBytes("00001").CopyTo(item, 2);
            byte[] twoItems = mpls.Take(itemStart + itemLength).Concat(item).Concat(mpls.Skip(itemStart + itemLength)).ToArray();
            PutBE(twoItems, 12, BE(mpls, 12) + (uint)itemLength, 4);
            PutBE(twoItems, playList, BE(mpls, playList) + (uint)itemLength, 4);
            PutBE(twoItems, playList + 6, 2, 2);
            File.WriteAllBytes(mplsPath, twoItems);

            var bd = new BluRayVideoDisc();
            bd.Open(disc);
            var rip = new RipBlurayPlaylistProgressItem();
            rip.Disc = bd;
            rip.BlurayTitle = new BlurayTitleInfo { PlaylistIndex = 0 };
            rip.OutputPath = Path.Combine(folder, "rip.m2ts");
            rip.OnStart();

            byte[] expected = File.ReadAllBytes(Path.Combine(stream, "00000.m2ts")).Concat(File.ReadAllBytes(Path.Combine(stream, "00001.m2ts"))).ToArray();
            Assert.Equal(expected, File.ReadAllBytes(rip.OutputPath));
            Assert.Equal(expected.Length, rip.CurrentBytes);
        }
    }
}
