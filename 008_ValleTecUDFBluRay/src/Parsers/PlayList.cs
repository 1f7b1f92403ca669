using System;
using System.Collections.Generic;

namespace ValleTec.UDF.BluRay.Parsers
{
    /// <summary>
    /// PLAYLIST
    /// The class serves as a parser for the PlayList part of a playlist file (mpls)
    /// Contains: 
    /// - <see cref="Length"/> length of the remainder of the PlayList section (32 bits)
    /// - <see cref="PlayItems"/> list of play items (PlayItem Objects)
    /// - <see cref="SubPaths"/> list of sub paths (SubPath Objects)
    /// Based on BluRay specifications
    /// </summary>
    internal class PlayList
    {
        private ushort skip1;

        public uint Length { get; set; }
        public long EndPosition { get; set; }

        public List<PlayItem> PlayItems { get; set; }
        public List<SubPath> SubPaths { get; set; }

        public PlayList(BitInputStream input_stream)
        {
            try
            {
                Length = input_stream.read_bits_as_uint(32);
                // The end is measured from just after the 32-bit length field.
                EndPosition = input_stream.tell();

                skip1 = input_stream.read_bits_as_ushort(16);

                ushort lus_number_of_playitems = input_stream.read_bits_as_ushort(16);
                ushort lus_number_of_subpaths = input_stream.read_bits_as_ushort(16);

                PlayItems = new List<PlayItem>();

                // Play items are read one after another; each one seeks past its own length, so
                // the sub paths below start at the right position.
                for(int i = 0; i < lus_number_of_playitems; i++)
                {
                    PlayItems.Add(new PlayItem(input_stream));
                }

                SubPaths = new List<SubPath>();
                for (int i = 0; i < lus_number_of_subpaths; i++)
                {
                    SubPaths.Add(new SubPath(input_stream));
                }

                input_stream.seek(EndPosition + Length);
                EndPosition = input_stream.tell();
            }
            catch (Exception e)
            {
                throw new Exception("Couldn't parse PlayList." + e.Message);
            }
        }

        public void Write(BitOutputStream stream)
        {
            stream.Write(Length);

            stream.Write(skip1);

            // Convert.ToUInt16 throws OverflowException when a count passes 65535, where a cast
            // would truncate it.
            stream.Write(Convert.ToUInt16(this.PlayItems.Count));
            stream.Write(Convert.ToUInt16(this.SubPaths.Count));

            for (int i = 0; i < PlayItems.Count; i++)
            {
                PlayItems[i].Write(stream);
            }

            for (int i = 0; i < SubPaths.Count; i++)
            {
                SubPaths[i].Write(stream);
            }

            // Pads with zeros up to the recorded end; nothing is written if the content already
            // reaches or passes it.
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
