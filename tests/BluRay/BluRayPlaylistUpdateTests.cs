/*
 * Checks that the playlist update rewrites a playlist from the clip it points to. The test disc's
 * playlist is read, and its in time, out time, first mark and video attributes are set back to
 * older values and written out. PlayListUpdateProgressItem then runs on the BDMV folder and must
 * restore every time and take the video fields from the clip.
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
    public class BluRayPlaylistUpdateTests
    {
        /// <summary>
        /// Parses an .mpls file into an MPLS object; the stream is closed once parsing returns.
        /// </summary>
        static MPLS Read(string path)
        {
            var mpls = new MPLS();
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                mpls.from_file_input_stream(fs);
            return mpls;
        }

        [Fact]
        public void PlayListUpdate_TakesTheTimesAndVideoFormatFromTheClipInfo()
        {
            string disc = BluRayMedia.MakeDisc(BluRayMedia.NewFolder(), 2);
            string bdmv = Path.Combine(disc, "BDMV");
            string mplsPath = Path.Combine(bdmv, "PLAYLIST", "00000.mpls");
            MPLS before = Read(mplsPath);
            // The times the disc was made with are the reference that the update must bring back.
            uint start = before.PlayList.PlayItems[0].INTime, end = before.PlayList.PlayItems[0].OUTTime;
            uint mark = before.PlayListMark.MarkTimeStamp[0];

            // The playlist of the clip before it was re-encoded: 0.1 s earlier, MPEG-2 1080i.
            before.PlayList.PlayItems[0].INTime = start - 4500;
            // The out time and the mark move by the same 4500 ticks, so the item keeps its length
            // and the mark stays inside it.
            before.PlayList.PlayItems[0].OUTTime = end - 4500;
            before.PlayListMark.MarkTimeStamp[0] = mark - 4500;
            before.PlayList.PlayItems[0].STNTable.PrimaryVideoStreamAttributes[0].StreamCodingType = 0x02;
            before.PlayList.PlayItems[0].STNTable.PrimaryVideoStreamAttributes[0].VideoFormat = (byte)VideoFormat.i1080;
            before.WriteFile(mplsPath);

            var update = new PlayListUpdateProgressItem();
            update.BDMVPath = bdmv;
            // The key is the clip name 00000, matching the stream file 00000.m2ts.
            update.ClipInfoDict = new Dictionary<string, BDClipInfo>
            {
                { "00000", new BDClipInfo("00000", Path.Combine(bdmv, "STREAM", "00000.m2ts"), 0, TimeSpan.FromSeconds(2)) },
            };
            update.OnStart();

            MPLS after = Read(mplsPath);
            Assert.Equal(start, after.PlayList.PlayItems[0].INTime);
            Assert.Equal(end, after.PlayList.PlayItems[0].OUTTime);
            Assert.Equal(mark, after.PlayListMark.MarkTimeStamp[0]);
            StreamAttributes video = after.PlayList.PlayItems[0].STNTable.PrimaryVideoStreamAttributes[0];
            // 0x1B is the H.264 stream coding type, replacing the MPEG-2 value written above.
            Assert.Equal(0x1B, video.StreamCodingType);
            Assert.Equal((byte)VideoFormat.p720, video.VideoFormat);
        }
    }
}
