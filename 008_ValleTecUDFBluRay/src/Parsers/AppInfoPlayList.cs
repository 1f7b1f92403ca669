using System;

namespace ValleTec.UDF.BluRay.Parsers
{
    /// <summary>
    /// APP INFO PLAYLIST
    /// The class serves as a parser for the apinfo_playlist part of a playlist file (mpls)
    /// Contains: 
    /// - <see cref="Length"/> length of the remainder of app info playlist section (32 bits)
    /// - <see cref="PlaybackType"/> value indicating playlist type (8 bits)
    /// - <see cref="PlaybackCount"/> number of times the playlist can be played (16 bits)
    /// - <see cref="UOMaskTable"/> UOMaskTable()
    /// - <see cref="RandomAccessFlag"/> boolean indicating whether or not random access is allowed (1 bit)
    /// - <see cref="AudioMixFlag"/> boolean indicating whether or not audio mixing is allowed (1 bit)
    /// - <see cref="LosslessBypassFlag"/> boolean indicating whether or not lossless bypass is allowed (1 bit)
    /// Based on BluRay specifications
    /// </summary>
    internal class AppInfoPlayList
    {
        private byte skipBits1;
        private byte skipBits2;
        private byte skipBits3;
        private ushort skipBits4;
        public byte PlaybackType { get; set; }
        public ushort PlaybackCount { get; set; }
        public UOMaskTable UOMaskTable { get; set; }
        public byte RandomAccessFlag { get; set; }
        public byte AudioMixFlag { get; set; }
        public byte LosslessBypassFlag { get; set; }
        public uint Length { get; set; }
        public long EndPosition { get; set; }

        public AppInfoPlayList(BitInputStream input_stream)
        {
            try
            {
                Length = input_stream.read_bits_as_uint(32);
                // The end position counts from just after the 32-bit length field, not from its
                // start.
                EndPosition = input_stream.tell() + Length;

                skipBits1 = input_stream.read_bits_as_byte(8);

                PlaybackType = input_stream.read_bits_as_byte(8);

                // Only playback types 2 and 3 carry a count; for the others the 16 bits are kept
                // raw in skipBits4 so Write can reproduce them.
                if (PlaybackType == 0x02 || PlaybackType == 0x03)
                {
                    PlaybackCount = input_stream.read_bits_as_ushort(16);
                }
                else
                {
                    skipBits4 = input_stream.read_bits_as_ushort(16);
                }


                UOMaskTable = new UOMaskTable(input_stream);

                RandomAccessFlag = input_stream.read_bits_as_byte(1);
                AudioMixFlag = input_stream.read_bits_as_byte(1);
                LosslessBypassFlag = input_stream.read_bits_as_byte(1);

                // Together with skipBits3 this covers the 13 bits left after the three flags, so
                // the section ends on a byte boundary.
                skipBits2 = input_stream.read_bits_as_byte(8);

                skipBits3 = input_stream.read_bits_as_byte(5);

                // Seeking to EndPosition skips any bytes the fields above did not consume.
                input_stream.seek(EndPosition);
                EndPosition = input_stream.tell();
            }
            catch (Exception e)
            {
                throw new Exception("Couldn't parse AppInfoPlayList." + e.Message);
            }
        }

        public void Write(BitOutputStream stream)
        {
            stream.Write(Length);
            stream.Write(skipBits1);

            stream.Write(PlaybackType);

            if (PlaybackType == 0x02 || PlaybackType == 0x03)
            {
                stream.Write(PlaybackCount);
            }
            else
            {
                stream.Write(skipBits4);
            }

            UOMaskTable.Write(stream);

            // The 8 stored bits are split around the three flags: five high bits before them,
            // three low bits after, keeping the bit count at 16. Each byte is written from its
            // lowest bit up, the reverse of the reading order.
            stream.Write(Convert.ToBoolean(skipBits2 & 0x08));
            stream.Write(Convert.ToBoolean(skipBits2 & 0x10));
            stream.Write(Convert.ToBoolean(skipBits2 & 0x20));
            stream.Write(Convert.ToBoolean(skipBits2 & 0x40));
            stream.Write(Convert.ToBoolean(skipBits2 & 0x80));

            stream.Write(Convert.ToBoolean(LosslessBypassFlag));
            stream.Write(Convert.ToBoolean(AudioMixFlag));
            stream.Write(Convert.ToBoolean(RandomAccessFlag));

            stream.Write(Convert.ToBoolean(skipBits3 & 0x01));
            stream.Write(Convert.ToBoolean(skipBits3 & 0x02));
            stream.Write(Convert.ToBoolean(skipBits3 & 0x04));
            stream.Write(Convert.ToBoolean(skipBits3 & 0x08));
            stream.Write(Convert.ToBoolean(skipBits3 & 0x10));

            stream.Write(Convert.ToBoolean(skipBits2 & 0x01));
            stream.Write(Convert.ToBoolean(skipBits2 & 0x02));
            stream.Write(Convert.ToBoolean(skipBits2 & 0x04));

            // Pads with zeros up to the end position recorded when reading, so the output matches
            // the input section length.
            if (EndPosition != stream.CurrentBytePosition)
            {
                byte paddingByte = 0x0;
                for (long l_start = stream.CurrentBytePosition, i = 0; i < (EndPosition - l_start); i++)
                {
                    stream.Write(paddingByte);
                }
            }
        }
    }
}
