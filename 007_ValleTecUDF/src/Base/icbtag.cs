/*
 * Reads an ICB tag, the header that classifies a file entry. Scalar fields are read on demand,
 * while the parent ICB location is a nested lb_addr at offset 12 that SetRawData moves together
 * with this view. FileEntry reads Flags to decide how allocation descriptors are stored.
 */
using System;

namespace ValleTec.UDF.Base
{
	internal class icbtag : RawContainer
	{
		protected lb_addr parentICBLocation = new lb_addr();

		internal icbtag(byte[] data, int offset)
			: base(data, offset)
		{
		}

		internal icbtag(byte[] data)
			: base(data)
		{
		}

		internal icbtag()
		{
		}

		internal override void SetRawData(byte[] data, int offset)
		{
			base.SetRawData(data, offset);
			if (data != null)
			{
				parentICBLocation.SetRawData(data, offset + 12);
			}
			else
			{
				parentICBLocation.SetRawData(null);
			}
		}

		internal UInt32 PriorRecordedNumberOfDirectEntries
		{
			get
			{
				return GetUInt32(0);
			}
		}

		internal eStrategyType StrategyType
		{
			get
			{
				return (eStrategyType)GetUInt16(4);
			}
		}

		internal UInt16 StrategyParameter
		{
			get
			{
				return GetUInt16(6);
			}
		}

		internal UInt16 MaximumNumberOfEntries
		{
			get
			{
				return GetUInt16(8);
			}
		}

		internal eFileType FileType
		{
			get
			{
				return (eFileType)GetByte(11);
			}
		}

		internal lb_addr ParentICBLocation
		{
			get
			{
				return parentICBLocation;
			}
		}

		internal eICBFlags Flags
		{
			get
			{
				// FileEntry.ReadAllocationDescriptors uses only the low three bits of this value,
				// to select the descriptor type.
				return (eICBFlags)GetUInt16(18);
			}
		}
	}
}
