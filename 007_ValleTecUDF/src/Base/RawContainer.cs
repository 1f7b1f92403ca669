/*
 * Base for the on-disk structures. It holds a byte array and an offset, and every getter reads
 * relative to that offset, so many views can share one buffer without copying. SetRawData is the
 * one place a view moves, and subclasses override it to move their nested views with it. Integer
 * and string decoding is handed to UDF helpers, and GetDateTime builds a DateTime from the packed
 * timestamp fields.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace ValleTec.UDF.Base
{
    public class RawContainer
    {
        protected byte[] raw;
        protected int rawOffset;

        internal RawContainer(byte[] data, int offset)
        {
            // This calls the virtual SetRawData, so a subclass override runs before the subclass
            // constructor body, but after the subclass field initializers.
            SetRawData(data, offset);
        }

        internal RawContainer(byte[] data)
            : this(data, 0)
        {
        }

        internal RawContainer()
            : this(null, 0)
        {
        }

        internal virtual void SetRawData(byte[] data, int offset)
        {
            raw = data;
            rawOffset = offset;
        }

        internal void SetRawData(byte[] data)
        {
            SetRawData(data, 0);
        }

        internal string GetAsciiString(int offset, int size)
        {
            // Trims NUL, newline, tab and space from both ends of the fixed-width field.
            return Encoding.ASCII.GetString(raw, rawOffset + offset, size).Trim("\0\n\t ".ToCharArray());
        }

        internal string GetString(int offset, int size)
        {
            string value = UDF.GetString(raw, rawOffset + offset, size).Trim("\0\n\t ".ToCharArray());
            // After trimming, everything from an inner NUL onward is dropped.
            int nullPos = value.IndexOf('\0');
            if (nullPos >= 0)
            {
                return value.Remove(nullPos);
            }
			
			return value;
		}

		internal byte GetByte(int offset)
		{
			return raw[rawOffset + offset];
		}

		internal UInt16 GetUInt16(int offset)
		{
			return UDF.ToUInt16(raw, rawOffset + offset);
		}

		internal Int16 GetInt16(int offset)
		{
			return UDF.ToInt16(raw, rawOffset + offset);
		}

		internal UInt32 GetUInt32 (int offset)
		{
			return UDF.ToUInt32(raw, rawOffset + offset);
		}

		internal Int32 GetInt32(int offset)
		{
			return UDF.ToInt32(raw, rawOffset + offset);
		}

		internal UInt64 GetUInt64(int offset)
		{
			return UDF.ToUInt64(raw, rawOffset + offset);
		}

		internal Int64 GetInt64(int offset)
		{
			return UDF.ToInt64(raw, rawOffset + offset);
		}

		internal ArraySegment<byte> GetArraySegment(int offset, int size)
		{
			return new ArraySegment<byte>(raw, rawOffset + offset, size);
		}

		internal DateTime GetDateTime(int offset)
		{
			// Only the top four bits are kept: 0 gives Utc, 1 gives Local and any other value
			// gives Unspecified.
			UInt16 typeAndTZ = (UInt16)(GetUInt16(offset) >> 12);
			DateTimeKind kind = DateTimeKind.Unspecified;
			switch (typeAndTZ)
			{
				case 0:
					kind = DateTimeKind.Utc;
					break;

				case 1:
					kind = DateTimeKind.Local;
					break;
			}

			DateTime value = new DateTime(
			    GetUInt16(offset + 2),
			    GetByte(offset + 4),
			    GetByte(offset + 5),
			    GetByte(offset + 6),
			    GetByte(offset + 7),
			    GetByte(offset + 8), 0,
			    kind);

			// The sum is in milliseconds, as AddMilliseconds expects: bytes 9, 10 and 11 are
			// weighted by 10, 1/10 and 1/1000. Example: 12, 3 and 50 give 120 + 0.3 + 0.05 =
			// 120.35.
			double microSeconds = GetByte(offset + 9) * 10 + GetByte(offset + 10) / 10.0 + GetByte(offset + 11) / 1000.0;
			value = value.AddMilliseconds(microSeconds);

			return value;
		}
	}
}
