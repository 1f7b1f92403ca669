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
using CodingType = ValleTec.UDF.BluRay.CodingType;
using VideoFormat = ValleTec.UDF.BluRay.VideoFormat;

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
}
