using System;
using System.Collections.Generic;
using System.IO;
using ValleTec.UDF.BluRay.Parsers;

namespace ValleTec.UDF.BluRay
{
	/// <summary>
	/// One playlist of a disc (BDMV\PLAYLIST\Name.mpls) with its play items in playing order.
	/// </summary>
	public class PlayListInfo
	{
		public string Name { get; private set; }
		public BluRayPlayList PlayList { get; private set; }

		internal PlayListInfo(BluRayVideoDisc disc, string name, MPLS mpls)
		{
			Name = name;
			List<BluRayPlayItem> items = new List<BluRayPlayItem>();
			foreach (PlayItem item in mpls.PlayList.PlayItems)
			{
				string path = disc.GetClipPath(item.ClipInformationFileName);
				items.Add(new BluRayPlayItem(item.ClipInformationFileName, item.INTime, item.OUTTime, File.Exists(path) ? new FileInfo(path).Length : 0));
			}
			PlayList = new BluRayPlayList(items.ToArray());
		}

		/// <summary>
		/// The sum of the play items' durations.
		/// </summary>
		public TimeSpan Duration
		{
			get
			{
				TimeSpan duration = TimeSpan.Zero;
				foreach (BluRayPlayItem item in PlayList.PlayList)
					duration += item.Duration;
				return duration;
			}
		}
	}

	/// <summary>
	/// The play items of a playlist.
	/// </summary>
	public class BluRayPlayList
	{
		public BluRayPlayItem[] PlayList { get; private set; }

		public BluRayPlayList(BluRayPlayItem[] items)
		{
			PlayList = items;
		}
	}

	/// <summary>
	/// One play item: the clip it plays (BDMV\STREAM\ClipName.m2ts) from INTime to OUTTime, in
	/// 45 kHz units.
	/// </summary>
	public class BluRayPlayItem
	{
		public string ClipName { get; private set; }
		public uint INTime { get; private set; }
		public uint OUTTime { get; private set; }
		public long ClipFileSize { get; private set; }

		public BluRayPlayItem(string clipName, uint inTime, uint outTime, long clipFileSize)
		{
			ClipName = clipName;
			INTime = inTime;
			OUTTime = outTime;
			ClipFileSize = clipFileSize;
		}

		public TimeSpan Duration
		{
			get { return TimeSpan.FromSeconds((OUTTime - INTime) / 45000.0); }
		}
	}
}
