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
    public class BluRayCreateJobTests
    {
        [Fact]
        public void CreateJob_MakesABlurayFolderWithTheMenuFilesAndAnImage()
        {
            string folder = BluRayMedia.NewFolder();
            string clip = Path.Combine(folder, "clip.mp4");
            BluRayMedia.Run("ffmpeg", "-v error -y -f lavfi -i testsrc=size=320x240:rate=24000/1001:duration=2 -f lavfi -i sine=frequency=440:sample_rate=48000:duration=2 " +
                "-c:v libx264 -preset ultrafast -pix_fmt yuv420p -c:a aac \"" + clip + "\"");
            string iso = Path.Combine(folder, "disc.iso");
            var job = new BluRayCreateJob();
            job.InputFile = clip;
            job.Duration = TimeSpan.FromSeconds(2);
            job.TargetSize = 4 * 1024 * 1024;
            job.VolumeName = "VTBLURAY";
            job.BurnToIso = true;
            job.ISOPath = iso;
            job.RunAndWait();

            Assert.Null(job.ErrorMessage);
            string mux = job.ProgressItems.OfType<GenerateBluRayVideoProgressItem>().Single().OutputFolder;
            string bdmv = Path.Combine(mux, "BDMV");
            Assert.Equal(ValleTec.UDF.BluRay.Properties.BDMVData.index, File.ReadAllBytes(Path.Combine(bdmv, "index.bdmv")));
            Assert.Equal(ValleTec.UDF.BluRay.Properties.BDMVData.MovieObject, File.ReadAllBytes(Path.Combine(bdmv, "MovieObject.bdmv")));

            string streams = BluRayMedia.Run("ffprobe", "-v error -show_entries stream=codec_name,width,height -of csv=p=0 \"" + Path.Combine(bdmv, "STREAM", "00000.m2ts") + "\"");
            Assert.Contains("h264,1920,1080", streams);
            Assert.Contains("ac3", streams);
            var disc = new BluRayVideoDisc();
            disc.Open(mux);
            Assert.InRange(disc.Playlists[0].Duration.TotalSeconds, 1.7, 2.3);

            Assert.True(File.Exists(iso));
            Assert.Contains("VTBLURAY", BluRayMedia.Run("isoinfo", "-d -i \"" + iso + "\""));
        }
    }
}
