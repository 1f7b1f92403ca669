using System;
using System.Collections.Generic;

namespace ValleTec.UDF.BluRay.Parsers
{
    /// <summary>
    /// PLAYLISTMARK
    /// This class serves as a parser for the PlayListMark part of a playlist file (mpls)
    /// Contains:
    /// - <see cref="MarkType"/> identifies the mark type (ordered list of 8 bits)
    /// - <see cref="RefToPlayItemID"/> references the PlayItem where this mark is applied (ordered list of 16 bits)
    /// - <see cref="MarkTimeStamp"/> time distance from beginning of PlayItem specified by RefToPlayItemID (ordered list of 32 bits)
    /// - <see cref="EntryESPID"/> elementary stream PID the mark refers to (ordered list of 16 bits)
    /// - <see cref="Duration"/> (if Mark type is entry mark this is always 0) (ordered list of 32 bits)
    /// Based on BluRay specifications
    /// </summary>
    internal class PlayListMark
    {
        /// <summary>
        /// Holds each mark's leading reserved byte so Write can copy it back unchanged.
        /// </summary>
        private List<byte> skipList;

        public uint Length { get; set; }
        public long EndPosition { get; set; }

        public List<byte> MarkType { get; set; }
        public List<ushort> RefToPlayItemID { get; set; }
        public List<uint> MarkTimeStamp { get; set; }
        public List<ushort> EntryESPID { get; set; }
        public List<uint> Duration { get; set; }

        public PlayListMark(BitInputStream input_stream)
        {
            try
            {
                Length = input_stream.read_bits_as_uint(32);
                EndPosition = input_stream.tell();

                // Each mark is 14 bytes: a reserved byte, then the type, play item reference,
                // timestamp, PID and duration.
                ushort lus_number_of_marks = input_stream.read_bits_as_ushort(16);

                MarkType = new List<byte>();
                RefToPlayItemID = new List<ushort>();
                MarkTimeStamp = new List<uint>();
                EntryESPID = new List<ushort>();
                Duration = new List<uint>();

                skipList = new List<byte>();

                // The five lists and skipList are filled in step and always have the same length;
                // Write indexes them all by MarkType.Count.
                for (int i = 0; i < lus_number_of_marks; i++)
                {
                    skipList.Add(input_stream.read_bits_as_byte(8));

                    MarkType.Add(input_stream.read_bits_as_byte(8));
                    RefToPlayItemID.Add(input_stream.read_bits_as_ushort(16));
                    MarkTimeStamp.Add(input_stream.read_bits_as_uint(32));
                    EntryESPID.Add(input_stream.read_bits_as_ushort(16));
                    Duration.Add(input_stream.read_bits_as_uint(32));
                }

                // Seeking past Length skips any bytes left after the last mark.
                input_stream.seek(EndPosition + Length);
                EndPosition = input_stream.tell(); ;
            }
            catch (Exception e)
            {
                throw new Exception("Couldn't parse PlayListMark. " + e.Message);
            }
        }

        public void Write(BitOutputStream stream)
        {
            stream.Write(Length);
            // The mark count is written as a 16-bit value, so more than 65535 marks would be
            // truncated.
            stream.Write((ushort)MarkType.Count);

            for (int i = 0; i < MarkType.Count; i++)
            {
                stream.Write(skipList[i]);

                stream.Write(MarkType[i]);
                stream.Write(RefToPlayItemID[i]);
                stream.Write(MarkTimeStamp[i]);
                stream.Write(EntryESPID[i]);
                stream.Write(Duration[i]);
            }

            // Pads with zeros to the recorded end so the section keeps its size when marks are
            // unchanged.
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
