using System;

namespace ValleTec.UDF.Base
{
	/// <summary>
	/// Short allocation descriptor (ECMA-167 4/14.14.1): an extent in the partition of the ICB that holds it.
	/// </summary>
	internal class short_ad : ad
	{
		internal short_ad(byte[] data, int offset)
			: base(data, offset)
		{
		}

		internal short_ad(byte[] data)
			: base(data)
		{
		}

		internal short_ad()
		{
		}

		internal override uint Length
		{
			get
			{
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

		internal override uint Position
		{
			get
			{
				return GetUInt32(4);
			}
		}

		internal override uint ObjectSize
		{
			get
			{
				return 8;
			}
		}
	}
}
