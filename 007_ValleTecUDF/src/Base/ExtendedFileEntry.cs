/*
 * Reads an extended file entry by reusing FileEntry's parsing and overriding each field whose
 * offset differs. From offset 64 on, extra fields push the layout back, so most getters read 8 to
 * 40 bytes later than in FileEntry. ExtendedAttributesOffset moves from 176 to 216, which also
 * moves where ReadAllocationDescriptors starts.
 */
using System;

namespace ValleTec.UDF.Base
{
	internal class ExtendedFileEntry : FileEntry
	{
		protected long_ad streamDirectoryICB = new long_ad();

		internal ExtendedFileEntry(lb_addr address, byte[] data, int offset)
			: base(address, data, offset)
		{
			expectedTagId = eTagId.TAGID_EXTENDED_FILE_ENTRY;
		}

		internal ExtendedFileEntry(lb_addr address, byte[] data)
			: this(address, data, 0)
		{
		}

		internal ExtendedFileEntry(lb_addr address)
			: this(address, null, 0)
		{
		}

		internal override void SetRawData(byte[] data, int offset)
		{
			// The base call first places extendedAttributeICB and implementationIdentifier at
			// FileEntry offsets 112 and 128; the calls below move them to 136 and 168, so this
			// order matters. In the null branch the base call has already cleared those two.
			base.SetRawData(data, offset);
			if (data != null)
			{
				streamDirectoryICB.SetRawData(data, offset + 152);
				extendedAttributeICB.SetRawData(data, offset + 136);
				implementationIdentifier.SetRawData(data, offset + 168);
			}
			else
			{
				streamDirectoryICB.SetRawData(null);
			}
		}

		internal long_ad StreamDirectoryICB
		{
			get
			{
				return streamDirectoryICB;
			}
		}

		internal UInt64 ObjectSize
		{
			get
			{
				return GetUInt64(64);
			}
		}

		internal override UInt64 LogicalBlocksRecorded
		{
			get
			{
				return GetUInt64(72);
			}
		}

		internal override DateTime AccessDateTime
		{
			get
			{
				return GetDateTime(80);
			}
		}

		internal override DateTime ModificationDateTime
		{
			get
			{
				return GetDateTime(92);
			}
		}

        internal virtual DateTime CreationDateTime
        {
            get
            {
                return GetDateTime(104);
            }
        }

		internal override DateTime AttributeDateTime
		{
			get
			{
				return GetDateTime(116);
			}
		}

		internal override UInt32 Checkpoint
		{
			get
			{
				return GetUInt32(128);
			}
		}

		internal override UInt64 UniqueId
		{
			get
			{
				return GetUInt64(200);
			}
		}

		internal override UInt32 LengthOfExtendedAttributes
		{
			get
			{
				return GetUInt32(208);
			}
		}

		internal override UInt32 LengthOfAllocationDescriptors
		{
			get
			{
				return GetUInt32(212);
			}
		}

		override protected uint ExtendedAttributesOffset
		{
			// Example: with LengthOfExtendedAttributes 0, the allocation descriptors start at byte
			// 216 of the entry.
			get
			{
				return 216;
			}
		}
	}
}
