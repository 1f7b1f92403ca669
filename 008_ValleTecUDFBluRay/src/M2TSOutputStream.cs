using System;
using System.Collections.Generic;
using System.IO;

namespace ValleTec.UDF.BluRay
{
	/// <summary>
	/// Writes the transport stream the encoder makes for a Blu-ray to its file as a Blu-ray M2TS:
	/// each 188-byte packet gets the 4-byte arrival time stamp header (from the last PCR), the
	/// program map moves to PID 0x100 and the streams to the Blu-ray PIDs, the video to 0x1011
	/// (4113), audio from 0x1100 (4352), other streams from 0x1200, the PIDs the muxer meta file
	/// names. Any file of that name is replaced.
	/// </summary>
	public class M2TSOutputStream : FileStream
	{
		const int PACKET_SIZE = 188;
		const ushort PMT_PID = 0x100;

		byte[] m_Packet = new byte[PACKET_SIZE];
		int m_Filled;
		int m_ProgramMapPid = -1;
		Dictionary<int, ushort> m_Pids = new Dictionary<int, ushort>();
		uint m_ArrivalTime;

		public M2TSOutputStream(string path)
			: base(path, FileMode.Create, FileAccess.Write, FileShare.Read)
		{
		}

		public override void Write(byte[] array, int offset, int count)
		{
			while (count > 0)
			{
				int n = Math.Min(count, PACKET_SIZE - m_Filled);
				Buffer.BlockCopy(array, offset, m_Packet, m_Filled, n);
				m_Filled += n;
				offset += n;
				count -= n;
				if (m_Filled == PACKET_SIZE)
				{
					WritePacket();
					m_Filled = 0;
				}
			}
		}

		void WritePacket()
		{
			int pid = ((m_Packet[1] & 0x1F) << 8) | m_Packet[2];
			bool unitStart = (m_Packet[1] & 0x40) != 0;
			int payload = 4;
			if ((m_Packet[3] & 0x20) != 0)
			{
				// The PCR (33-bit base at 90 kHz, 9-bit extension) sets the 27 MHz arrival time.
				if (m_Packet[4] >= 7 && (m_Packet[5] & 0x10) != 0)
				{
					long pcrBase = ((long)m_Packet[6] << 25) | ((long)m_Packet[7] << 17) | ((long)m_Packet[8] << 9) | ((long)m_Packet[9] << 1) | ((long)m_Packet[10] >> 7);
					long pcrExtension = ((m_Packet[10] & 0x01) << 8) | m_Packet[11];
					m_ArrivalTime = (uint)((pcrBase * 300 + pcrExtension) & 0x3FFFFFFF);
				}
				payload = 5 + m_Packet[4];
			}

			if (unitStart && payload < PACKET_SIZE && (pid == 0 || pid == m_ProgramMapPid))
			{
				int section = payload + 1 + m_Packet[payload];
				int end = section + 3 + (((m_Packet[section + 1] & 0x0F) << 8) | m_Packet[section + 2]);
				if (end <= PACKET_SIZE)
				{
					if (pid == 0)
						RewriteProgramAssociation(section, end);
					else
						RewriteProgramMap(section, end);
					uint crc = Crc32(m_Packet, section, end - 4 - section);
					m_Packet[end - 4] = (byte)(crc >> 24);
					m_Packet[end - 3] = (byte)(crc >> 16);
					m_Packet[end - 2] = (byte)(crc >> 8);
					m_Packet[end - 1] = (byte)crc;
				}
			}

			ushort newPid;
			if (pid == m_ProgramMapPid)
				SetPid(1, PMT_PID);
			else if (m_Pids.TryGetValue(pid, out newPid))
				SetPid(1, newPid);

			byte[] header = { (byte)(m_ArrivalTime >> 24), (byte)(m_ArrivalTime >> 16), (byte)(m_ArrivalTime >> 8), (byte)m_ArrivalTime };
			base.Write(header, 0, header.Length);
			base.Write(m_Packet, 0, PACKET_SIZE);
		}

		/// <summary>
		/// Writes a 13-bit PID at at, keeping the three flag bits before it.
		/// </summary>
		void SetPid(int at, ushort pid)
		{
			m_Packet[at] = (byte)((m_Packet[at] & 0xE0) | (pid >> 8));
			m_Packet[at + 1] = (byte)pid;
		}

		int GetPid(int at)
		{
			return ((m_Packet[at] & 0x1F) << 8) | m_Packet[at + 1];
		}

		void RewriteProgramAssociation(int section, int end)
		{
			for (int i = section + 8; i + 4 <= end - 4; i += 4)
			{
				if (((m_Packet[i] << 8) | m_Packet[i + 1]) != 0)
				{
					m_ProgramMapPid = GetPid(i + 2);
					SetPid(i + 2, PMT_PID);
				}
			}
		}

		void RewriteProgramMap(int section, int end)
		{
			int next = section + 12 + (((m_Packet[section + 10] & 0x0F) << 8) | m_Packet[section + 11]);
			ushort video = 0x1011, audio = 0x1100, other = 0x1200;
			for (int i = next; i + 5 <= end - 4; i = next)
			{
				int pid = GetPid(i + 1);
				if (!m_Pids.ContainsKey(pid))
				{
					switch (m_Packet[i])
					{
						case 0x01: case 0x02: case 0x1B: case 0xEA:
							m_Pids[pid] = video++;
							break;
						case 0x03: case 0x04: case 0x0F: case 0x80: case 0x81: case 0x82: case 0x83:
						case 0x84: case 0x85: case 0x86: case 0xA1: case 0xA2:
							m_Pids[pid] = audio++;
							break;
						default:
							m_Pids[pid] = other++;
							break;
					}
				}
				SetPid(i + 1, m_Pids[pid]);
				next = i + 5 + (((m_Packet[i + 3] & 0x0F) << 8) | m_Packet[i + 4]);
			}
			ushort pcr;
			if (m_Pids.TryGetValue(GetPid(section + 8), out pcr))
				SetPid(section + 8, pcr);
		}

		/// <summary>
		/// The MPEG-2 section CRC: polynomial 0x04C11DB7, most significant bit first, from all ones.
		/// </summary>
		static uint Crc32(byte[] data, int offset, int count)
		{
			uint crc = 0xFFFFFFFF;
			for (int i = offset; i < offset + count; i++)
			{
				crc ^= (uint)data[i] << 24;
				for (int bit = 0; bit < 8; bit++)
					crc = (crc & 0x80000000) != 0 ? (crc << 1) ^ 0x04C11DB7 : crc << 1;
			}
			return crc;
		}
	}
}
