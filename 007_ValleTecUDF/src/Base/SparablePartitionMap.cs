using System;

namespace ValleTec.UDF.Base
{
	/// <summary>
	/// Sparable Partition Map (UDF 2.2.9): blocks map onto the partition, except packets that the
	/// sparing table has moved elsewhere.
	/// </summary>
	internal class SparablePartitionMap : PartitionMap2
	{
		private SparingTable effectiveSparingTable;

		internal SparablePartitionMap(byte[] data, int offset)
			: base(data, offset)
		{
		}

		/// <summary>
		/// A block in a packet whose first block is an Original Location of the sparing table is
		/// read at the Mapped Location (a sector on the volume) plus its place in the packet.
		/// </summary>
		internal override uint TranslateAddress(uint lba)
		{
			uint sector = lba * LogicalVolume.SectorInBlock;
			if (EffectiveSparingTable != null && PacketLength != 0)
			{
				uint packet = sector - sector % PacketLength;
				for (int index = 0; index < EffectiveSparingTable.ReallocationTableLength; index++)
				{
					if (EffectiveSparingTable.GetOriginalLocation(index) == packet)
						return EffectiveSparingTable.GetMappedLocation(index) + sector % PacketLength;
				}
			}

			return base.TranslateAddress(lba);
		}

		internal UInt16 PacketLength
		{
			get
			{
				return GetUInt16(40);
			}
		}

		internal Byte NumberOfSparingTables
		{
			get
			{
				return GetByte(42);
			}
		}

		internal UInt32 SizeOfEachSparingTable
		{
			get
			{
				return GetUInt32(44);
			}
		}

		internal UInt32[] LocationsOfSparingTables
		{
			get
			{
				UInt32[] locations = new UInt32[NumberOfSparingTables];
				for (int index = 0; index < locations.Length; index++)
					locations[index] = GetUInt32(48 + 4 * index);

				return locations;
			}
		}

		internal SparingTable EffectiveSparingTable
		{
			get
			{
				return effectiveSparingTable;
			}
			set
			{
				effectiveSparingTable = value;
			}
		}
	}
}
