using System;

namespace ValleTec.UDF.Base
{
	/// <summary>
	/// Partition Descriptor (ECMA-167 3/10.5): where a numbered partition starts on the volume.
	/// </summary>
	internal class PartitionDescriptor : Descriptor
	{
		internal PartitionDescriptor(byte[] data, int offset)
			: base(data, offset)
		{
			expectedTagId = eTagId.TAGID_PARTITION_DESCRIPTOR;
		}

		internal PartitionDescriptor(byte[] data)
			: this(data, 0)
		{
		}

		internal PartitionDescriptor()
			: this(null, 0)
		{
		}

		internal UInt32 VolumeDescriptorSequenceNumber
		{
			get
			{
				return GetUInt32(16);
			}
		}

		internal UInt16 PartitionNumber
		{
			get
			{
				return GetUInt16(22);
			}
		}

		internal UInt32 PartitionStartingLocation
		{
			get
			{
				return GetUInt32(188);
			}
		}
	}
}
