using System;
using System.IO;

namespace ValleTec.UDF.Base
{
	/// <summary>
	/// Sparing Table (UDF 2.2.12): map entries of an original packet location (a block of the
	/// partition) and the sector it was moved to.
	/// </summary>
	internal class SparingTable : Descriptor
	{
		protected EntityID sparingIdentifier = new EntityID();

		internal SparingTable(byte[] data)
			: base(data, 0)
		{
			expectedTagId = eTagId.TAGID_UNDEFINED;

			if (!IsValid || SparingIdentifier.Identifier != "*UDF Sparing Table"
				|| 56 + 8 * ReallocationTableLength > data.Length)
				throw new InvalidDataException("Invalid Sparing Table");
		}

		internal override void SetRawData(byte[] data, int offset)
		{
			base.SetRawData(data, offset);
			if (data != null)
			{
				sparingIdentifier.SetRawData(data, offset + 16);
			}
			else
			{
				sparingIdentifier.SetRawData(null);
			}
		}

		internal EntityID SparingIdentifier
		{
			get
			{
				return sparingIdentifier;
			}
		}

		internal UInt16 ReallocationTableLength
		{
			get
			{
				return GetUInt16(48);
			}
		}

		internal UInt32 GetOriginalLocation(int index)
		{
			return GetUInt32(56 + 8 * index);
		}

		internal UInt32 GetMappedLocation(int index)
		{
			return GetUInt32(60 + 8 * index);
		}
	}
}
