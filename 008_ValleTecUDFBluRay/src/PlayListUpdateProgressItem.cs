/*
 * Rewrites Blu-ray playlists after clips are converted. It parses the CLIPINF .clpi files of clips
 * whose Convert flag is set, then every PLAYLIST .mpls file. For each play item that refers to a
 * parsed clip, it resets IN/OUT times to the clip's presentation start and end and rewrites the
 * attributes of MPEG-2, VC-1 and H.264 primary video streams. Playlists touching at least one such
 * clip get their marks shifted and are written back over the original file. BDMVPath and
 * ClipInfoDict must be set before OnStart.
 */
using ValleTec.Core;
using ValleTec.UDF.BluRay.Parsers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace ValleTec.UDF.BluRay
{
	class PlayListUpdateProgressItem : ProgressItem
	{
		public string BDMVPath { get; set; }
		public Dictionary<string, BDClipInfo> ClipInfoDict { get; set; }

		public override void OnStart()
		{
			base.OnStart();

			// Trailing separators are trimmed so the appended CLIPINF and PLAYLIST paths don't
			// contain a doubled separator.
			this.BDMVPath = this.BDMVPath.TrimEnd(new char[]{'\\', Path.DirectorySeparatorChar});
			string clipInfoDir = this.BDMVPath + Path.DirectorySeparatorChar + "CLIPINF" + Path.DirectorySeparatorChar;
			string playListDir = this.BDMVPath + Path.DirectorySeparatorChar + "PLAYLIST" + Path.DirectorySeparatorChar;
			Dictionary<string, HDMV> hdmvDict = new Dictionary<string, HDMV>();
			Dictionary<string, MPLS> mplsDict = new Dictionary<string, MPLS>();

			string[] files = Directory.GetFiles(clipInfoDir, "*.clpi", SearchOption.TopDirectoryOnly);
			foreach (string file in files)
			{
				string fileName = Path.GetFileNameWithoutExtension(file);
				// Every .clpi name must be a key in ClipInfoDict, or the indexer throws
				// KeyNotFoundException.
				if (ClipInfoDict[fileName].Convert)
				{
					FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
					BitInputStream bis1 = new BitInputStream(fs);
					HDMV hdmv = new HDMV();
					hdmv.from_bit_input_stream(bis1);
					fs.Close();

					hdmvDict.Add(fileName, hdmv);
				}
			}

			// Get all playlist files in dir
			files = Directory.GetFiles(playListDir, "*.mpls", SearchOption.TopDirectoryOnly);
			foreach (string file in files)
			{
				FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
				BitInputStream bis1 = new BitInputStream(fs);
				MPLS mpls = new MPLS();
				mpls.from_bit_input_stream(bis1);
				fs.Close();

				string fileName = Path.GetFileNameWithoutExtension(file);
				mplsDict.Add(fileName, mpls);
			}

			foreach (KeyValuePair<string, MPLS> kvp in mplsDict)
			{
				string fileName = kvp.Key;
				MPLS mpls = kvp.Value;

				bool bInfoFound = false;

				// Only the first play item sets the correction. If that item's clip isn't
				// converted, marks are not shifted at all.
				int totalTimeCorrection = 0;
				for (int i = 0; i < mpls.PlayList.PlayItems.Count; i++)
				{
					if (hdmvDict.ContainsKey(mpls.PlayList.PlayItems[i].ClipInformationFileName))
					{
						bInfoFound = true;
						HDMV hdmv = hdmvDict[mpls.PlayList.PlayItems[i].ClipInformationFileName];
						int refToSTCID = mpls.PlayList.PlayItems[i].RefToSTCID;

						// A play item whose STC index is past the clip's sequence list uses entry
						// 0 instead.
						if (refToSTCID >= hdmv.SequenceInfo.PresentationStartTime.Count)
						{
							// Assume first entry
							refToSTCID = 0;
						}

						// Assume first entry
						uint StartTimeDiff = hdmv.SequenceInfo.PresentationStartTime[refToSTCID][0] - mpls.PlayList.PlayItems[i].INTime;
						// Example: a presentation start of 100 and an INTime of 40 give a
						// correction of 60.
						if (i == 0)
						{
							totalTimeCorrection = (int)StartTimeDiff;
						}

						// Assume first entry
						mpls.PlayList.PlayItems[i].INTime = hdmv.SequenceInfo.PresentationStartTime[refToSTCID][0];

						// Assume first entry
						mpls.PlayList.PlayItems[i].OUTTime = hdmv.SequenceInfo.PresentationEndTime[refToSTCID][0];

						// The video format of the clip's first coded stream is applied to every
						// rewritten primary video stream of the item.
						VideoFormat format = (VideoFormat)hdmv.ProgramInfo.StreamCodingInfo[0][0].VideoFormat;

						for (int j = 0; j < mpls.PlayList.PlayItems[i].STNTable.PrimaryVideoStreamAttributes.Count; j++)
						{
							CodingType coding = (CodingType)mpls.PlayList.PlayItems[i].STNTable.PrimaryVideoStreamAttributes[j].StreamCodingType;
							if (coding != CodingType.MPEG_2_VIDEO && coding != CodingType.VC_1 && coding != CodingType.H_264)
							{
								continue;
							}

							mpls.PlayList.PlayItems[i].STNTable.PrimaryVideoStreamAttributes[j].StreamCodingType = 27;
							mpls.PlayList.PlayItems[i].STNTable.PrimaryVideoStreamAttributes[j].VideoFormat = (byte)format;
							mpls.PlayList.PlayItems[i].STNTable.PrimaryVideoStreamAttributes[j].FrameRate = 1;
						}
					}
				}

				if (bInfoFound)
				{
					// Each mark is shifted by the first item's correction, e.g. with a correction
					// of 60, a mark at 500 becomes 560.
					for (int j = 0; j < mpls.PlayListMark.MarkTimeStamp.Count; j++)
						mpls.PlayListMark.MarkTimeStamp[j] = mpls.PlayListMark.MarkTimeStamp[j] + (uint)totalTimeCorrection;

					string playListPath = string.Format("{0}{1}.mpls", playListDir, fileName);
					mpls.WriteFile(playListPath);
				}
			}
		}
	}
}
