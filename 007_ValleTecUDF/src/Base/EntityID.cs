/*
 * Reads a 32-byte entity identifier: a flags byte, a 23-byte ASCII identifier trimmed of padding,
 * and an 8-byte suffix returned as a segment over the shared buffer.
 */
using System;

namespace ValleTec.UDF.Base
{
	internal class EntityID : RawContainer
	{
		internal EntityID(byte[] data, int offset)
			: base(data, offset)
		{
		}

		internal EntityID(byte[] data)
			: base(data)
		{
		}

		internal EntityID()
		{
		}

		internal Byte Flags
		{
			get
			{
				return GetByte(0);
			}
		}

		internal String Identifier
		{
			get
			{
				return GetAsciiString(1, 23);
			}
		}

		internal ArraySegment<byte> IdentifierSuffix
		{
			get
			{
				return GetArraySegment(24, 8);
			}
		}
	}
}
