/*
 * Reads and writes an 8-byte user-operation mask: 34 single bits of flags and reserved bits, a
 * 6-bit reserved field, then 3 reserved bytes. The constructor takes bits starting from the most
 * significant bit of each byte. Write rebuilds each byte one bit at a time starting from bit 0, so
 * within every byte the write order is the exact reverse of the read order. The table has a fixed
 * size and no length field, so nothing is skipped or padded.
 */
using System;
using ValleTec.Core;

namespace ValleTec.UDF.BluRay.Parsers
{
	//Menu related, skip these stuff for now
	internal class UOMaskTable
	{
		/// <summary>
		/// Each flag holds 0 or 1 as read from a single bit, and Write turns any nonzero value into
		/// a set bit.
		/// </summary>
		public byte MenuCall { get; set; } //1 bit
		public byte TitleSearch { get; set; } //1 bit
		public byte ChapterSearch { get; set; } //1 bit
		public byte TimeSearch { get; set; } //1 bit
		public byte SkipToNextPoint { get; set; } //1 bit
		public byte SkipToPrevPoint { get; set; } //1 bit

		byte skip1; //1 bit
		public byte Stop { get; set; } //1 bit
		public byte PauseOn { get; set; } //1 bit

		byte skip2; //1 bit
		public byte StillOff { get; set; } //1 bit
		public byte ForwardPlay { get; set; } //1 bit
		public byte BackwardPlay { get; set; } //1 bit
		public byte Resume { get; set; } //1 bit
		public byte MoveUpSelectedButton { get; set; } //1 bit
		public byte MoveDownSelectedButton { get; set; } //1 bit
		public byte MoveLeftSelectedButton { get; set; } //1 bit
		public byte MoveRightSelectedButton { get; set; } //1 bit
		public byte SelectButton { get; set; } //1 bit
		public byte ActivateButton { get; set; } //1 bit
		public byte SelectAndActivateButton { get; set; } //1 bit
		public byte PrimaryAudioStreamNumberChange { get; set; } //1 bit
		byte skip3; //1 bit
		public byte AngleNumberChange { get; set; } //1 bit
		public byte PopupOn { get; set; } //1 bit
		public byte PopupOff { get; set; } //1 bit
		public byte PGEnableDisable { get; set; } //1 bit
		public byte PGStreamNumberChange { get; set; } //1 bit
		public byte SecondaryVideoEnableDisable { get; set; } //1 bit
		public byte SecondaryVideoStreamNumberChange { get; set; } //1 bit
		public byte SecondaryAudioEnableDisable { get; set; } //1 bit
		public byte SecondaryAudioStreamNumberChange { get; set; } //1 bit
		byte skip4; //1 bit
		public byte SecondaryPGStreamNumberChange { get; set; } //1 bit

		/// <summary>
		/// The six reserved bits that close the fifth byte, after skip4 and
		/// SecondaryPGStreamNumberChange.
		/// </summary>
		byte skip6; //6 bit

		/// <summary>
		/// The last three bytes, kept as read so Write can reproduce them.
		/// </summary>
		byte[] skip5; //24 bit

		public UOMaskTable (BitInputStream input_stream)
		{
			try
			{
				// Bytes one to four are read as 8 flags each. MenuCall sits at the top bit of the
				// first byte, and SecondaryAudioStreamNumberChange at the lowest bit of the
				// fourth.
				MenuCall = input_stream.read_bits_as_byte (1);
				TitleSearch = input_stream.read_bits_as_byte (1);
				ChapterSearch = input_stream.read_bits_as_byte (1);
				TimeSearch = input_stream.read_bits_as_byte (1);
				SkipToNextPoint = input_stream.read_bits_as_byte (1);
				SkipToPrevPoint = input_stream.read_bits_as_byte (1);
				skip1 = input_stream.read_bits_as_byte (1);
				Stop = input_stream.read_bits_as_byte (1);
				PauseOn = input_stream.read_bits_as_byte (1);
				skip2 = input_stream.read_bits_as_byte (1);
				StillOff = input_stream.read_bits_as_byte (1);
				ForwardPlay = input_stream.read_bits_as_byte (1);
				BackwardPlay = input_stream.read_bits_as_byte (1);
				Resume = input_stream.read_bits_as_byte (1);
				MoveUpSelectedButton = input_stream.read_bits_as_byte (1);
				MoveDownSelectedButton = input_stream.read_bits_as_byte (1);
				MoveLeftSelectedButton = input_stream.read_bits_as_byte (1);
				MoveRightSelectedButton = input_stream.read_bits_as_byte (1);
				SelectButton = input_stream.read_bits_as_byte (1);
				ActivateButton = input_stream.read_bits_as_byte (1);
				SelectAndActivateButton = input_stream.read_bits_as_byte (1);
				PrimaryAudioStreamNumberChange = input_stream.read_bits_as_byte (1);
				skip3 = input_stream.read_bits_as_byte (1);
				AngleNumberChange = input_stream.read_bits_as_byte (1);
				PopupOn = input_stream.read_bits_as_byte (1);
				PopupOff = input_stream.read_bits_as_byte (1);
				PGEnableDisable = input_stream.read_bits_as_byte (1);
				PGStreamNumberChange = input_stream.read_bits_as_byte (1);
				SecondaryVideoEnableDisable = input_stream.read_bits_as_byte (1);
				SecondaryVideoStreamNumberChange = input_stream.read_bits_as_byte (1);
				SecondaryAudioEnableDisable = input_stream.read_bits_as_byte (1);
				SecondaryAudioStreamNumberChange = input_stream.read_bits_as_byte (1);
				// The fifth byte starts with skip4 and SecondaryPGStreamNumberChange in its two
				// top bits, and its six low bits form skip6.
				skip4 = input_stream.read_bits_as_byte (1);
				SecondaryPGStreamNumberChange = input_stream.read_bits_as_byte (1);

				skip6 = input_stream.read_bits_as_byte (6);

				skip5 = input_stream.read_bytes (3);
			}
			catch (Exception ex) {
				throw new Exception ("Couldn't parse UOMaskTable." + ex.Message);
			}
		}

		public void Write (BitOutputStream stream)
		{
			// The first byte is rebuilt from bit 0: Stop lands on bit 0 and MenuCall on bit 7, the
			// positions the constructor read them from.
			stream.Write (Convert.ToBoolean (Stop));
			stream.Write (Convert.ToBoolean (skip1));
			stream.Write (Convert.ToBoolean (SkipToPrevPoint));
			stream.Write (Convert.ToBoolean (SkipToNextPoint));
			stream.Write (Convert.ToBoolean (TimeSearch));
			stream.Write (Convert.ToBoolean (ChapterSearch));
			stream.Write (Convert.ToBoolean (TitleSearch));
			stream.Write (Convert.ToBoolean (MenuCall));

			// The second byte, again lowest bit first, runs from MoveDownSelectedButton on bit 0
			// up to PauseOn on bit 7.
			stream.Write (Convert.ToBoolean (MoveDownSelectedButton));
			stream.Write (Convert.ToBoolean (MoveUpSelectedButton));
			stream.Write (Convert.ToBoolean (Resume));
			stream.Write (Convert.ToBoolean (BackwardPlay));
			stream.Write (Convert.ToBoolean (ForwardPlay));
			stream.Write (Convert.ToBoolean (StillOff));
			stream.Write (Convert.ToBoolean (skip2));
			stream.Write (Convert.ToBoolean (PauseOn));
			// The third byte runs from AngleNumberChange on bit 0 up to MoveLeftSelectedButton on
			// bit 7.
			stream.Write (Convert.ToBoolean (AngleNumberChange));
			stream.Write (Convert.ToBoolean (skip3));
			stream.Write (Convert.ToBoolean (PrimaryAudioStreamNumberChange));
			stream.Write (Convert.ToBoolean (SelectAndActivateButton));
			stream.Write (Convert.ToBoolean (ActivateButton));
			stream.Write (Convert.ToBoolean (SelectButton));
			stream.Write (Convert.ToBoolean (MoveRightSelectedButton));
			stream.Write (Convert.ToBoolean (MoveLeftSelectedButton));

			// The fourth byte runs from SecondaryAudioStreamNumberChange on bit 0 up to PopupOn on
			// bit 7.
			stream.Write (Convert.ToBoolean (SecondaryAudioStreamNumberChange));
			stream.Write (Convert.ToBoolean (SecondaryAudioEnableDisable));
			stream.Write (Convert.ToBoolean (SecondaryVideoStreamNumberChange));
			stream.Write (Convert.ToBoolean (SecondaryVideoEnableDisable));
			stream.Write (Convert.ToBoolean (PGStreamNumberChange));
			stream.Write (Convert.ToBoolean (PGEnableDisable));
			stream.Write (Convert.ToBoolean (PopupOff));
			stream.Write (Convert.ToBoolean (PopupOn));
			// Only the six low bits of skip6 are written, least significant first.
			stream.Write (Convert.ToBoolean (skip6 & 0x01));
			stream.Write (Convert.ToBoolean (skip6 & 0x02));
			stream.Write (Convert.ToBoolean (skip6 & 0x04));
			stream.Write (Convert.ToBoolean (skip6 & 0x08));
			stream.Write (Convert.ToBoolean (skip6 & 0x10));
			stream.Write (Convert.ToBoolean (skip6 & 0x20));

			// These two close the fifth byte on bits 6 and 7, above the six bits of skip6, so a
			// skip6 of 0x2A comes back as 0x2A.
			stream.Write (Convert.ToBoolean (SecondaryPGStreamNumberChange));
			stream.Write (Convert.ToBoolean (skip4));
			// The three reserved bytes are written back unchanged, bringing the table to 8 bytes.
			stream.Write (skip5);
		}
	}
}
