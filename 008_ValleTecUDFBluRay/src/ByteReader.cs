using System;
using System.IO;

namespace ValleTec.UDF.BluRay
{
	/// <summary>
	/// Big-endian reads of the playlist and clip info fields from a stream; reading past the end
	/// throws EndOfStreamException.
	/// </summary>
	internal static class ByteReader
	{
		public static byte ReadByte(Stream stream)
		{
			int value = stream.ReadByte();
			if (value < 0)
				throw new EndOfStreamException();
			return (byte)value;
		}

		public static UInt16 ReadUInt16(Stream stream)
		{
			return (UInt16)((ReadByte(stream) << 8) | ReadByte(stream));
		}

		public static string ReadAsciiString(Stream stream, int length)
		{
			byte[] bytes = new byte[length];
			for (int i = 0; i < length; i++)
				bytes[i] = ReadByte(stream);
			return System.Text.Encoding.ASCII.GetString(bytes);
		}
	}
}
