/*
 * Abstract base for allocation descriptors. CreateByType maps the allocation type to short_ad,
 * long_ad or ext_ad and throws FormatException for anything else, embedded data included. Callers
 * load a descriptor with SetRawData and then attach its partition map through SetPartitionMap
 * before using Position.
 */
using System;

namespace ValleTec.UDF.Base
{
	internal abstract class ad : RawContainer
	{
		GenericPartitionMap partitionMap;

		internal abstract uint Length { get; }
		internal abstract uint Position { get; }
		internal abstract ExtentType Type { get; }
		/// <summary>
		/// Number of bytes one descriptor takes, used to step to the next one.
		/// </summary>
		internal abstract uint ObjectSize { get; }

		internal static ad CreateByType(eAllocatorDescriptorType allocatorType)
		{
			switch (allocatorType)
			{
				case eAllocatorDescriptorType.Short:
					return new short_ad();

				case eAllocatorDescriptorType.Long:
					return new long_ad();

				case eAllocatorDescriptorType.Extended:
					return new ext_ad();

				default:
					throw new System.FormatException("Invalid Allocator Descriptor Type");
			}
		}

		/// <summary>
		/// The base version ignores volume and keeps the current map; ext_ad overrides this to
		/// choose a map itself.
		/// </summary>
		internal virtual void SetPartitionMap(GenericPartitionMap currentPartitionMap, LogicalVolumeDescriptor volume)
		{
			PartitionMap = currentPartitionMap;
		}

		internal ad(byte[] data, int offset)
			: base(data, offset)
		{
		}

		internal ad(byte[] data)
			: base(data)
		{
		}

		internal ad()
		{
		}

		internal virtual GenericPartitionMap PartitionMap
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
	}
}
