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
    public class BluRayConvertJobTests
    {
        [Fact]
        public void ConvertJob_ConvertsATitleToAFileOfItsDuration()
        {
            string folder = BluRayMedia.NewFolder();
            string source = BluRayMedia.MakeDisc(folder, 2);
            var disc = new BluRayVideoDisc();
            disc.Open(source);
            PlayListInfo playlist = disc.Playlists[0];
            var title = new BlurayTitleInfo();
            title.Name = "Title 1";
            title.PlaylistIndex = 0;
            title.Title = 1;
            title.Duration = playlist.Duration;
            title.ByteSize = playlist.PlayList.PlayList.Sum(i => i.ClipFileSize);
            title.Resolution = new System.Windows.Size(1280, 720);
            title.AudioInfo = new[] { new TitleAudioInfo() };

            string output = Path.Combine(folder, "converted");
            Directory.CreateDirectory(output);
            var job = new BluRayConvertJob();
            job.Disc = disc;
            job.OutputFolder = output;
            job.Device = OutputDevice.DeserializeFromResource("mpeg4");
            job.WidescreenResolution = new Resolution(320, 180);
            job.FullscreenResolution = new Resolution(320, 240);
            job.VideoBitrate = 400000;
            job.AudioBitrate = 96000;
            job.IsMovieOnly = true;
            job.Items = new[] { title };
            job.Filenames = new[] { "movie" };
            job.ImportMode = true;
            job.RunAndWait();

            Assert.Null(job.ErrorMessage);
            string file = Directory.GetFiles(output).Single();
            Assert.InRange(BluRayMedia.Duration(file), playlist.Duration.TotalSeconds - 0.3, playlist.Duration.TotalSeconds + 0.3);
            Assert.Equal(source, disc.DiscPath);
        }
    }
}
