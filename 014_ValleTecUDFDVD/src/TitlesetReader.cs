using System;
using System.IO;

namespace ValleTec.UDF.DVD
{
	/// <summary>
	/// Reads the VOB files of a titleset (or a menu VOB) as one run of 2048-byte sectors, sector 0
	/// being the first sector of the first file, as the IFO sector numbers count them.
	/// </summary>
	public class TitlesetReader
	{
		public const int SECTOR_SIZE = 2048;

		private string[] m_Paths;
		private long[] m_FileSectors;
		private FileStream m_Stream;
		private int m_FileIndex;
		private long m_Sector;

		public TitlesetReader(string[] paths)
		{
			m_Paths = paths;
			m_FileSectors = new long[paths.Length];
			for (int i = 0; i < paths.Length; i++)
				m_FileSectors[i] = new FileInfo(paths[i]).Length / SECTOR_SIZE;
			m_FileIndex = -1;
		}

		/// <summary>
		/// Opens the reader at sector 0.
		/// </summary>
		public void Open()
		{
			Seek(0);
		}

		public void Close()
		{
			if (m_Stream != null)
			{
				m_Stream.Close();
				m_Stream = null;
			}
			m_FileIndex = -1;
		}

		public long TotalSectors
		{
			get
			{
				long total = 0;
				foreach (long sectors in m_FileSectors)
					total += sectors;
				return total;
			}
		}

		public long SizeInBytes
		{
			get { return TotalSectors * SECTOR_SIZE; }
		}

		/// <summary>
		/// The sector the next ReadSector returns.
		/// </summary>
		public long CurrentSector
		{
			get { return m_Sector; }
		}

		public long TotalSectorsRead { get; private set; }

		public long TotalBytesRead
		{
			get { return TotalSectorsRead * SECTOR_SIZE; }
		}

		public bool IsEOF
		{
			get { return m_Sector >= TotalSectors; }
		}

		/// <summary>
		/// Moves to a sector counted from the start of the first file.
		/// </summary>
		public void Seek(long sector)
		{
			long first = 0;
			for (int i = 0; i < m_Paths.Length; i++)
			{
				if (sector < first + m_FileSectors[i])
				{
					if (m_FileIndex != i)
					{
						Close();
						m_Stream = new FileStream(m_Paths[i], FileMode.Open, FileAccess.Read, FileShare.Read);
						m_FileIndex = i;
					}
					m_Stream.Seek((sector - first) * SECTOR_SIZE, SeekOrigin.Begin);
					m_Sector = sector;
					return;
				}
				first += m_FileSectors[i];
			}
			Close();
			m_Sector = sector;
		}

		/// <summary>
		/// Reads the current sector into buffer and moves to the next one; false past the end.
		/// </summary>
		public bool ReadSector(byte[] buffer)
		{
			if (IsEOF)
				return false;
			if (m_Stream == null || m_Stream.Position >= m_FileSectors[m_FileIndex] * SECTOR_SIZE)
				Seek(m_Sector);
			int read = 0;
			while (read < SECTOR_SIZE)
			{
				int n = m_Stream.Read(buffer, read, SECTOR_SIZE - read);
				if (n <= 0)
					return false;
				read += n;
			}
			m_Sector++;
			TotalSectorsRead++;
			return true;
		}
	}
}
