/*
 * Reads an allocation extent descriptor: a tagged block header whose two UInt32 fields sit at 16
 * and 20, right after the 16-byte tag, with its expected tag id set for IsValid.
 */
using System;

namespace ValleTec.UDF.Base
{
	internal class AllocationExtentDescriptor : Descriptor
	{
		internal AllocationExtentDescriptor(byte[] data, int offset)
			: base(data, offset)
		{
			expectedTagId = eTagId.TAGID_ALLOCATION_EXTENT_DESCRIPTOR;
		}

		internal AllocationExtentDescriptor(byte[] data)
			: this(data, 0)
		{
		}

		internal AllocationExtentDescriptor()
			: this(null, 0)
		{
		}

		internal UInt32 PreviousAllocationExtentLocation
		{
			get
			{
				return GetUInt32(16);
			}
		}

		internal UInt32 LengthOfAllocationDescriptors
		{
			get
			{
				// FileEntry.ReadAllocationDescriptors adds this to 24, the end of the header, to
				// bound the descriptors held in the extent block.
				return GetUInt32(20);
			}
		}
	}
}
