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
        static uint BE(byte[] b, int at)
        {
            return (uint)(b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]);
        }

        static void PutBE(byte[] b, int at, uint value, int bytes)
        {
            for (int i = 0; i < bytes; i++)
                b[at + i] = (byte)(value >> (8 * (bytes - 1 - i)));
        }

        [Fact]
        public void RipPlaylist_JoinsThePlaylistClipsIntoOneFile()
        {
            string folder = BluRayMedia.NewFolder();
            string disc = BluRayMedia.MakeDisc(folder, 2);
            string second = BluRayMedia.MakeDisc(Path.Combine(folder, "second"), 1);
            string stream = Path.Combine(disc, "BDMV", "STREAM");
            File.Copy(Path.Combine(second, "BDMV", "STREAM", "00000.m2ts"), Path.Combine(stream, "00001.m2ts"));

            // The playlist gets a second play item, for clip 00001.
            string mplsPath = Path.Combine(disc, "BDMV", "PLAYLIST", "00000.mpls");
            byte[] mpls = File.ReadAllBytes(mplsPath);
            int playList = (int)BE(mpls, 8), itemStart = playList + 10;
            int itemLength = (mpls[itemStart] << 8 | mpls[itemStart + 1]) + 2;
            byte[] item = mpls.Skip(itemStart).Take(itemLength).ToArray();
            System.Text.Encoding.ASCII.GetBytes("00001").CopyTo(item, 2);
            byte[] twoItems = mpls.Take(itemStart + itemLength).Concat(item).Concat(mpls.Skip(itemStart + itemLength)).ToArray();
            PutBE(twoItems, 12, BE(mpls, 12) + (uint)itemLength, 4);
            PutBE(twoItems, playList, BE(mpls, playList) + (uint)itemLength, 4);
            PutBE(twoItems, playList + 6, 2, 2);
            File.WriteAllBytes(mplsPath, twoItems);

            var bd = new BluRayVideoDisc();
            bd.Open(disc);
            var rip = new RipBlurayPlaylistProgressItem();
            rip.Disc = bd;
            rip.BlurayTitle = new BlurayTitleInfo { PlaylistIndex = 0 };
            rip.OutputPath = Path.Combine(folder, "rip.m2ts");
            rip.OnStart();

            byte[] expected = File.ReadAllBytes(Path.Combine(stream, "00000.m2ts")).Concat(File.ReadAllBytes(Path.Combine(stream, "00001.m2ts"))).ToArray();
            Assert.Equal(expected, File.ReadAllBytes(rip.OutputPath));
            Assert.Equal(expected.Length, rip.CurrentBytes);
        }
    }
}
