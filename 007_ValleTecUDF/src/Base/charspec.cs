/*
 * Reads a 64-byte character set spec: a type byte and a 63-byte ASCII info string. The comparer
 * puts null instances and instances without a buffer first, then compares the type and then the
 * info text.
 */
using System;
using System.Collections.Generic;

namespace ValleTec.UDF.Base
{
	internal class charspec : RawContainer, IComparer<charspec>
	{
		int IComparer<charspec>.Compare(charspec x, charspec y)
		{
			// Reference-equal instances, two nulls included, compare equal before any field is
			// read.
			if (x == y)
			{
				return 0;
			}
			else if (x == null)
			{
				return -1;
			}
			else if (y == null)
			{
				return 1;
			}
			if ((x.raw == null) && (y.raw == null))
			{
				return 0;
			}
			else if (x.raw == null)
			{
				return -1;
			}
			else if (y.raw == null)
			{
				return 1;
			}

			int result = x.CharacterSetType.CompareTo(y.CharacterSetType);
			if(result != 0)
			{
				return result;
			}
			// String.CompareTo uses culture-sensitive ordering.
			result = x.CharacterSetInfo.CompareTo(y.CharacterSetInfo);
			return result;
		}

		internal charspec(byte[] data, int offset)
			: base(data, offset)
		{
		}

		internal charspec(byte[] data)
			: base(data)
		{
		}

		internal charspec()
		{
		}

		internal Byte CharacterSetType
		{
			get
			{
				return GetByte(0);
			}
		}

		internal String CharacterSetInfo
		{
			get
			{
				return GetAsciiString(1, 63);
			}
		}
	}
}
