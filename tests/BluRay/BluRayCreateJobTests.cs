using System;
using System.IO;
using System.Linq;
using ValleTec.Burning;
using ValleTec.Tests.Burning;
using ValleTec.UDF.BluRay;
using Xunit;

namespace ValleTec.Tests.BluRay
{
    [Collection("Burning")]
    public class BluRayCreateJobTests : IDisposable
    {
        readonly BurnDrives m_Drives = new BurnDrives();

        public void Dispose()
        {
            m_Drives.Dispose();
        }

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
            m_Drives.SetDrives(BurnDrives.Drive("BdRSrm", new byte[0]));
            BluRayVideoBurner burner = BurnDrives.Open<BluRayVideoBurner>(1024);
            try
            {
                job.CyvevioBurner = burner;
                job.RunAndWait();
            }
            finally
            {
                burner.Close();
            }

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

            Assert.Contains("label=VTBLURAY", BluRayMedia.Run("udfinfo", "\"" + iso + "\""));
            string files = BluRayMedia.Run("isoinfo", "-f -i \"" + iso + "\"");
            Assert.Contains("/BDMV/STREAM/00000.M2T;1", files);
            Assert.Contains("/BDMV/PLAYLIST/00000.MPL;1", files);
        }
    }
}
