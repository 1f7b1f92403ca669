/*
 * Parses and re-serializes one length-prefixed stream entry. The constructor reads the fields
 * chosen by StreamType and skips to the end of the declared length. Write emits the same fields
 * and zero-pads back up to that end.
 */
using System;
using ValleTec.Core;

namespace ValleTec.UDF.BluRay.Parsers
{
	internal class StreamEntry
	{
		public byte Length { get; set; }			//1B
		public long EndPosition { get; set; }

		//main fields
		public byte StreamType { get; set; }		//1B
		public byte RefToSubPathID { get; set; }	//1B
		public byte RefToSubClipID { get; set; }	//1B
		public UInt16 RefToStreamPID { get; set; }	//2B

		public StreamEntry (BitInputStream input_stream)
		{
			try
			{
				Length = input_stream.read_bits_as_byte (8);
				// Length counts the bytes after the length byte itself, so a length byte read at
				// offset 100 with value 9 gives EndPosition 110.
				EndPosition = input_stream.tell () + Length;

				StreamType = input_stream.read_bits_as_byte (8);

				if (StreamType == 1) {
					RefToStreamPID = input_stream.read_bits_as_ushort (16);
				} else if (StreamType == 2) {
					RefToSubPathID = input_stream.read_bits_as_byte (8);
					RefToSubClipID = input_stream.read_bits_as_byte (8);
					RefToStreamPID = input_stream.read_bits_as_ushort (16);
				} else if (StreamType == 3) {
					RefToSubPathID = input_stream.read_bits_as_byte (8);
					RefToStreamPID = input_stream.read_bits_as_ushort (16);
				} else if (StreamType == 4) {
					RefToSubPathID = input_stream.read_bits_as_byte (8);
					RefToSubClipID = input_stream.read_bits_as_byte (8);
					RefToStreamPID = input_stream.read_bits_as_ushort (16);
				}

				// Seeking to EndPosition skips any bytes this parser does not decode. A type other
				// than 1 to 4 reads nothing past StreamType.
				input_stream.seek (EndPosition);
				EndPosition = input_stream.tell ();
			}
			catch (Exception ex) {
				throw new Exception ("Couldn't parse StreamEntry." + ex.Message);
			}
		}

		public void Write (BitOutputStream stream)
		{
			stream.Write (Length);
			stream.Write (StreamType);

			if (StreamType == 1) {
				stream.Write (RefToStreamPID);
			} else if (StreamType == 2) {
				stream.Write (RefToSubPathID);
				stream.Write (RefToSubClipID);
				stream.Write (RefToStreamPID);
			} else if (StreamType == 3) {
				stream.Write (RefToSubPathID);
				stream.Write (RefToStreamPID);
			} else if (StreamType == 4) {
				stream.Write (RefToSubPathID);
				stream.Write (RefToSubClipID);
				stream.Write (RefToStreamPID);
			}

			if (EndPosition != stream.CurrentBytePosition) {
				byte empty = 0;

				// Padding counts from the writer's current byte, so it lines up only when output
				// sits at the offsets the input was read from. For type 1 with Length 9 at offset
				// 100, writing ends at 104 and six zero bytes follow.
				int diff = (int)(EndPosition - stream.CurrentBytePosition);

				for (int i = 0; i < diff; i++) {
					stream.Write (empty);
				}
			}
		}
	}
}
