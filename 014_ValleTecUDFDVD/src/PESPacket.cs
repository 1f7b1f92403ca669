using System;

namespace ValleTec.UDF.DVD
{
	/// <summary>
	/// Kinds of program stream packets by stream id.
	/// </summary>
	public enum PESStreamType
	{
		Unknown = 0,
		ProgramStreamMap,
		PrivateStream1,
		PaddingStream,
		PrivateStream2,
		MPEGAudioStream,
		MPEG2VideoElementaryStream,
	}

	/// <summary>
	/// One PES packet of a DVD program stream: its stream id, PTS and payload. Pack headers and
	/// system headers are stepped over.
	/// </summary>
	public class PESPacket
	{
		public byte StreamID { get; private set; }
		public PESStreamType StreamType { get; private set; }
		public byte[] Payload { get; private set; }

		/// <summary>
		/// Presentation time in 90 kHz units, -1 when the packet has none.
		/// </summary>
		public long PTS { get; private set; }

		public PESPacket()
		{
			Payload = new byte[0];
			PTS = -1;
		}

		/// <summary>
		/// Reads the next packet of the PGC; false when the PGC has no more.
		/// </summary>
		public bool Read(PGCReader reader)
		{
			while (true)
			{
				byte[] pack = reader.Pack;
				int offset = reader.PackOffset;
				if (offset + 6 > pack.Length || pack[offset] != 0 || pack[offset + 1] != 0 || pack[offset + 2] != 1)
				{
					if (!reader.NextPack())
						return false;
					continue;
				}
				byte id = pack[offset + 3];
				int length = (pack[offset + 4] << 8) | pack[offset + 5];
				int end = Math.Min(offset + 6 + length, pack.Length);
				reader.PackOffset = end;
				if (id == 0xBB || id < 0xBC)
				{
					// system header or an end code
					if (id == 0xB9)
						reader.PackOffset = pack.Length;
					continue;
				}

				int payloadStart = offset + 6;
				PTS = -1;
				if (id != 0xBC && id != 0xBE && id != 0xBF && id != 0xF0 && id != 0xF1 && id != 0xF2 && id != 0xF8 && id != 0xFF)
				{
					if (offset + 9 > end)
						continue;
					if ((pack[offset + 7] & 0x80) != 0 && offset + 14 <= end)
					{
						int p = offset + 9;
						PTS = ((long)(pack[p] & 0x0E) << 29) | ((long)pack[p + 1] << 22) | ((long)(pack[p + 2] & 0xFE) << 14)
							| ((long)pack[p + 3] << 7) | ((long)pack[p + 4] >> 1);
					}
					payloadStart = offset + 9 + pack[offset + 8];
				}
				if (payloadStart > end)
					continue;

				StreamID = id;
				StreamType = GetStreamType(id);
				Payload = new byte[end - payloadStart];
				Array.Copy(pack, payloadStart, Payload, 0, Payload.Length);
				return true;
			}
		}

		private static PESStreamType GetStreamType(byte id)
		{
			if (id == 0xBC)
				return PESStreamType.ProgramStreamMap;
			if (id == 0xBD)
				return PESStreamType.PrivateStream1;
			if (id == 0xBE)
				return PESStreamType.PaddingStream;
			if (id == 0xBF)
				return PESStreamType.PrivateStream2;
			if (id >= 0xC0 && id <= 0xDF)
				return PESStreamType.MPEGAudioStream;
			if (id >= 0xE0 && id <= 0xEF)
				return PESStreamType.MPEG2VideoElementaryStream;
			return PESStreamType.Unknown;
		}
	}
}
