/*
 * Reads a logical block address: a UInt32 block number and, at offset 4, a UInt16 partition
 * reference number that ext_ad uses to index the volume's partition maps.
 */
using System;

namespace ValleTec.UDF.Base
{
	internal class lb_addr : RawContainer
	{
		internal lb_addr(byte[] data, int offset)
			: base(data, offset)
		{
		}

		internal lb_addr(byte[] data)
			: base(data)
		{
		}

		internal lb_addr()
		{
		}

		internal UInt32 LogicalBlockNumber
		{
			get
			{
				return GetUInt32(0);
			}
		}

		internal ushort PartitionReferenceNumber
		{
			get
			{
				return GetUInt16(4);
			}

		}
	}
}
