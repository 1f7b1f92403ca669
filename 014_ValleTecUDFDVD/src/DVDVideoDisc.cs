using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ValleTec.UDF.DVD.IFO;

namespace ValleTec.UDF.DVD
{
	/// <summary>
	/// A DVD-Video disc read from its VIDEO_TS folder: the manager (Menu) and the titlesets.
	/// Titlesets[0] stands for the manager and has no titleset IFO, so titleset n is Titlesets[n].
	/// </summary>
	public class DVDVideoDisc
	{
		public string DiscPath { get; private set; }
		public string VideoTSPath { get; private set; }
		public string DiscID { get; private set; }
		public string VolumeName { get; private set; }
		public long SizeInBytes { get; private set; }
		public DVDMenu Menu { get; private set; }
		public DVDTitleset[] Titlesets { get; private set; }

		public DVDVideoDisc()
		{
			Titlesets = new DVDTitleset[0];
		}

		/// <summary>
		/// Opens the disc at path: a VIDEO_TS folder or the folder (or drive) that holds it.
		/// </summary>
		public void Open(string path)
		{
			string folder = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			if (!Path.GetFileName(folder).Equals("VIDEO_TS", StringComparison.OrdinalIgnoreCase))
			{
				string sub = Path.Combine(folder, "VIDEO_TS");
				if (Directory.Exists(sub))
					folder = sub;
			}
			string vmgPath = FindFile(folder, "VIDEO_TS.IFO") ?? FindFile(folder, "VIDEO_TS.BUP");
			if (vmgPath == null)
				throw new FileNotFoundException("VIDEO_TS.IFO not found", Path.Combine(folder, "VIDEO_TS.IFO"));

			VideoTSPath = folder + Path.DirectorySeparatorChar;
			string discFolder = Path.GetDirectoryName(folder);
			DiscPath = (discFolder ?? folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			VolumeName = GetVolumeName(discFolder);

			Menu = new DVDMenu(this, new VMGIfo(vmgPath));
			int count = Menu.IFO.VMG_MAT.TitlesetCount;
			Titlesets = new DVDTitleset[count + 1];
			Titlesets[0] = new DVDTitleset(this, 0, null);
			for (int i = 1; i <= count; i++)
			{
				string name = string.Format("VTS_{0:00}_0", i);
				string ifoPath = FindFile(folder, name + ".IFO") ?? FindFile(folder, name + ".BUP");
				Titlesets[i] = new DVDTitleset(this, i, ifoPath == null ? null : new VTSIfo(ifoPath));
			}

			SizeInBytes = ValleTec.Core.FileUtil.GetFolderSize(folder, false);
			DiscID = ComputeDiscID(folder);
		}

		/// <summary>
		/// Finds a file of the folder by name, whatever its case.
		/// </summary>
		internal static string FindFile(string folder, string name)
		{
			string path = Path.Combine(folder, name);
			if (File.Exists(path))
				return path;
			foreach (string file in Directory.GetFiles(folder))
			{
				if (Path.GetFileName(file).Equals(name, StringComparison.OrdinalIgnoreCase))
					return file;
			}
			return null;
		}

		/// <summary>
		/// The drive label for a disc in a drive root, else the name of the folder that holds
		/// VIDEO_TS.
		/// </summary>
		private static string GetVolumeName(string discFolder)
		{
			if (string.IsNullOrEmpty(discFolder))
				return "";
			try
			{
				string root = Path.GetPathRoot(discFolder);
				if (!string.IsNullOrEmpty(root) && root.TrimEnd('\\', '/') == discFolder.TrimEnd('\\', '/') && root != "/")
					return new DriveInfo(root).VolumeLabel;
			}
			catch (Exception)
			{
			}
			return Path.GetFileName(discFolder.TrimEnd(Path.DirectorySeparatorChar));
		}

		/// <summary>
		/// Hex MD5 over the names and sizes of the VIDEO_TS files and the bytes of VIDEO_TS.IFO and
		/// VTS_01_0.IFO, so the same disc always gives the same id.
		/// </summary>
		private static string ComputeDiscID(string folder)
		{
			List<string> files = new List<string>(Directory.GetFiles(folder));
			files.Sort(StringComparer.OrdinalIgnoreCase);
			using (MD5 md5 = MD5.Create())
			using (MemoryStream data = new MemoryStream())
			{
				foreach (string file in files)
				{
					byte[] entry = System.Text.Encoding.ASCII.GetBytes(Path.GetFileName(file).ToUpperInvariant() + ":" + new FileInfo(file).Length + ";");
					data.Write(entry, 0, entry.Length);
				}
				foreach (string name in new string[] { "VIDEO_TS.IFO", "VTS_01_0.IFO" })
				{
					string path = FindFile(folder, name);
					if (path != null)
					{
						byte[] ifo = File.ReadAllBytes(path);
						data.Write(ifo, 0, ifo.Length);
					}
				}
				StringBuilder id = new StringBuilder();
				foreach (byte b in md5.ComputeHash(data.ToArray()))
					id.Append(b.ToString("X2"));
				return id.ToString();
			}
		}
	}

	/// <summary>
	/// The video manager: VIDEO_TS.IFO and the menu VOB VIDEO_TS.VOB.
	/// </summary>
	public class DVDMenu
	{
		private DVDVideoDisc m_Disc;

		public DVDMenu(DVDVideoDisc disc, VMGIfo ifo)
		{
			m_Disc = disc;
			IFO = ifo;
		}

		public VMGIfo IFO { get; private set; }

		/// <summary>
		/// Bytes of VIDEO_TS.VOB, 0 without menus.
		/// </summary>
		public long MenuSize
		{
			get
			{
				string path = DVDVideoDisc.FindFile(m_Disc.VideoTSPath, "VIDEO_TS.VOB");
				return path == null ? 0 : new FileInfo(path).Length;
			}
		}

		/// <summary>
		/// A reader over VIDEO_TS.VOB.
		/// </summary>
		public TitlesetReader Open()
		{
			string path = DVDVideoDisc.FindFile(m_Disc.VideoTSPath, "VIDEO_TS.VOB");
			if (path == null)
				return null;
			return new TitlesetReader(new string[] { path });
		}
	}

	/// <summary>
	/// One titleset: VTS_nn_0.IFO, its menu VOB VTS_nn_0.VOB and its title VOBs VTS_nn_1..9.VOB.
	/// </summary>
	public class DVDTitleset
	{
		private DVDVideoDisc m_Disc;
		private int m_Index;

		public DVDTitleset(DVDVideoDisc disc, int index, VTSIfo ifo)
		{
			m_Disc = disc;
			m_Index = index;
			IFO = ifo;
		}

		public VTSIfo IFO { get; private set; }

		/// <summary>
		/// Set when navigation reached this titleset.
		/// </summary>
		public bool Touched { get; set; }

		public bool IsMainMovie { get; set; }

		public int Index
		{
			get { return m_Index; }
		}

		private string MenuVOBPath
		{
			get { return m_Index == 0 ? null : DVDVideoDisc.FindFile(m_Disc.VideoTSPath, string.Format("VTS_{0:00}_0.VOB", m_Index)); }
		}

		private string[] TitleVOBPaths
		{
			get
			{
				List<string> paths = new List<string>();
				for (int i = 1; i <= 9 && m_Index > 0; i++)
				{
					string path = DVDVideoDisc.FindFile(m_Disc.VideoTSPath, string.Format("VTS_{0:00}_{1}.VOB", m_Index, i));
					if (path == null)
						break;
					paths.Add(path);
				}
				return paths.ToArray();
			}
		}

		public long MenuSize
		{
			get
			{
				string path = MenuVOBPath;
				return path == null ? 0 : new FileInfo(path).Length;
			}
		}

		public long TitlesetSize
		{
			get
			{
				long size = 0;
				foreach (string path in TitleVOBPaths)
					size += new FileInfo(path).Length;
				return size;
			}
		}

		/// <summary>
		/// A reader over the menu VOB, null without one.
		/// </summary>
		public TitlesetReader OpenMenu()
		{
			string path = MenuVOBPath;
			if (path == null)
				return null;
			return new TitlesetReader(new string[] { path });
		}

		/// <summary>
		/// A reader over the title VOBs as one run of sectors.
		/// </summary>
		public TitlesetReader OpenTitleset()
		{
			return new TitlesetReader(TitleVOBPaths);
		}
	}
}
