/*
 * Checks that ripping a Blu-ray playlist writes its clips back to back into one output file. A
 * test disc is made whose playlist 0 joins clips 00000 and 00001, and the rip item is pointed at
 * that playlist and run directly through OnStart. The output must then equal the two clip files
 * joined in order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ValleTec.UDF.BluRay;
using ValleTec.UDF.BluRay.Parsers;
using Xunit;
using CodingType = ValleTec.UDF.BluRay.CodingType;
using VideoFormat = ValleTec.UDF.BluRay.VideoFormat;

namespace ValleTec.Tests.BluRay
{
    public class BluRayPlaylistTests
    {
        [Fact]
        public void RipPlaylist_JoinsThePlaylistClipsIntoOneFile()
        {
            string folder = BluRayMedia.NewFolder();
            string disc = BluRayMedia.MakeJoinedDisc(folder, 2, 1);
            string stream = Path.Combine(disc, "BDMV", "STREAM");

            var bd = new BluRayVideoDisc();
            bd.Open(disc);
            var rip = new RipBlurayPlaylistProgressItem();
            rip.Disc = bd;
            rip.BlurayTitle = new BlurayTitleInfo { PlaylistIndex = 0 };
            rip.OutputPath = Path.Combine(folder, "rip.m2ts");
            // The expected bytes are clip 00000 followed by clip 00001, the order in which
            // playlist 0 plays them.
            byte[] expected = File.ReadAllBytes(Path.Combine(stream, "00000.m2ts")).Concat(File.ReadAllBytes(Path.Combine(stream, "00001.m2ts"))).ToArray();
            // an earlier, longer rip at the output path is replaced, not overwritten in part
            File.WriteAllBytes(rip.OutputPath, new byte[expected.Length + 4096]);
            rip.OnStart();

            Assert.Equal(expected, File.ReadAllBytes(rip.OutputPath));
            // CurrentBytes must end at the joined length, not at the length of the larger stale
            // file.
            Assert.Equal(expected.Length, rip.CurrentBytes);
        }
    }
}
