/*
 * Reads a partition map header and converts logical block numbers into sector addresses. Partition
 * and LogicalVolume are not read from the buffer, so they must be assigned before TranslateAddress
 * is called.
 */
using System;

namespace ValleTec.UDF.Base
{
	internal class GenericPartitionMap : RawContainer
	{
		private PartitionDescriptor partition;
		private LogicalVolumeDescriptor logicalVolume;

		internal GenericPartitionMap(byte[] data, int offset)
			: base(data, offset)
		{
		}

		internal GenericPartitionMap(byte[] data)
			: base(data)
		{
		}

		internal GenericPartitionMap()
		{
		}

		internal virtual uint TranslateAddress(uint lba)
		{
			// Example: partition start 257, lba 10 and 4 sectors per block give 257 + 40 = 297.
			return Partition.PartitionStartingLocation + lba * LogicalVolume.SectorInBlock;
		}

		internal PartitionMapType PartitionMapType
		{
			get
			{
				return (PartitionMapType)GetByte(0);
			}
		}

		internal Byte PartitionMapLength
		{
			get
			{
				return GetByte(1);
			}
		}

		internal PartitionDescriptor Partition
		{
			get
			{
				return partition;
			}
			set
			{
				partition = value;
			}
		}

		internal LogicalVolumeDescriptor LogicalVolume
		{
			get
			{
				return logicalVolume;
			}
			set
			{
				logicalVolume = value;
			}
		}
	}
}
