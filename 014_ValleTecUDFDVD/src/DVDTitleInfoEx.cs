/*
 * Describes one DVD program chain as a title, carrying its titleset and PGC indices, video traits
 * and the cell statistics that main-movie detection reads; titles sort by titleset, then by PGC
 * index.
 */
using System;
using ValleTec.Core;

using System.Windows;
namespace ValleTec.UDF.DVD
{
	public class DVDTitleInfoEx : TitleInfo,IComparable<DVDTitleInfoEx>//This encapsulates the PGCIndex and titlesetIndex as well
	{
		public DVDTitleInfoEx()
		{
			FramerateNumerator = 30000;
			FramerateDenominator = 1001;
		}

		public int Titleset { get; set; }
		public int PGCIndex { get; set; }
		public bool IsWidescreen { get; set; }
		public long SequentialCellCount { get; set; }

		public bool IgnoreBecauseLayerBreaks { get; set; }
		public int AverageCellSize { get; set; }
		public bool IsNTSC { get; set; }
		public byte[] SubtitlePalleteData { get; set; }
		public double? MaxDelay { get; set; }
		#region IComparable<DVDTitleInfoEx> Members

		/// <summary>
		/// Orders by Titleset first and looks at PGCIndex only on a tie, so titleset 1 PGC 5 sorts
		/// before titleset 2 PGC 0.
		/// </summary>
		public int CompareTo(DVDTitleInfoEx other)
		{
			if (Titleset > other.Titleset)
				return 1;
			if (Titleset < other.Titleset)
				return -1;
			if (PGCIndex > other.PGCIndex)
				return 1;
			if (PGCIndex < other.PGCIndex)
				return -1;
			return 0;
		}

		#endregion
	}
}
