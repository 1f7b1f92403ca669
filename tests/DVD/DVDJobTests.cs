/*
 * Runs the DVD title info job, the validator, the PGC demuxer and the DVD decoder settings against
 * the discs DVDDiscs builds, and checks the results against what those discs were built with. Each
 * test opens its own DVDVideoDisc. Files the tests write go to named subfolders or files of the
 * shared build folder. Durations are compared after rounding to whole seconds, so small timing
 * offsets from encoding still pass.
 */
using System;
using System.IO;
using System.Linq;
using ValleTec.Core;
using ValleTec.Encoding;
using ValleTec.UDF.DVD;
using ValleTec.UDF.DVD.IFO;
using Xunit;

namespace ValleTec.Tests.DVD
{
    public class DVDJobTests
    {
        [Fact]
        public void TitleInfoJobListsTitlesAndPicksMainMovie()
        {
            var job = new DVDTitleInfoJob();
            job.InputPath = DVDDiscs.MenuDisc;
            job.Disc = new DVDVideoDisc();
            Assert.Null(DVDDiscs.RunJob(job));

            Assert.Equal(2, job.Titles.Length);
            // The precision argument 0 rounds both values to whole seconds before comparing them.
            Assert.Equal(2, job.Titles[0].Duration.TotalSeconds, 0);
            Assert.Equal(8, job.Titles[1].Duration.TotalSeconds, 0);
            // the 8 s title is more than three times the 2 s one
            Assert.Equal(1, job.MainMovieIndex);
            // Cast throws if any title is not a DVDTitleInfoEx, so this loop also checks the
            // runtime type of every title.
            foreach (var title in job.Titles.Cast<DVDTitleInfoEx>())
            {
                Assert.True(title.IsNTSC);
                Assert.True(title.IsWidescreen);
                Assert.Single(title.AudioInfo);
                Assert.Equal(0x80, title.AudioInfo[0].AudioID);
                Assert.Equal(2, title.AudioInfo[0].ChannelCount);
            }
            Assert.False(string.IsNullOrEmpty(job.Disc.DiscID));
            // The volume name is expected to be the name of the disc's output folder.
            Assert.Equal("menudisc", job.Disc.VolumeName);
        }

        [Fact]
        public void TitleInfoJobNamesAWideSubtitleFromItsOwnAttributes()
        {
            var job = new DVDTitleInfoJob();
            job.InputPath = DVDDiscs.WideDisc;
            job.Disc = new DVDVideoDisc();
            Assert.Null(DVDDiscs.RunJob(job));

            var subtitle = Assert.Single(job.Titles[0].SubtitleInfo);
            // The expected name comes from the same helper applied to the "fr" language code, so
            // the test checks where the name comes from, not how it is worded. Stream 0x21 is the
            // second subpicture stream.
            Assert.Equal(SubtitleAttributes.GetSubtitleDescription(new byte[] { (byte)'f', (byte)'r' }), subtitle.Name);
            Assert.Equal(0x21, subtitle.SubtitleID);
        }

        [Fact]
        public void ValidatorPressesMenuButtonsAndReachesBothTitles()
        {
            var disc = new DVDVideoDisc();
            disc.Open(DVDDiscs.MenuDisc);
            new DVDValidator(disc, new DVDValidatorState()).Validate();

            Assert.True(disc.Titlesets[1].Touched);
            // The first PGC of the first language unit is the manager menu.
            PGC menu = disc.Menu.IFO.VMGM_PGCI_UT.LanguageUnits[0].LanguageUnit.PGCs[0];
            Assert.True(menu.Touched);
            // Every cell of both title PGCs must be touched, which is only possible if both button
            // commands were followed.
            foreach (PGC pgc in disc.Titlesets[1].IFO.VTS_PGCITI.PGCs)
                Assert.All(pgc.CellPlayback, cell => Assert.True(cell.Touched));
        }

        [Fact]
        public void ValidatorRunsTheCommandOfALaterCell()
        {
            var disc = new DVDVideoDisc();
            disc.Open(DVDDiscs.CellsDisc);
            PGC first = disc.Titlesets[1].IFO.VTS_PGCITI.PGCs[0];
            // The second cell points to command 2, the jump, which comes after the first cell's
            // g3=1.
            Assert.Equal(2, first.CellPlayback[1].CommandIndex);

            new DVDValidator(disc, new DVDValidatorState()).Validate();

            // title 2 is only reached through the second cell's command
            Assert.All(disc.Titlesets[1].IFO.VTS_PGCITI.PGCs[1].CellPlayback, cell => Assert.True(cell.Touched));
        }

        [Fact]
        public void DemuxWritesTheTitleVideoAndAudio()
        {
            var disc = new DVDVideoDisc();
            disc.Open(DVDDiscs.MenuDisc);
            string output = Path.Combine(DVDDiscs.Folder, "demux");
            Directory.CreateDirectory(output);

            // PGCIndex 1 is the second PGC, the 8 s title, and AudioIndex 0 is its only audio
            // track.
            var item = new DemuxPGCProgressItem(null);
            item.OutputPath = output;
            item.DVDDisc = disc;
            item.TitlesetIndex = 1;
            item.PGCIndex = 1;
            item.AudioIndex = 0;
            var job = new ProgressItemJob();
            job.ProgressItems = new ProgressItem[] { item };
            Assert.Null(DVDDiscs.RunJob(job));

            Assert.Equal("mpeg2video", DVDDiscs.Probe(item.VideoPath, "stream=codec_name"));
            Assert.Equal("720", DVDDiscs.Probe(item.VideoPath, "stream=width"));
            Assert.Equal("ac3", DVDDiscs.Probe(item.AudioPath, "stream=codec_name"));
            Assert.Equal("2", DVDDiscs.Probe(item.AudioPath, "stream=channels"));
            // The demuxed audio must last as long as the title, 8 s after rounding.
            Assert.Equal(8, double.Parse(DVDDiscs.Probe(item.AudioPath, "format=duration"), System.Globalization.CultureInfo.InvariantCulture), 0);
            // every AC3 frame begins with the sync word: a wrong payload offset breaks it
            byte[] ac3 = File.ReadAllBytes(item.AudioPath);
            Assert.Equal(0x0B, ac3[0]);
            Assert.Equal(0x77, ac3[1]);
        }

        /// <summary>
        /// Title 1 of TracksDisc (single audio mode picks the en track 0x81) decoded through
        /// DVDDecoderSettings to an h264 MP4, returned as the raw bytes ffmpeg makes of it with the
        /// given output options.
        /// </summary>
        static byte[] DecodeTracksTitle(bool bake, string output)
        {
            var info = new DVDTitleInfoJob();
            info.InputPath = DVDDiscs.TracksDisc;
            info.Disc = new DVDVideoDisc();
            // Single audio mode makes the job keep one audio track, the en track 0x81.
            info.IsSingleAudioMode = true;
            Assert.Null(DVDDiscs.RunJob(info));
            var encode = new FileEncoderSettings();
            encode.LoadOutputDevice(OutputDevice.DeserializeFromResource("h264"));
            // Including the bake flag in the name keeps the two decode tests from overwriting each
            // other's file, for example tracks-True.mp4.
            encode.OutputPath = Path.Combine(DVDDiscs.Folder, "tracks-" + bake + ".mp4");
            var convert = new SimpleConvertProgressItem();
            convert.DecodeSettings = new DVDDecoderSettings(info.Disc, (DVDTitleInfoEx)info.Titles[0], bake);
            convert.EncodeSettings = encode;
            var job = new ProgressItemJob();
            job.ProgressItems = new ProgressItem[] { convert };
            Assert.Null(DVDDiscs.RunJob(job));
            // ffmpeg re-reads the encoded MP4 with the caller's options and writes raw bytes
            // beside it.
            DVDDiscs.Run("ffmpeg", "-v error -y -i \"" + encode.OutputPath + "\" " + output + " \"" + encode.OutputPath + ".raw\"", DVDDiscs.Folder);
            return File.ReadAllBytes(encode.OutputPath + ".raw");
        }

        [Fact]
        public void DecoderSettingsDecodeTheChosenAudioTrack()
        {
            // Mono signed 16-bit little-endian PCM, so each sample is two bytes.
            byte[] pcm = DecodeTracksTitle(false, "-vn -ac 1 -f s16le");
            long sum = 0;
            // Rebuilds each little-endian sample and adds its magnitude; for example, bytes 0x00
            // 0x10 give 4096. The sum divided by the sample count is the mean absolute level,
            // about 2600 for a sine peaking at 4096.
            for (int i = 0; i + 1 < pcm.Length; i += 2)
                sum += Math.Abs((short)(pcm[i] | pcm[i + 1] << 8));
            // 0x81 is the 880 Hz tone (an eighth of full scale); 0x80 is silent
            Assert.InRange(sum / (pcm.Length / 2), 1000, 32768);
        }

        [Fact]
        public void DecoderSettingsBakeTheChosenSubtitleIntoThePicture()
        {
            // at 1.5 s, inside the subtitle's upper white box (testsrc alone is about 125 there)
            byte[] luma = DecodeTracksTitle(true, "-ss 1.5 -frames:v 1 -vf scale=720:480,crop=180:40:110:110,format=gray -f rawvideo");
            Assert.InRange(luma.Average(b => b), 200, 255);
        }
    }
}
