using System;
using System.IO;
using ValleTec.Core;
using ValleTec.Encoding;
using ValleTec.UDF.DVD;
using ValleTec.UDF.DVD.IFO;
using Xunit;

namespace ValleTec.Tests.DVD
{
    /// <summary>
    /// The authoring steps write their files through TempManager, which other tests clear: these
    /// run alone.
    /// </summary>
    [CollectionDefinition("DVD authoring", DisableParallelization = true)]
    public class DVDAuthoringCollection
    {
    }

    [Collection("DVD authoring")]
    public class DVDAuthoringTests
    {
        [Fact]
        public void AuthorAndRegionStepsMakeAVideoTSFolder()
        {
            // Written under the folder that DVDDiscs builds once per run.
            string output = Path.Combine(DVDDiscs.Folder, "authored");
            var author = new DVDAuthorProgressItem(null);
            author.InputPath = DVDDiscs.LongClip;
            author.OutputPath = output;
            // Chapters at 3 and 6 s plus the one authoring adds at 0 give the three chapters
            // checked below.
            author.Chapters.Add(3);
            author.Chapters.Add(6);
            author.IsWidescreen = true;
            author.IsNTSC = true;
            var region = new OverrideRegionProgressItem();
            region.DVDPath = FileUtil.FixFolderPath(output);
            region.RegionOverride = 2;
            var job = new ProgressItemJob();
            job.ProgressItems = new ProgressItem[] { author, region };
            // The steps run in order, so the region step edits the folder that was just authored.
            // A null result means success.
            Assert.Null(DVDDiscs.RunJob(job));

            var disc = new DVDVideoDisc();
            disc.Open(output);
            VTSIfo vts = disc.Titlesets[1].IFO;
            Assert.Equal(3u, vts.VTS_PTT_SRPT.Titles[0].ChaptersCount);
            Assert.Equal(VideoAspectRatio.Widescreen_16x9, vts.VTSI_MAT.TitleVideoAttributes.Aspect);
            // The long clip is 8 s; precision 0 compares whole seconds.
            Assert.Equal(8, vts.VTS_PGCITI.PGCs[0].PlaybackTime.TotalSeconds, 0);
            // only region 2 may play it, in the IFO and its backup
            Assert.Equal(0xFD, disc.Menu.IFO.VMG_MAT.VMGRegionMask);
            Assert.Equal(0xFD, new VMGIfo(Path.Combine(output, "VIDEO_TS", "VIDEO_TS.BUP")).VMG_MAT.VMGRegionMask);
        }

        [Fact]
        public void SpuMuxAddsTheMenuButtonsSubpicture()
        {
            string dir = DVDDiscs.Folder;
            var item = new SpuMuxProgressItem(null);
            // The button images that DVDDiscs drew for the menu disc.
            item.HightlightFilePath = Path.Combine(dir, "hl.png");
            item.SelectFilePath = Path.Combine(dir, "sel.png");
            item.InputMenuFilePath = Path.Combine(dir, "menu.mpg");
            item.OutputMenuFilePath = Path.Combine(dir, "spumux-out.mpg");
            item.XMLFile = Path.Combine(dir, "spumux-item.xml");
            item.BatchFile = Path.Combine(dir, "spumux-item.bat");
            // menu.mpg is 1 s long.
            item.MenuDuration = TimeSpan.FromSeconds(1);
            var job = new ProgressItemJob();
            job.ProgressItems = new ProgressItem[] { item };
            Assert.Null(DVDDiscs.RunJob(job));

            // spumux leaves the buttons as a dvd_subtitle stream beside the video.
            Assert.Contains("dvd_subtitle", DVDDiscs.Probe(item.OutputMenuFilePath, "stream=codec_name"));
        }

        [Fact]
        public void DecoderSettingsConvertATitleToAFile()
        {
            // The disc has to be read first; Titles[1] is its 8 s title.
            var info = new DVDTitleInfoJob();
            info.InputPath = DVDDiscs.MenuDisc;
            info.Disc = new DVDVideoDisc();
            Assert.Null(DVDDiscs.RunJob(info));

            string output = Path.Combine(DVDDiscs.Folder, "title2.mp4");
            var encode = new FileEncoderSettings();
            encode.LoadOutputDevice(OutputDevice.DeserializeFromResource("mpeg4"));
            encode.OutputPath = output;
            var convert = new SimpleConvertProgressItem();
            convert.DecodeSettings = new DVDDecoderSettings(info.Disc, (DVDTitleInfoEx)info.Titles[1], false);
            convert.EncodeSettings = encode;
            var job = new ProgressItemJob();
            job.ProgressItems = new ProgressItem[] { convert };
            Assert.Null(DVDDiscs.RunJob(job));

            // Replace drops the \r when ffprobe ends lines with CRLF. The video stream is listed
            // before the audio stream.
            Assert.Equal("mpeg4\naac", DVDDiscs.Probe(output, "stream=codec_name").Replace("\r", ""));
            // InvariantCulture parses ffprobe's dot decimal under any current culture.
            Assert.Equal(8, double.Parse(DVDDiscs.Probe(output, "format=duration"), System.Globalization.CultureInfo.InvariantCulture), 0);
        }
    }
}
