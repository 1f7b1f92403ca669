/*
 * Reads an 8-byte extent: a UInt32 length followed by a UInt32 location, both read relative to the
 * container's offset.
 */
using System;

namespace ValleTec.UDF.Base
{
	internal class extent_ad : RawContainer
	{
		internal extent_ad(byte[] data, int offset)
			: base(data, offset)
		{
		}

		internal extent_ad(byte[] data)
			: base(data)
		{
		}

		internal extent_ad()
		{
		}

		internal UInt32 Length
		{
			get
			{
				return GetUInt32(0);
			}
		}

		internal UInt32 Location
		{
			get
			{
				return GetUInt32(4);
			}
		}
	}
}
