using System;
using System.Collections.Generic;
using System.IO;
using ValleTec.UDF.BluRay.Parsers;

namespace ValleTec.UDF.BluRay
{
	/// <summary>
	/// A Blu-ray disc read from its BDMV folder: the playlists of BDMV\PLAYLIST and the clip streams
	/// of BDMV\STREAM. UpdateDiscPath points the clips at a copy of the disc (an imported one),
	/// ResetDiscPath back at the disc.
	/// </summary>
	public class BluRayVideoDisc
	{
		string m_OriginalPath;

		public string DiscPath { get; private set; }
		public string VolumeName { get; private set; }
		public long SizeInBytes { get; private set; }
		public PlayListInfo[] Playlists { get; private set; }

		public BluRayVideoDisc()
		{
			Playlists = new PlayListInfo[0];
		}

		/// <summary>
		/// Opens the disc at path: a BDMV folder or the folder (or drive) that holds it. The
		/// playlists are read in the order of their file names.
		/// </summary>
		public void Open(string path)
		{
			string folder = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			if (Path.GetFileName(folder).Equals("BDMV", StringComparison.OrdinalIgnoreCase))
				folder = Path.GetDirectoryName(folder);
			string bdmv = Path.Combine(folder, "BDMV");
			if (!Directory.Exists(Path.Combine(bdmv, "PLAYLIST")))
				throw new DirectoryNotFoundException("No BDMV\\PLAYLIST folder in " + folder);

			m_OriginalPath = folder;
			DiscPath = folder;
			VolumeName = Path.GetFileName(folder);
			try
			{
				DriveInfo drive = new DriveInfo(folder);
				if (drive.RootDirectory.FullName.TrimEnd('\\', '/') == folder && !string.IsNullOrEmpty(drive.VolumeLabel))
					VolumeName = drive.VolumeLabel;
			}
			catch (Exception)
			{
			}

			SizeInBytes = ValleTec.Core.FileUtil.GetFolderSize(bdmv, true);

			string[] files = Directory.GetFiles(Path.Combine(bdmv, "PLAYLIST"), "*.mpls");
			Array.Sort(files, StringComparer.OrdinalIgnoreCase);
			List<PlayListInfo> playlists = new List<PlayListInfo>();
			foreach (string file in files)
			{
				MPLS mpls = new MPLS();
				using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
				{
					mpls.from_file_input_stream(fs);
				}
				playlists.Add(new PlayListInfo(this, Path.GetFileNameWithoutExtension(file), mpls));
			}
			Playlists = playlists.ToArray();
		}

		/// <summary>
		/// The path of a clip's stream file, e.g. "00000" gives BDMV\STREAM\00000.m2ts.
		/// </summary>
		public string GetClipPath(string clipName)
		{
			return Path.Combine(Path.Combine(Path.Combine(DiscPath, "BDMV"), "STREAM"), clipName + ".m2ts");
		}

		public M2TSInputStream OpenClip(string clipName)
		{
			return new M2TSInputStream(GetClipPath(clipName));
		}

		/// <summary>
		/// Reads the clips from the disc copy in path (the folder that holds its BDMV) from now on.
		/// </summary>
		public void UpdateDiscPath(string path)
		{
			DiscPath = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
		}

		public void ResetDiscPath()
		{
			DiscPath = m_OriginalPath;
		}
	}
}
