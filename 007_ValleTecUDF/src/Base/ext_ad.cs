/*
 * Reads a 20-byte extended allocation descriptor. Its first UInt32 packs a 2-bit extent type above
 * a 30-bit length, and a nested lb_addr at offset 12 gives the location. Unlike the base class, it
 * takes its partition map from the volume, using the location's partition reference number.
 */
using System;

namespace ValleTec.UDF.Base
{
	internal class ext_ad : ad
	{
		GenericPartitionMap partitionMap;
		protected lb_addr extentLocation = new lb_addr();

		internal ext_ad(byte[] data, int offset)
			: base(data, offset)
		{
		}

		internal ext_ad(byte[] data)
			: base(data)
		{
		}

		internal ext_ad()
		{
		}

		internal override void SetRawData(byte[] data, int offset)
		{
			base.SetRawData(data, offset);
			if (data != null)
			{
				extentLocation.SetRawData(data, offset + 12);
			}
			else
			{
				extentLocation.SetRawData(null);
			}
		}

		internal override void SetPartitionMap(GenericPartitionMap currentPartitionMap, LogicalVolumeDescriptor volume)
		{
			// currentPartitionMap is ignored. The index comes from the descriptor's own bytes, so
			// SetRawData must run first.
			PartitionMap = volume.PartitionMaps[ExtentLocation.PartitionReferenceNumber];
		}

		internal UInt32 ExtentLength
		{
			get
			{
				// Example: for 0xC0000800, keeping the low 30 bits gives 0x800 = 2048, while Type
				// gives 3.
				return UInt32.MaxValue >> 2 & GetUInt32(0);
			}
		}

		internal override ExtentType Type
		{
			get
			{
				return (ExtentType)(byte)(GetUInt32(0) >> 30);
			}
		}

		internal UInt32 RecordedLength
		{
			get
			{
				return UInt32.MaxValue >> 2 & GetUInt32(4);
			}
		}

		internal override UInt32 Length
		{
			get
			{
				// This reads the UInt32 at offset 8 with no mask; ReadAllocationDescriptors stops
				// when it is zero.
				return GetUInt32(8);
			}
		}

		internal lb_addr ExtentLocation
		{
			get
			{
				return extentLocation;
			}
		}

		internal ArraySegment<byte> ImplementationUse
		{
			get
			{
				return GetArraySegment(18, 2);
			}
		}

		internal override GenericPartitionMap PartitionMap
		{
			get
			{
				return partitionMap;
			}

			set
			{
				partitionMap = value;
			}
		}

		internal override uint Position
		{
			get
			{
				return ExtentLocation.LogicalBlockNumber;
			}
		}

		internal override uint ObjectSize
		{
			get
			{
				return 20;
			}
		}
	}
}
