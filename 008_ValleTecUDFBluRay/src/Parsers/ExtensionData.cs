/*
 * Reads and rewrites an extension data block. The constructor reads a 32-bit length and, when it
 * is nonzero, a data block address, three kept bytes, an 8-bit entry count and a table giving each
 * entry's type, version, start address and length. It then jumps to each entry's address and reads
 * the entry as a string. Write puts the same fields back in the same order and pads with zero
 * bytes up to the end offset recorded during parsing.
 */
using System;
using System.Collections.Generic;

namespace ValleTec.UDF.BluRay.Parsers
{
    internal class ExtensionData
    {
        private byte[] skip;
        public uint Length { get; set; }
        public long EndPosition { get; set; }
        public uint DataBlockStartAddress { get; set; }
        public List<ushort> ExtDataType { get; set; }
        public List<ushort> ExtDataVersion { get; set; }
        public List<string> ExtDataEntry { get; set; }
        public List<uint> ExtDataStartAddress { get; set; }
        public List<uint> ExtDataLength { get; set; }

        public ExtensionData(BitInputStream input_stream)
        {
            try
            {
                // EndPosition first holds the offset just past the length field, the point Length
                // counts from. At the close of the constructor it is replaced by the block's end.
                Length = input_stream.read_bits_as_uint(32);
                EndPosition = input_stream.tell();

                // With a zero length nothing else is read and the lists stay null. Write checks
                // the same condition before touching them.
                if (Length != 0)
                {
                    DataBlockStartAddress = input_stream.read_bits_as_uint(32);
                    skip = input_stream.read_bytes(3);

                    byte lb_number_of_ext_data_entries = input_stream.read_bits_as_byte(8);

                    ExtDataType = new List<ushort>();
                    ExtDataVersion = new List<ushort>();
                    ExtDataStartAddress = new List<uint>();
                    ExtDataLength = new List<uint>();

                    // The four lists are filled in step, so index i in each list belongs to the
                    // same entry.
                    for (int i = 0; i < lb_number_of_ext_data_entries; i++)
                    {
                        ExtDataType.Add(input_stream.read_bits_as_ushort(16));
                        ExtDataVersion.Add(input_stream.read_bits_as_ushort(16));
                        ExtDataStartAddress.Add(input_stream.read_bits_as_uint(32));
                        ExtDataLength.Add(input_stream.read_bits_as_uint(32));
                    }

                    // Start addresses count from the length field at the start of ExtensionData, so
                    // each entry is read from its own address in any order.
                    long l_start = EndPosition - 4;
                    input_stream.seek(l_start + DataBlockStartAddress);

                    ExtDataEntry = new List<string>();
                    for (int i = 0; i < lb_number_of_ext_data_entries; i++)
                    {
                        // Example: if the length field sits at byte 1000 and an entry's start
                        // address is 0x20, the entry is read from byte 1032, with its
                        // ExtDataLength passed as the string size.
                        input_stream.seek(l_start + ExtDataStartAddress[i]);
                        ExtDataEntry.Add(input_stream.read_string(ExtDataLength[i]));
                    }
                }

                // Jumping to the offset past the length field plus Length leaves the stream at the
                // block's end, however much was read. With the example above and a Length of 60,
                // the stream lands on byte 1064.
                input_stream.seek(EndPosition + Length);
                EndPosition = input_stream.tell();
            }
            catch (Exception e)
            {
                throw new Exception("Couldn't parse ExtensionData. " + e.Message);
            }
        }

        public void Write(BitOutputStream stream)
        {
            stream.Write(Length);

            if (Length != 0)
            {
                stream.Write(DataBlockStartAddress);
                stream.Write(skip);

                // The count goes out as one byte, the width the constructor reads it with.
                stream.Write((byte)ExtDataType.Count);

                for (int i = 0; i < ExtDataType.Count; i++)
                {
                    stream.Write(ExtDataType[i]);
                    stream.Write(ExtDataVersion[i]);
                    stream.Write(ExtDataStartAddress[i]);
                    stream.Write(ExtDataLength[i]);
                }

                // The entry strings follow the table back to back, in list order.
                for (int i = 0; i < ExtDataEntry.Count; i++)
                {
                    stream.Write(ExtDataEntry[i]);
                }

                // Zero bytes fill the gap up to the end offset found while reading. When the
                // writer is already at or past that offset, the loop adds none.
                if (EndPosition != stream.CurrentBytePosition)
                {
                    byte paddingByte = 0x0;
                    for (int l_start = (int)stream.CurrentBytePosition, i = 0; i < (EndPosition - l_start); i++)
                    {
                        stream.Write(paddingByte);
                    }
                }
            }
        }
    }
}
