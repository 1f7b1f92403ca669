/*
 * Parses and re-serializes a sub-path record with a 4-byte length prefix. The constructor reads a
 * header, then a count-prefixed list of SubPlayItem records, and skips to the declared end. Write
 * emits the header, then each item through its own Write, then zero padding up to that end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValleTec.Core;

namespace ValleTec.UDF.BluRay.Parsers
{
	internal class SubPath
	{
		public uint Length { get; set; }			//4B
		public long EndPosition { get; set; }

		//main fields
		public byte SubPathType { get; set; }		//1B
		public byte IsRepeatSubPath { get; set; }			//1 bit
		public List<SubPlayItem> SubPlayItems { get; set; }	// SubPlayItem[SubPath_Count]

		//skipping fields
		byte skip1;
		byte skip25;
		byte skip2;
		byte skip3;

		public SubPath (BitInputStream input_stream)
		{
			try
			{
				Length = input_stream.read_bits_as_uint (32);
				// The 4-byte length excludes itself, so EndPosition is the offset just after the
				// length field plus Length.
				EndPosition = input_stream.tell () + Length;

				skip1 = input_stream.read_bits_as_byte (8);

				SubPathType = input_stream.read_bits_as_byte (8);

				skip25 = input_stream.read_bits_as_byte (8);
				skip2 = input_stream.read_bits_as_byte (8);
				// The seven reserved bits and the repeat flag together fill one byte, read most
				// significant bit first.
				skip3 = input_stream.read_bits_as_byte (7);
				IsRepeatSubPath = input_stream.read_bits_as_byte (1);
				byte i_subPathCount = input_stream.read_bits_as_byte (8);

				SubPlayItems = new List<SubPlayItem> ();

				//read main areas
				for (int i = 0; i < i_subPathCount; i++) {
					SubPlayItems.Add (new SubPlayItem (input_stream));
				}

				// Seeking past the declared end skips any bytes after the last item, and tell()
				// records where the reader actually landed.
				input_stream.seek (EndPosition);
				EndPosition = input_stream.tell ();
			}
			catch (Exception ex) {
				throw new Exception ("Couldn't parse SubPath." + ex.Message);
			}
		}

		public void Write (BitOutputStream stream)
		{
			stream.Write (Length);

			stream.Write (skip1);
			stream.Write (SubPathType);

			stream.Write (skip25);
			stream.Write (skip2);
			// The flag goes into bit 0, then the seven reserved bits least significant first, one
			// bit at a time. Read took them as a single 7-bit value.
			stream.Write (IsRepeatSubPath != 0);
			stream.Write ((skip3 & 0x01) == 1);
			stream.Write ((skip3 & 0x02) == 2);
			stream.Write ((skip3 & 0x04) == 4);
			stream.Write ((skip3 & 0x08) == 8);
			stream.Write ((skip3 & 0x10) == 16);
			stream.Write ((skip3 & 0x20) == 32);
			stream.Write ((skip3 & 0x40) == 64);

			// The count is written as one byte, matching the 8-bit count the reader takes, so it
			// must stay at or below 255.
			stream.Write ((byte)SubPlayItems.Count);

			for (int i = 0; i < SubPlayItems.Count; i++) {
				SubPlayItems [i].Write (stream);
			}

			if (EndPosition != stream.CurrentBytePosition) {
				byte empty = 0;

				int diff = (int)(EndPosition - stream.CurrentBytePosition);

				for (int i = 0; i < diff; i++) {
					stream.Write (empty);
				}
			}
		}
	}
}
