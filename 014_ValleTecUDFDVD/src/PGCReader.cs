using System;
using System.Collections.Generic;
using ValleTec.UDF.DVD.IFO;

namespace ValleTec.UDF.DVD
{
	/// <summary>
	/// Reads the 2048-byte packs of one PGC, cell after cell, from its titleset reader. Packs of
	/// private stream 1 (audio and subpictures) other than the PGC's audio stream audioIndex are
	/// left out; a negative audioIndex keeps them all.
	/// </summary>
	public class PGCReader
	{
		private TitlesetReader m_Reader;
		private List<long[]> m_Ranges;
		private int m_RangeIndex;
		private long m_Sector;
		private int m_SubstreamID;
		private byte[] m_Pack;
		private int m_PackOffset;

		public PGCReader(TitlesetReader reader, PGC pgc, int audioIndex)
			: this(reader, pgc, audioIndex, -1)
		{
		}

		/// <summary>
		/// Starts at startSector, a sector inside one of the cells; -1 starts at the first cell.
		/// </summary>
		public PGCReader(TitlesetReader reader, PGC pgc, int audioIndex, long startSector)
		{
			m_Reader = reader;
			AudioIndex = audioIndex;
			m_SubstreamID = -1;
			if (audioIndex >= 0 && audioIndex < pgc.AudioStatus.Length)
				m_SubstreamID = 0x80 + pgc.AudioStatus[audioIndex].AudioStreamNumber;

			m_Ranges = new List<long[]>();
			for (int i = 0; i < pgc.CellPlayback.Length; i++)
			{
				long first = (uint)pgc.CellPlayback[i].EntryPointSector;
				long last = (uint)pgc.CellPlayback[i].LastSectorOfCell;
				if (startSector >= 0)
				{
					if (last < startSector)
						continue;
					if (first < startSector)
						first = startSector;
				}
				m_Ranges.Add(new long[] { first, last });
			}
			m_RangeIndex = 0;
			m_Sector = m_Ranges.Count > 0 ? m_Ranges[0][0] : 0;
			m_Pack = new byte[TitlesetReader.SECTOR_SIZE];
			m_PackOffset = m_Pack.Length;
		}

		public int AudioIndex { get; private set; }

		public long SizeInBytes
		{
			get
			{
				long sectors = 0;
				foreach (long[] range in m_Ranges)
					sectors += range[1] - range[0] + 1;
				return sectors * TitlesetReader.SECTOR_SIZE;
			}
		}

		/// <summary>
		/// True once the last sector of the last cell has been read and used up.
		/// </summary>
		public bool IsEOF
		{
			get { return m_RangeIndex >= m_Ranges.Count && m_PackOffset >= m_Pack.Length; }
		}

		internal byte[] Pack
		{
			get { return m_Pack; }
		}

		internal int PackOffset
		{
			get { return m_PackOffset; }
			set { m_PackOffset = value; }
		}

		/// <summary>
		/// Loads the next pack that is kept and places PackOffset after its pack header; false at
		/// the end of the PGC.
		/// </summary>
		internal bool NextPack()
		{
			while (m_RangeIndex < m_Ranges.Count)
			{
				if (m_Reader.CurrentSector != m_Sector)
					m_Reader.Seek(m_Sector);
				bool read = m_Reader.ReadSector(m_Pack);
				m_Sector++;
				if (m_Sector > m_Ranges[m_RangeIndex][1])
				{
					m_RangeIndex++;
					if (m_RangeIndex < m_Ranges.Count)
						m_Sector = m_Ranges[m_RangeIndex][0];
				}
				if (!read)
				{
					m_RangeIndex = m_Ranges.Count;
					break;
				}
				int offset = PackHeaderLength(m_Pack);
				if (offset < 0)
					continue;
				if (m_SubstreamID >= 0 && offset + 9 < m_Pack.Length && m_Pack[offset + 3] == 0xBD)
				{
					int payload = offset + 9 + m_Pack[offset + 8];
					if (payload < m_Pack.Length && m_Pack[payload] != m_SubstreamID)
						continue;
				}
				m_PackOffset = offset;
				return true;
			}
			m_PackOffset = m_Pack.Length;
			return false;
		}

		/// <summary>
		/// Length of the pack header at the start of a sector, -1 when it has none.
		/// </summary>
		private static int PackHeaderLength(byte[] pack)
		{
			if (pack[0] != 0 || pack[1] != 0 || pack[2] != 1 || pack[3] != 0xBA)
				return -1;
			if ((pack[4] & 0xC0) == 0x40)
				return 14 + (pack[13] & 0x07);
			return 12;
		}
	}
}
