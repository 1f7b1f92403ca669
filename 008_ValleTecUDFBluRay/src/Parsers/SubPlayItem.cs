/*
 * Parses and re-serializes one sub play item: a 2-byte length, a clip file name and codec
 * identifier, a packed flag byte, the STC reference, the in and out times, and the sync fields.
 * The constructor ends at the declared end whatever it has read. Write emits the same fields and
 * zero-pads up to that end.
 */
using System;
using ValleTec.Core;

namespace ValleTec.UDF.BluRay.Parsers
{
	internal class SubPlayItem
	{
		public UInt16 Length { get; set; }						//2B
		public long EndPosition { get; set; }

		//main part
		public string ClipInformationFileName { get; set; }		//5B - String
		public string ClipCodecIdentifier { get; set; }			//4B - String

		public byte ConnectionCondition { get; set; }			//4 bits
		public byte IsMultiClipEntries { get; set; }				//1 bit

		public byte RefToSTCID { get; set; }						//1B
		public UInt32 INTime { get; set; }						//4B
		public UInt32 OUTTime { get; set; }						//4B
		public UInt16 SyncPlayItemID { get; set; }				//2B
		public uint SyncStartPTS { get; set; }					//4B

		//other fields are skipped in this implementation
		byte[] skip1;
		byte skip2;

		public SubPlayItem (BitInputStream input_stream)
		{
			try
			{
				Length = input_stream.read_bits_as_ushort (16);
				EndPosition = input_stream.tell () + Length;

				ClipInformationFileName = input_stream.read_string (5);
				ClipCodecIdentifier = input_stream.read_string (4);
				skip1 = input_stream.read_bytes (3);
				// These 3 bits, the 4-bit connection condition and the 1-bit multi-clip flag share
				// one byte, most significant bit first.
				skip2 = input_stream.read_bits_as_byte (3);
				ConnectionCondition = input_stream.read_bits_as_byte (4);

				byte isMulti = input_stream.read_bits_as_byte (1);
				IsMultiClipEntries = isMulti;


				RefToSTCID = input_stream.read_bits_as_byte (8);

				INTime = input_stream.read_bits_as_uint (32);
				OUTTime = input_stream.read_bits_as_uint (32);

				SyncPlayItemID = input_stream.read_bits_as_ushort (16);
				SyncStartPTS = input_stream.read_bits_as_uint (32);

				input_stream.seek (EndPosition);
				EndPosition = input_stream.tell ();
			}
			catch (Exception ex) {
				throw new Exception ("Couldn't parse SubPlayItem. " + ex.Message);
			}
		}

		public void Write (BitOutputStream stream)
		{
			stream.Write (Length);

			stream.Write (ClipInformationFileName);
			stream.Write (ClipCodecIdentifier);
			stream.Write (skip1);
			// The packed byte is rebuilt one bit at a time from bit 0 upward: first the multi-clip
			// flag, then the connection condition bits lowest first, then the three reserved bits.
			// This mirrors the read order.
			stream.Write (Convert.ToBoolean (IsMultiClipEntries));
			stream.Write ((ConnectionCondition & 0x01) == 1);
			stream.Write ((ConnectionCondition & 0x02) == 2);
			stream.Write ((ConnectionCondition & 0x04) == 4);
			stream.Write ((ConnectionCondition & 0x08) == 8);
			stream.Write ((skip2 & 0x01) == 1);
			stream.Write ((skip2 & 0x02) == 2);
			stream.Write ((skip2 & 0x04) == 4);
			stream.Write (RefToSTCID);

			stream.Write (INTime);
			stream.Write (OUTTime);

			stream.Write (SyncPlayItemID);
			stream.Write (SyncStartPTS);

			// The decoded fields take 28 bytes after the length field, so a Length of 28 needs no
			// padding and a Length of 32 gets four zero bytes.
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
