/*
 * Opens the menu disc's IFO files and checks each table's fields against what dvdauthor was given.
 * It then edits fields in several tables, saves them, reads them back and checks the edits, and it
 * reads the version byte on its own. The edits change only the objects loaded in memory and the
 * files written under "edited"; the built disc is never changed.
 */
using System;
using System.IO;
using ValleTec.UDF.DVD;
using ValleTec.UDF.DVD.IFO;
using Xunit;

namespace ValleTec.Tests.DVD
{
    public class IFOTableTests
    {
        [Fact]
        public void TablesReadBackWhatDvdauthorWrote()
        {
            var disc = new DVDVideoDisc();
            disc.Open(DVDDiscs.MenuDisc);
            VMGIfo vmg = disc.Menu.IFO;
            Assert.Equal("DVDVIDEO-VMG", vmg.VMG_MAT.VMGIdentifier);
            // The disc has one titleset that holds both titles.
            Assert.Equal(1, vmg.VMG_MAT.TitlesetCount);
            // the POS code follows the provider ID ("DVDAuthor ..."); dvdauthor leaves it zero
            Assert.Equal(new byte[8], vmg.VMG_MAT.POSCode);
            Assert.Equal(2, vmg.VMG_PTT_SRPT.TitleCount);
            // The second title entry points to title 2 of titleset 1, which has the two chapters
            // set by chapters="0,00:00:04".
            Assert.Equal(1, vmg.VMG_PTT_SRPT.Titles[1].Titleset);
            Assert.Equal(2, vmg.VMG_PTT_SRPT.Titles[1].Title);
            Assert.Equal(2, vmg.VMG_PTT_SRPT.Titles[1].ChapterCount);
            // The menu PGC was declared with entry="title", so its menu header is expected to be
            // of the top-level type.
            Assert.Equal(MenuType.TopLevel, vmg.VMGM_PGCI_UT.LanguageUnits[0].LanguageUnit.MenuHeaders[0].Type);

            VTSIfo vts = disc.Titlesets[1].IFO;
            Assert.Equal("DVDVIDEO-VTS", vts.VTSI_MAT.VTSIdentifier);
            VideoAttributes video = vts.VTSI_MAT.TitleVideoAttributes;
            Assert.Equal(VideoStandard.NTSC, video.Standard);
            // The 16:9 flag comes from the clips' -aspect 16:9.
            Assert.Equal(VideoAspectRatio.Widescreen_16x9, video.Aspect);
            Assert.Equal(VideoResolutions.NTSC_720x480, video.Resolution);
            Assert.Equal(1, vts.VTSI_MAT.TitleAudioAttributeCount);
            Assert.Equal(AudioCoding.AC3, vts.VTSI_MAT.TitleAudioAttributes[0].CodingMode);
            Assert.Equal(2, vts.VTSI_MAT.TitleAudioAttributes[0].Channels);
            Assert.Equal(0x80, vts.VTSI_MAT.TitleAudioAttributes[0].AudioStreamID);
            // MPEG-1 and MPEG-2 audio streams share the IDs from 0xC0
            vts.VTSI_MAT.TitleAudioAttributes[0].CodingMode = AudioCoding.MPEG2;
            // The stream ID follows the coding mode: after setting MPEG2 in memory it reads 0xC0
            // instead of 0x80.
            Assert.Equal(0xC0, vts.VTSI_MAT.TitleAudioAttributes[0].AudioStreamID);

            // the second title: two chapters, the second at program 2 of PGC 2
            Assert.Equal(2u, vts.VTS_PTT_SRPT.Titles[1].ChaptersCount);
            Assert.Equal(2, vts.VTS_PTT_SRPT.Titles[1].Chapters[1].PGCNumber);
            Assert.Equal(2, vts.VTS_PTT_SRPT.Titles[1].Chapters[1].PGNumber);
            PGC pgc = vts.VTS_PGCITI.PGCs[1];
            // Each chapter starts a program, so the two chapters give two programs.
            Assert.Equal(2, pgc.ProgramCount);
            Assert.Equal(8, pgc.PlaybackTime.TotalSeconds, 0);
            // The one post command is the "call vmgm menu" from menu.xml.
            Assert.Equal(1, pgc.CommandTable.PostCommandCount);
            // the command data holds the table's commands, 8 bytes each, and nothing after them
            PGCCommandTable commands = pgc.CommandTable;
            Assert.Equal(8 * (commands.PreCommandCount + commands.PostCommandCount + commands.CellCommandCount), commands.CommandTableData.Length);

            // the manager's copy of the titleset attributes, at offsets inside its own section
            VTS_ATRT_DataSection atrt = vmg.VMG_VTS_ATRT.TitleSetInfo[0];
            Assert.Equal(VideoAspectRatio.Widescreen_16x9, atrt.TitleVideoAttributes.Aspect);
            Assert.Equal(1, atrt.TitleAudioAttributeCount);
            Assert.Equal(AudioCoding.AC3, atrt.TitleAudioAttributes[0].CodingMode);
            Assert.Equal(2, atrt.TitleAudioAttributes[0].Channels);
        }

        [Fact]
        public void EditedTablesSavedAndReadAgainKeepTheEdits()
        {
            var disc = new DVDVideoDisc();
            disc.Open(DVDDiscs.MenuDisc);
            string output = Path.Combine(DVDDiscs.Folder, "edited");
            Directory.CreateDirectory(output);

            disc.Menu.IFO.VMG_MAT.VMGRegionMask = 0xFE;
            VTSIfo vts = disc.Titlesets[1].IFO;
            vts.VTS_PGCITI.PGCHeaders[0].ParentalIDMask = 0x1234;
            vts.VTSI_MAT.TitleAudioAttributes[0].Channels = 6;
            vts.VTS_PGCITI.PGCs[1].CellPlayback[0].StillTime = 5;
            // Index 0 saves the manager as VIDEO_TS.IFO and .BUP; the titleset below, with index
            // 1, is saved as VTS_01_0.IFO.
            disc.Menu.IFO.SaveIfo(output, 0);
            vts.SaveIfo(output, 1);

            var vmg = new VMGIfo(Path.Combine(output, "VIDEO_TS.IFO"));
            Assert.Equal(0xFE, vmg.VMG_MAT.VMGRegionMask);
            Assert.Equal(2, vmg.VMG_PTT_SRPT.TitleCount);
            // The backup file must match the IFO byte for byte.
            Assert.Equal(File.ReadAllBytes(Path.Combine(output, "VIDEO_TS.IFO")), File.ReadAllBytes(Path.Combine(output, "VIDEO_TS.BUP")));

            var saved = new VTSIfo(Path.Combine(output, "VTS_01_0.IFO"));
            Assert.Equal(0x1234, saved.VTS_PGCITI.PGCHeaders[0].ParentalIDMask);
            Assert.Equal(6, saved.VTSI_MAT.TitleAudioAttributes[0].Channels);
            // The channel edit must leave the coding mode read from the disc unchanged.
            Assert.Equal(AudioCoding.AC3, saved.VTSI_MAT.TitleAudioAttributes[0].CodingMode);
            Assert.Equal(5, saved.VTS_PGCITI.PGCs[1].CellPlayback[0].StillTime);
            // The StillTime edit in the same PGC must leave its program count intact.
            Assert.Equal(2, saved.VTS_PGCITI.PGCs[1].ProgramCount);

            // a title imported into an empty title table is there when the table is read again
            var empty = new VMG_PTT_SRPT_DataTable(new MemoryStream(new byte[] { 0, 0, 0, 0, 0, 0, 0, 7 }), 0);
            empty.Import(vmg.VMG_PTT_SRPT.Titles[1]);
            // Reading DataBuffer again shows that Import updated the serialised bytes, not only
            // the Titles list.
            var reread = new VMG_PTT_SRPT_DataTable(new MemoryStream(empty.DataBuffer), 0);
            Assert.Single(reread.Titles);
            Assert.Equal(2, reread.Titles[0].Title);
        }

        [Fact]
        public void VersionNumberIsMajorDotMinor()
        {
            byte[] ifo = File.ReadAllBytes(Path.Combine(DVDDiscs.MenuDisc, "VIDEO_TS", "VIDEO_TS.IFO"));
            // The high nibble is the major version and the low nibble the minor, so 0x12 reads as
            // 1.2.
            ifo[0x21] = 0x12;
            Assert.Equal(1.2f, new VMGIfo(ifo).VMG_MAT.VersionNumber, 3);
        }
    }
}
