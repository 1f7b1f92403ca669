using System;
using System.Collections.Generic;
using System.IO;
using ValleTec.Burning;
using ValleTec.Core;
using ValleTec.Tests.Burning;
using ValleTec.UDF.DVD;
using ValleTec.UDF.DVD.IFO;
using Xunit;
using static ValleTec.Tests.Burning.BurnDrives;

namespace ValleTec.Tests.DVD
{
    /// <summary>
    /// DVD creation from a 10 s ffmpeg clip: encode, dvdauthor, region, then a folder or a burn to
    /// the burner stand-in's drive.
    /// </summary>
    [Collection("Burning")]
    public class DVDCreateTests : IClassFixture<BurnDrives>
    {
        private readonly BurnDrives m_Drives;

        public DVDCreateTests(BurnDrives drives)
        {
            m_Drives = drives;
        }

        string MakeInput()
        {
            // A GUID name keeps each test's input apart.
            string input = Path.Combine(m_Drives.Folder, "input-" + Guid.NewGuid().ToString("N") + ".mp4");
            // A 10 s 640x360 25 fps MPEG-4 clip, which is not DVD video, so the job has to encode
            // it.
            Tool("ffmpeg", "-nostdin -v error -y -f lavfi -i testsrc=size=640x360:rate=25:d=10 -f lavfi -i sine=d=10:r=44100 -c:v mpeg4 -c:a aac \"" + input + "\"");
            return input;
        }

        static DVDCreateJob NewJob(string input)
        {
            var job = new DVDCreateJob();
            job.InputFile = input;
            job.Duration = TimeSpan.FromSeconds(10);
            // 8 * 1024 * 1024 = 8,388,608 bytes.
            job.TargetSize = 8 * 1024 * 1024;
            return job;
        }

        [Fact]
        public void CreateJobAuthorsAVideoTSFolderWithChapters()
        {
            string output = Path.Combine(m_Drives.Folder, "created");
            var job = NewJob(MakeInput());
            // Chapter 0 is given on purpose, to check that it is dropped.
            job.Chapters = new List<int> { 0, 4, 8 };
            job.OutputPath = output;
            Assert.Equal("completed", RunJob(job));
            // authoring puts the chapter at 0 itself
            Assert.Equal(new List<int> { 4, 8 }, job.Chapters);

            var info = new DVDTitleInfoJob();
            info.InputPath = output;
            info.Disc = new DVDVideoDisc();
            Assert.Null(DVDDiscs.RunJob(info));
            Assert.Single(info.Titles);
            Assert.Equal(10, info.Titles[0].Duration.TotalSeconds, 0);
            Assert.Equal(0, info.MainMovieIndex);
            Assert.Equal(0x80, info.Titles[0].AudioInfo[0].AudioID);

            // chapters at 0, 4 and 8 s, none twice
            VTSIfo vts = info.Disc.Titlesets[1].IFO;
            Assert.Equal(3u, vts.VTS_PTT_SRPT.Titles[0].ChaptersCount);
            // One program per chapter; a repeated chapter at 0 would make this 4.
            Assert.Equal(3, vts.VTS_PGCITI.PGCs[0].ProgramCount);
            Assert.Equal(VideoStandard.NTSC, vts.VTSI_MAT.TitleVideoAttributes.Standard);
            // No override is set, so the mask is 0 and every region may play it.
            Assert.Equal(0, info.Disc.Menu.IFO.VMG_MAT.VMGRegionMask);
        }

        [Fact]
        public void CreateJobBurnsTheDVDToTheDrive()
        {
            // Element 0 is the drive's backing file, which is read with isoinfo and udfinfo after
            // the burn.
            string drive = m_Drives.SetDrives(Drive("DvdPlusR", new byte[0]))[0];
            string input = MakeInput();
            DVDVideoBurner burner = Open<DVDVideoBurner>(0);
            try
            {
                var job = NewJob(input);
                job.VolumeName = "MYDVD";
                job.DVDRegionOverride = 2;
                job.CyvevioBurner = burner;
                Assert.Equal("completed", RunJob(job));
            }
            finally
            {
                // Closed in finally, so a failed job does not leave the burner open.
                burner.Close();
            }

            // isoinfo lists ISO 9660 names with their ";1" version suffix.
            string files = Tool("isoinfo", "-f -i \"" + drive + "\"");
            Assert.Contains("/VIDEO_TS/VIDEO_TS.IFO;1", files);
            Assert.Contains("/VIDEO_TS/VTS_01_1.VOB;1", files);
            Assert.Contains("label=MYDVD", Tool("udfinfo", "\"" + drive + "\""));
            var vmg = new VMGIfo(IsoFile(drive, "/VIDEO_TS/VIDEO_TS.IFO;1"));
            // only region 2 may play it
            Assert.Equal(0xFD, vmg.VMG_MAT.VMGRegionMask);
            Assert.Equal(1, vmg.VMG_PTT_SRPT.TitleCount);
        }
    }
}
