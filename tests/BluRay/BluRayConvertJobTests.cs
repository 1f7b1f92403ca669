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
        /// <summary>
        /// BluRayConvertJob (ImportMode) of playlist 0 to an mpeg4 file; the file's duration.
        /// </summary>
        static double ConvertFirstTitle(string folder, BluRayVideoDisc disc)
        {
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
            return BluRayMedia.Duration(Directory.GetFiles(output).Single());
        }

        [Fact]
        public void ConvertJob_ConvertsATitleToAFileOfItsDuration()
        {
            string folder = BluRayMedia.NewFolder();
            string source = BluRayMedia.MakeDisc(folder, 2);
            var disc = new BluRayVideoDisc();
            disc.Open(source);
            double seconds = disc.Playlists[0].Duration.TotalSeconds;
            Assert.InRange(ConvertFirstTitle(folder, disc), seconds - 0.3, seconds + 0.3);
            Assert.Equal(source, disc.DiscPath);
        }

        [Fact]
        public void ConvertJob_JoinedClipsLastAsLongAsThePlaylist()
        {
            // 3 s, then 2 s whose time stamps start anew (BluRayDecoderSettings sets a
            // DiscontinuousThreshold): no repeated frames or silence at the join
            string folder = BluRayMedia.NewFolder();
            var disc = new BluRayVideoDisc();
            disc.Open(BluRayMedia.MakeJoinedDisc(folder, 3, 2));
            Assert.Equal(5, disc.Playlists[0].Duration.TotalSeconds, 1);
            Assert.InRange(ConvertFirstTitle(folder, disc), 4.9, 5.1);
        }
    }
}
