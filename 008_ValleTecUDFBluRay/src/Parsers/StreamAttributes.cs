using System;
using ValleTec.Core;

namespace ValleTec.UDF.BluRay.Parsers
{
	//StreamAttributes is not seperated by fields in TS_PlayList, that means you can't tell if there are some stream attributes missing or not
	// so we just implement stream attributes for those we really needed.
	internal class StreamAttributes
	{
		public byte Length { get; set; }
		public long EndPosition { get; set; }

		//main fields
		public byte StreamCodingType { get; set; }			//1B

		//"StreamCodingType" - "Video" -> "VideoFormat" - "FrameRate"
		//"Followings" -> "LanguageCode"
		//"Audio" -> "AudioFormat" - "SampleRate" - "LanguageCode"
		//"Presentation Graphics"(Subtitle) -> "LanguageCode"
		//"Interactive Graphics" -> "LanguageCode"
		//"Text Subtitle" -> "CharacterCode" - "LanguageCode"
		public byte VideoFormat { get; set; }
		public byte FrameRate { get; set; }
		public byte AudioFormat { get; set; }
		public byte SampleRate { get; set; }
		public byte CharacterCode { get; set; }
		public string LanguageCode { get; set; }

		//other fields are skipped in this implementation

		public StreamAttributes (BitInputStream input_stream)
		{
			try
			{
				Length = input_stream.read_bits_as_byte (8);
				// Length counts the bytes after the length byte itself, so the block ends Length
				// bytes after this position.
				EndPosition = input_stream.tell () + Length;

				StreamCodingType = input_stream.read_bits_as_byte (8);

				//video
				if (StreamCodingType == 0x02 || StreamCodingType == 0x1B || StreamCodingType == 0xEA) {
					VideoFormat = input_stream.read_bits_as_byte (4);
					FrameRate = input_stream.read_bits_as_byte (4);
				}
				//audio
				else if (StreamCodingType == 0x80 || StreamCodingType == 0x81 || StreamCodingType == 0x82 || StreamCodingType == 0x83 ||
				         StreamCodingType == 0x84 || StreamCodingType == 0x85 || StreamCodingType == 0x86 || StreamCodingType == 0xA1 ||
				         StreamCodingType == 0xA2) {
					AudioFormat = input_stream.read_bits_as_byte (4);
					SampleRate = input_stream.read_bits_as_byte (4);
					LanguageCode = input_stream.read_string (3);
				}
				//subtitle
				else if (StreamCodingType == 0x90 || StreamCodingType == 0x91) {
					LanguageCode = input_stream.read_string (3);
				}
				//text subtitle
				else if (StreamCodingType == 0x92) {
					CharacterCode = input_stream.read_bits_as_byte (8);
					LanguageCode = input_stream.read_string (3);
				}

				// Seeking to EndPosition skips any unparsed bytes, and also stream types that
				// match none of the branches above.
				input_stream.seek (EndPosition);
				EndPosition = input_stream.tell ();
			}
			catch (Exception ex) {
				throw new Exception ("Couldn't parse StreamAttributes." + ex.Message);
			}
		}

		public void Write (BitOutputStream stream)
		{
			stream.Write (Length);
			stream.Write (StreamCodingType);

			//video
			if (StreamCodingType == 0x02 || StreamCodingType == 0x1B || StreamCodingType == 0xEA) {
				// The two 4-bit fields are written in the opposite order from how they are read,
				// and write is not checked against read here.
				stream.Write (FrameRate, 4);
				stream.Write (VideoFormat, 4);
			}
			//audio
			else if (StreamCodingType == 0x80 || StreamCodingType == 0x81 || StreamCodingType == 0x82 || StreamCodingType == 0x83 ||
				StreamCodingType == 0x84 || StreamCodingType == 0x85 || StreamCodingType == 0x86 || 
				StreamCodingType == 0xA1 || StreamCodingType == 0xA2) {
				stream.Write (SampleRate, 4);
				stream.Write (AudioFormat, 4);
				stream.Write (LanguageCode);
			}
			//subtitle
			else if (StreamCodingType == 0x90 || StreamCodingType == 0x91) {
				stream.Write (LanguageCode);
			}
			//text subtitle
			else if (StreamCodingType == 0x92) {
				stream.Write (CharacterCode);
				stream.Write (LanguageCode);
			}

			// Pads with zeros up to the recorded end. If the written fields go past EndPosition,
			// diff is negative and nothing is written.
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
