/*
 * Reads a file set descriptor. Scalar fields and identifier strings are read on demand from fixed
 * offsets in the shared buffer. The two character set specs, the root and system stream directory
 * addresses, the domain identifier and the next-extent pointer are child views that SetRawData
 * places at their offsets after the base call has placed the tag. A null buffer clears every child
 * view, so none keeps pointing into an earlier buffer.
 */
using System;

namespace ValleTec.UDF.Base
{
	internal class FileSetDescriptor : Descriptor
	{
		protected charspec logicalVolumeIdentifierCharacterSet = new charspec();
		protected charspec fileSetCharacterSet = new charspec();
		protected long_ad rootDirectoryICB = new long_ad();
		protected EntityID domainIdentifier = new EntityID();
		protected long_ad nextExtent = new long_ad();
		protected long_ad systemStreamDirectoryICB = new long_ad();

		internal FileSetDescriptor(byte[] data, int offset)
			: base(data, offset)
		{
			expectedTagId = eTagId.TAGID_FILE_SET_DESCRIPTOR;
		}

		internal FileSetDescriptor(byte[] data)
			: this(data, 0)
		{
		}

		internal FileSetDescriptor()
			: this(null, 0)
		{
		}

		internal override void SetRawData(byte[] data, int offset)
		{
			base.SetRawData(data, offset);
			if (data != null)
			{
				// The 64-byte character set specs at 48 and 240 leave room between them for the
				// 128-byte volume identifier at 112, since 48 + 64 = 112 and 112 + 128 = 240.
				logicalVolumeIdentifierCharacterSet.SetRawData(data, offset + 48);
				fileSetCharacterSet.SetRawData(data, offset + 240);
				rootDirectoryICB.SetRawData(data, offset + 400);
				domainIdentifier.SetRawData(data, offset + 416);
				nextExtent.SetRawData(data, offset + 448);
				systemStreamDirectoryICB.SetRawData(data, offset + 464);
			}
			else
			{
				logicalVolumeIdentifierCharacterSet.SetRawData(null);
				fileSetCharacterSet.SetRawData(null);
				rootDirectoryICB.SetRawData(null);
				domainIdentifier.SetRawData(null);
				nextExtent.SetRawData(null);
				systemStreamDirectoryICB.SetRawData(null);
			}
		}

		internal DateTime RecordingDateandTime
		{
			get
			{
				return GetDateTime(16);
			}
		}

		internal UInt16 InterchangeLevel
		{
			get
			{
				return GetUInt16(28);
			}
		}

		internal UInt16 MaximumInterchangeLevel
		{
			get
			{
				return GetUInt16(30);
			}
		}

		internal UInt32 CharacterSetList
		{
			get
			{
				return GetUInt32(32);
			}
		}

		internal UInt32 MaximumCharacterSetList
		{
			get
			{
				return GetUInt32(36);
			}
		}

		internal UInt32 FileSetNumber
		{
			get
			{
				return GetUInt32(40);
			}
		}

		internal UInt32 FileSetDescriptorNumber
		{
			get
			{
				return GetUInt32(44);
			}
		}

		internal charspec LogicalVolumeIdentifierCharacterSet
		{
			get
			{
				return logicalVolumeIdentifierCharacterSet;
			}
		}

		internal String LogicalVolumeIdentifier
		{
			get
			{
				// GetString trims padding and cuts at the first NUL, so a 128-byte field can give
				// a shorter or empty name.
				return GetString(112, 128);
			}

		}

		internal charspec FileSetCharacterSet
		{
			get
			{
				return fileSetCharacterSet;
			}
		}

		internal String FileSetIdentifier
		{
			get
			{
				// The three 32-byte identifiers at 304, 336 and 368 are contiguous and end just
				// before the root directory address at 400.
				return GetString(304, 32);
			}

		}

		internal String CopyrightFileIdentifier
		{
			get
			{
				return GetString(336, 32);
			}
		}

		internal String AbstractFileIdentifier
		{
			get
			{
				return GetString(368, 32);
			}

		}

		internal long_ad RootDirectoryICB
		{
			get
			{
				return rootDirectoryICB;
			}
		}

		internal EntityID DomainIdentifier
		{
			get
			{
				return domainIdentifier;
			}
		}

		internal long_ad NextExtent
		{
			get
			{
				return nextExtent;
			}
		}

		internal long_ad SystemStreamDirectoryICB
		{
			get
			{
				return systemStreamDirectoryICB;
			}
		}
	}
}
