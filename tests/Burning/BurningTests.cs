/*
 * Burns, images and copies through the burner classes against file-backed drives and checks the
 * results with external disc tools. Each test first sets the drives through the shared BurnDrives
 * fixture, then opens a burner and selects a drive with Open. It does the work and closes the
 * burner in a finally block, so a failed assert leaves no burner open. Outputs are checked
 * afterwards with isoinfo and udfinfo, or compared byte for byte with a drive's backing file. The
 * Burning collection runs these tests one at a time, since the drive setting is a single
 * process-wide environment variable.
 */
using System;
using System.IO;
using System.Linq;
using SolteLin.Burner;
using ValleTec.Burning;
using Xunit;
using static ValleTec.Tests.Burning.BurnDrives;

namespace ValleTec.Tests.Burning
{
    [Collection("Burning")]
    public class BurningTests : IClassFixture<BurnDrives>
    {
        private readonly BurnDrives m_Drives;

        /// <summary>
        /// xUnit passes in the one BurnDrives instance shared by every test of this class; its temp
        /// folder holds all sources, images and backing files.
        /// </summary>
        public BurningTests(BurnDrives drives)
        {
            m_Drives = drives;
        }

        [Fact]
        public void DataBurnJobBurnsFolderToDrive()
        {
            // An empty byte array gives a blank medium, and the returned backing file of drive 0
            // is where the burn lands.
            string drive = m_Drives.SetDrives(Drive("DvdPlusR", new byte[0]))[0];
            byte[] binary;
            string source = m_Drives.MakeSourceFolder(out binary);
            FolderDataBurner burner = Open<FolderDataBurner>(0);
            try
            {
                var settings = new DataBurnerSettings();
                settings.DataRoot = burner.GetTree(source);
                settings.VolumeName = "BURNTEST";
                var job = new DataBurnJob();
                job.CyvevioBurner = burner;
                job.CyvevioBurnerSettings = settings;

                Assert.Equal("completed", RunJob(job));
            }
            finally
            {
                burner.Close();
            }

            // The volume name must appear both in the ISO 9660 descriptor and as the UDF label, so
            // the burn has to write both file systems.
            Assert.Contains("Volume id: BURNTEST", Tool("isoinfo", "-d -i \"" + drive + "\""));
            Assert.Contains("label=BURNTEST", Tool("udfinfo", "\"" + drive + "\""));
            string files = Tool("isoinfo", "-f -i \"" + drive + "\"");
            // In the plain ISO 9660 tree, names are upper case with a ;1 version and directory
            // names are cut to eight characters, so Sub Folder is found as SUB_FOLD.
            Assert.Contains("/README.TXT;1", files);
            Assert.Equal(binary, IsoFile(drive, "/SUB_FOLD/DATA.BIN;1"));
        }

        [Fact]
        public void DataBurnJobBurnsToIsoFile()
        {
            m_Drives.SetDrives(Drive("DvdPlusR", new byte[0]));
            byte[] binary;
            string source = m_Drives.MakeSourceFolder(out binary);
            string iso = Path.Combine(m_Drives.Folder, "data.iso");
            // Index 1024 is an image target rather than a drive; with BurnToIso set, the output
            // goes to ISOPath.
            FolderDataBurner burner = Open<FolderDataBurner>(1024);
            try
            {
                var settings = new DataBurnerSettings();
                settings.DataRoot = burner.GetTree(source);
                settings.ImageType = ImageType.Joliet;
                var job = new DataBurnJob();
                job.CyvevioBurner = burner;
                job.CyvevioBurnerSettings = settings;
                job.BurnToIso = true;
                job.ISOPath = iso;
                settings.VolumeName = "Iso Label";

                Assert.Equal("completed", RunJob(job));
            }
            finally
            {
                burner.Close();
            }

            Assert.Contains("Volume id: Iso Label", Tool("isoinfo", "-d -i \"" + iso + "\""));
            // -J lists the Joliet tree, which keeps the original case, spaces and long names.
            string files = Tool("isoinfo", "-J -f -i \"" + iso + "\"");
            Assert.Contains("/readme.txt", files);
            Assert.Contains("/Sub Folder/data.bin", files);
        }

        [Fact]
        public void DVDVideoBurnerWritesVideoTsAsDvdVideoImage()
        {
            m_Drives.SetDrives(Drive("DvdPlusR", new byte[0]));
            string dvd = Path.Combine(m_Drives.Folder, "dvd-" + Guid.NewGuid().ToString("N"));
            string mpg = Path.Combine(m_Drives.Folder, "title.mpg");
            // Makes a one-second NTSC DVD-compliant MPEG with a test picture and a tone as the
            // title source.
            Tool("ffmpeg", "-nostdin -v error -y -f lavfi -i testsrc=size=720x480:rate=30000/1001:d=1 -f lavfi -i sine=d=1:r=48000 -target ntsc-dvd \"" + mpg + "\"");
            Environment.SetEnvironmentVariable("VIDEO_FORMAT", "NTSC");
            // dvdauthor runs twice: first to add the title, then with -T to write the table of
            // contents. VIDEO_FORMAT, set above, gives it NTSC.
            Tool("dvdauthor", "-o \"" + dvd + "\" -t \"" + mpg + "\"");
            Tool("dvdauthor", "-o \"" + dvd + "\" -T");
            string iso = Path.Combine(m_Drives.Folder, "video.iso");

            DVDVideoBurner burner = Open<DVDVideoBurner>(1024);
            try
            {
                var settings = new DVDVideoBurnerSettings();
                settings.InputPath = dvd;
                settings.VolumeName = "MOVIE";
                settings.ToISO = true;
                settings.ISOPath = iso;
                burner.Burn(settings);
            }
            finally
            {
                burner.Close();
            }

            string files = Tool("isoinfo", "-f -i \"" + iso + "\"");
            Assert.Contains("/AUDIO_TS", files);
            Assert.Contains("/VIDEO_TS/VIDEO_TS.IFO;1", files);
            // The title's VOB must be copied unchanged into the image.
            Assert.Equal(File.ReadAllBytes(Path.Combine(dvd, "VIDEO_TS", "VTS_01_1.VOB")), IsoFile(iso, "/VIDEO_TS/VTS_01_1.VOB;1"));
            // The image must also carry the volume name as a UDF label.
            Assert.Contains("label=MOVIE", Tool("udfinfo", "\"" + iso + "\""));
        }

        [Fact]
        public void BurnIsoJobWritesImageToDrive()
        {
            // The image is made before the drives are set, because MakeIso needs only the fixture
            // folder.
            string iso = m_Drives.MakeIso("ISOJOB");
            string drive = m_Drives.SetDrives(Drive("DvdPlusR", new byte[0]))[0];
            IsoBurner burner = Open<IsoBurner>(0);
            try
            {
                var settings = new IsoBurnerSettings();
                settings.ImagePath = iso;
                var job = new BurnIsoJob();
                job.CyvevioBurner = burner;
                job.CyvevioBurnerSettings = settings;

                Assert.Equal("completed", RunJob(job));
            }
            finally
            {
                burner.Close();
            }

            // The blank backing file must end up identical to the ISO, with nothing added or
            // padded.
            Assert.Equal(File.ReadAllBytes(iso), File.ReadAllBytes(drive));
        }

        [Fact]
        public void ImageBurnerWritesImageToDrive()
        {
            string iso = m_Drives.MakeIso("IMAGE");
            // This test uses a sequential DVD-R drive, and MediaType is set to DVD before the
            // burn.
            string drive = m_Drives.SetDrives(Drive("DvdMinusRSeq", new byte[0]))[0];
            ImageBurner burner = Open<ImageBurner>(0);
            try
            {
                burner.MediaType = MediaType.DVD;
                var settings = new ImageBurnerSettings();
                settings.ImagePath = iso;
                burner.BurnImage(settings);
            }
            finally
            {
                burner.Close();
            }

            Assert.Equal(File.ReadAllBytes(iso), File.ReadAllBytes(drive));
        }

        [Fact]
        public void ImageCreatorReadsDriveBackToImage()
        {
            byte[] disc = File.ReadAllBytes(m_Drives.MakeIso("READBACK"));
            // The drive holds a written read-only DVD whose content is the ISO, so reading it back
            // must give the same bytes.
            m_Drives.SetDrives(Drive("DvdRom", disc));
            string image = Path.Combine(m_Drives.Folder, "readback.iso");
            ImageCreator creator = Open<ImageCreator>(0);
            try
            {
                var settings = new ImageCreatorSettings();
                settings.ImagePath = image;
                creator.CreateImage(settings);
                // After the read, the burner must report the medium as a DVD.
                Assert.Equal(MediaType.DVD, creator.MediaType);
            }
            finally
            {
                creator.Close();
            }

            Assert.Equal(disc, File.ReadAllBytes(image));
        }

        /// <summary>
        /// DiscCopyBurner reads a written disc (not only a blank one) and writes the image to a
        /// blank disc in another drive.
        /// </summary>
        [Fact]
        public void DiscCopyBurnerCopiesDiscThroughImage()
        {
            byte[] disc = File.ReadAllBytes(m_Drives.MakeIso("COPY"));
            // Two drives are set: E: (index 0) holds the written source disc and F: (index 1) a
            // blank DVD+R.
            string[] drives = m_Drives.SetDrives(Drive("DvdRom", disc), Drive("DvdPlusR", new byte[0]));
            string image = Path.Combine(m_Drives.Folder, "copy.iso");
            DiscCopyBurner burner = Open<DiscCopyBurner>(0);
            try
            {
                var read = new ImageCreatorSettings();
                read.ImagePath = image;
                burner.CreateImage(read);

                // The same burner switches to the blank drive between reading and writing, and the
                // image file carries the data across.
                burner.SelectDevice(1, true);
                var write = new ImageBurnerSettings();
                write.ImagePath = image;
                burner.BurnImage(write);
            }
            finally
            {
                burner.Close();
            }

            // Only the target's backing file is checked; it must equal the source disc.
            Assert.Equal(disc, File.ReadAllBytes(drives[1]));
        }

        /// <summary>
        /// The format step formats DVD+RW and erases DVD-RW and CD-RW; each ends empty.
        /// </summary>
        [Theory]
        [InlineData("DvdPlusRw")]
        [InlineData("CdRw")]
        public void FormatStepEmptiesRewritableMedium(string profile)
        {
            // The medium starts out holding an ISO, so the format step has data to remove.
            string drive = m_Drives.SetDrives(Drive(profile, File.ReadAllBytes(m_Drives.MakeIso("RW"))))[0];
            FormatBurner burner = Open<FormatBurner>(0);
            try
            {
                var item = new CyvevioFormatProgressItem();
                item.Burner = burner;
                item.OnStart();

                Assert.Null(item.ErrorMessage);
                Assert.True(burner.MediaIsBlank);
            }
            finally
            {
                burner.Close();
            }

            // A zero-length backing file is how an emptied medium shows up.
            Assert.Equal(0, new FileInfo(drive).Length);
        }

        [Fact]
        public void BurnToDriveWithoutMediumFailsWithNotReadyText()
        {
            // Null content creates no backing file, so the drive has no medium.
            m_Drives.SetDrives(Drive("DvdPlusR", null));
            byte[] binary;
            string source = m_Drives.MakeSourceFolder(out binary);
            FolderDataBurner burner = Open<FolderDataBurner>(0);
            try
            {
                var settings = new DataBurnerSettings();
                settings.DataRoot = burner.GetTree(source);
                var job = new DataBurnJob();
                job.CyvevioBurner = burner;
                job.CyvevioBurnerSettings = settings;

                Assert.Equal("errored", RunJob(job));
                // The job's error text must be exactly the burner's not-ready text.
                Assert.Equal(burner.DEVICE_NOT_READY_TEXT, job.ErrorMessage);
            }
            finally
            {
                burner.Close();
            }
        }

        /// <summary>
        /// The image targets select no device: writing an image there fails with NO_DEVICE.
        /// </summary>
        [Fact]
        public void IsoBurnerWithImageTargetFailsWithNoDevice()
        {
            m_Drives.SetDrives(Drive("DvdPlusR", new byte[0]));
            IsoBurner burner = Open<IsoBurner>(1024);
            try
            {
                var settings = new IsoBurnerSettings();
                // MakeIso sits inside the try block, so the burner is still closed if the image
                // tool fails.
                settings.ImagePath = m_Drives.MakeIso("NODEV");
                BurnerException ex = Assert.Throws<BurnerException>(() => burner.BurnImage(settings));
                Assert.Equal(Burner.NO_DEVICE, ex.Error);
            }
            finally
            {
                burner.Close();
            }
        }

        /// <summary>
        /// A failed enumeration does not block the next one.
        /// </summary>
        [Fact]
        public void EnumerateDevicesFailsAgainAfterFailure()
        {
            // Open is never called, so every enumeration must fail with BURNER_NOT_OPEN; two
            // rounds check that the first failure leaves the same state.
            var burner = new DataBurner();
            for (int i = 0; i < 2; i++)
            {
                BurnerException ex = Assert.Throws<BurnerException>(() => burner.EnumerateDevices());
                Assert.Equal(Burner.BURNER_NOT_OPEN, ex.Error);
            }
        }

        /// <summary>
        /// An engine error reaches the caller as a BurnerException with the facility's code.
        /// </summary>
        [Fact]
        public void ImageBurnerOnWrittenDiscFailsWithDiscCopyError()
        {
            string iso = m_Drives.MakeIso("FULL");
            // The target drive already holds the image's bytes, so it is not blank.
            m_Drives.SetDrives(Drive("DvdPlusR", File.ReadAllBytes(iso)));
            ImageBurner burner = Open<ImageBurner>(0);
            try
            {
                burner.MediaType = MediaType.DVD;
                var settings = new ImageBurnerSettings();
                settings.ImagePath = iso;
                // Assert.Throws requires the exact type BurnerDiscCopyException, and the message
                // must be the friendly text for DestinationDiscIsNotBlank.
                BurnerException ex = Assert.Throws<BurnerDiscCopyException>(() => burner.BurnImage(settings));
                Assert.Equal(Burner.DISCCOPY_ERROR, ex.Error);
                Assert.Equal(BurnerDiscCopyException.GetFriendlyErrorMessage((int)DiscCopyError.DestinationDiscIsNotBlank), ex.Message);
            }
            finally
            {
                burner.Close();
            }
        }
    }
}
