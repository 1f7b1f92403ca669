/*
 * Reads a file entry and walks its allocation descriptors. Fixed-offset getters read fields
 * straight from the shared raw buffer, while icbTag, extendedAttributeICB and
 * implementationIdentifier are child views that each SetRawData call moves.
 * ReadAllocationDescriptors uses the ICB flags to pick a descriptor type, reads descriptors from
 * the entry's own bytes and follows continuation extents into further blocks read through the
 * supplied delegate. Most getters are virtual so ExtendedFileEntry can move them.
 */
using System;
using System.Collections.Generic;

namespace ValleTec.UDF.Base
{
	internal class FileEntry : Descriptor
	{
		/// <summary>
		/// Location of this entry as given to the constructor; it is kept apart from the raw bytes,
		/// and SetRawData does not touch it.
		/// </summary>
		lb_addr address;
		protected icbtag icbTag = new icbtag();
		protected long_ad extendedAttributeICB = new long_ad();
		protected EntityID implementationIdentifier = new EntityID();

		internal FileEntry(lb_addr address, byte[] data, int offset)
			: base(data, offset)
		{
			expectedTagId = eTagId.TAGID_FILE_ENTRY;
			Address = address;
		}

		internal FileEntry(lb_addr address, byte[] data)
			: this(address, data, 0)
		{
		}

		internal FileEntry(lb_addr address)
			: this(address, null, 0)
		{
		}

		internal override void SetRawData(byte[] data, int offset)
		{
			base.SetRawData(data, offset);
			if (data != null)
			{
				icbTag.SetRawData(data, offset + 16);
				extendedAttributeICB.SetRawData(data, offset + 112);
				implementationIdentifier.SetRawData(data, offset + 128);
			}
			else
			{
				icbTag.SetRawData(null);
				extendedAttributeICB.SetRawData(null);
				implementationIdentifier.SetRawData(null);
			}
		}

		/// <summary>
		/// Returns null for embedded data. Otherwise it returns the descriptors up to the recorded
		/// length or up to the first zero-length entry. currentPartitionMap is handed to each
		/// descriptor, and volume supplies the block size and the sectors per block used to read
		/// continuation blocks.
		/// </summary>
		internal virtual List<ad> ReadAllocationDescriptors(GenericPartitionMap currentPartitionMap, LogicalVolumeDescriptor volume, ReadSectorsDelegate reader)
		{
			List<ad> allocationDescriptors = new List<ad>();
			// index is an absolute position in raw, so rawOffset is added. Example: rawOffset 0,
			// no extended attributes and 40 bytes of ext_ad give index 176 and maxIndex 216, which
			// yields two 20-byte descriptors at 176 and 196.
			uint index = (uint)rawOffset + AllocationDescriptorsOffset;
			uint maxIndex = LengthOfAllocationDescriptors + index;
			// The low three bits of the ICB flags select short, long, extended or embedded
			// descriptors.
			eAllocatorDescriptorType type = (eAllocatorDescriptorType)((UInt16)IcbTag.Flags & 0x07);
			ad descriptor = null;
			if (type != eAllocatorDescriptorType.Embedded)
			{
				descriptor = ad.CreateByType(type);
			}
			else
			{
				return null;
			}

			// currentRaw starts as the entry's buffer and is replaced by each continuation block;
			// after that, index and maxIndex are positions in that block.
			byte[] currentRaw = raw;
			HashSet<UInt32> visitedExtentBlocks = new HashSet<UInt32>();
			while (index < maxIndex)
			{
				// The sum is done in 64-bit arithmetic so a large index cannot wrap before the
				// comparison.
				if ((ulong)index + descriptor.ObjectSize > (ulong)currentRaw.Length)
				{
					throw new System.IO.InvalidDataException("Allocation descriptor exceeds available data");
				}

				descriptor.SetRawData(currentRaw, (int)index);
				// A zero length ends the list early.
				if (descriptor.Length == 0)
				{
					return allocationDescriptors;
				}

				descriptor.SetPartitionMap(currentPartitionMap, volume);
				// A continuation descriptor points at a block that holds more descriptors; the
				// inner loop follows chained continuations until it reaches an ordinary
				// descriptor.
				while (descriptor.Type == ExtentType.Continuation)
				{
					UInt32 physicalBlock = descriptor.PartitionMap.TranslateAddress(descriptor.Position);
					// Each physical block that is followed is recorded, so a chain that comes back
					// to a block throws instead of looping forever.
					if (!visitedExtentBlocks.Add(physicalBlock))
					{
						throw new System.IO.InvalidDataException("Circular AllocationExtentDescriptor chain");
					}

					currentRaw = new byte[volume.LogicalBlockSize];
					reader(physicalBlock, (UInt16)volume.SectorInBlock, currentRaw, 0);
					AllocationExtentDescriptor aed = new AllocationExtentDescriptor(currentRaw);
					if (aed.IsValid == false)
					{
						throw new System.IO.InvalidDataException("Failed to read AllocationExtentDescriptor");
					}

					// Descriptors in the extent block start after its 24-byte header, which is the
					// 16-byte tag plus the two UInt32 fields.
					index = (uint)24;
					maxIndex = index + aed.LengthOfAllocationDescriptors;
					descriptor.SetRawData(currentRaw, (int)index);
					descriptor.SetPartitionMap(currentPartitionMap, volume);
				}

				allocationDescriptors.Add(descriptor);
				index += descriptor.ObjectSize;
				// A new object is needed because the one just added still refers to its buffer and
				// offset; reusing it would change entries already in the list.
				descriptor = ad.CreateByType(type);
			}

			return allocationDescriptors;
		}

		internal virtual icbtag IcbTag
		{
			get
			{
				return icbTag;
			}
		}

		internal virtual UInt32 Uid
		{
			get
			{
				return GetUInt32(36);
			}
		}

		internal virtual UInt32 Gid
		{
			get
			{
				return GetUInt32(40);
			}
		}

		internal virtual ePermissions Permissions
		{
			get
			{
				return (ePermissions)GetUInt32(44);
			}
		}

		internal virtual UInt16 FileLinkCount
		{
			get
			{
				return GetUInt16(48);
			}
		}

		internal virtual eRecordFormat RecordFormat
		{
			get
			{
				return (eRecordFormat)GetByte(50);
			}
		}

		internal virtual RecordDisplayAttributes RecordDisplayAttributes
		{
			get
			{
				return (RecordDisplayAttributes)GetByte(51);
			}
		}

		internal virtual UInt32 RecordLength
		{
			get
			{
				return GetUInt32(52);
			}
		}

		internal virtual UInt64 InformationLength
		{
			get
			{
				return GetUInt64(56);
			}
		}

		internal virtual UInt64 LogicalBlocksRecorded
		{
			get
			{
				return GetUInt64(64);
			}
		}

		internal virtual DateTime AccessDateTime
		{
			get
			{
				return GetDateTime(72);
			}
		}

		internal virtual DateTime ModificationDateTime
		{
			get
			{
				return GetDateTime(84);
			}
		}

		internal virtual DateTime AttributeDateTime
		{
			get
			{
				return GetDateTime(96);
			}
		}

		internal virtual UInt32 Checkpoint
		{
			get
			{
				return GetUInt32(108);
			}
		}

		internal virtual long_ad ExtendedAttributeICB
		{
			get
			{
				return extendedAttributeICB;
			}
		}

		internal virtual EntityID ImplementationIdentifier
		{
			get
			{
				return implementationIdentifier;
			}
		}

		internal virtual UInt64 UniqueId
		{
			get
			{
				return GetUInt64(160);
			}
		}

		internal virtual UInt32 LengthOfExtendedAttributes
		{
			get
			{
				return GetUInt32(168);
			}
		}

		internal virtual UInt32 LengthOfAllocationDescriptors
		{
			get
			{
				return GetUInt32(172);
			}
		}

		virtual protected uint ExtendedAttributesOffset
		{
			get
			{
				return 176;
			}
		}

		virtual protected uint AllocationDescriptorsOffset
		{
			get
			{
				// Allocation descriptors follow the variable-length extended attributes area.
				// Example: 176 plus 32 bytes of attributes gives 208.
				return ExtendedAttributesOffset + LengthOfExtendedAttributes;
			}
		}

		internal virtual ArraySegment<byte> AllocationDescriptors
		{
			get
			{
				// The offset passed here is relative to the entry, because GetArraySegment adds
				// rawOffset itself.
				return GetArraySegment((int)AllocationDescriptorsOffset, (int)LengthOfAllocationDescriptors);
			}
		}

		internal lb_addr Address
		{
			get
			{
				return address;
			}

			set
			{
				address = value;
			}
		}
	}
}
