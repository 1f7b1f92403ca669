using System;

namespace ValleTec.UDF.BluRay.Parsers
{
    /// <summary>
    /// PLAYITEM
    /// The class serves as a parser for the PlayItem part of a playlist file (mpls)
    /// Contains: 
    /// - <see cref="ClipInformationFileName"/> spcifies a file name containing a valid M2TS filename (5 chars)
    /// - <see cref="ClipCodecIdentifier"/> indicates the Codec used, e.g. "M2TS" (4 chars)
    /// - <see cref="IsMultiAngle"/> indcates whether or not the clip has multiple video angles or not (1 bit)
    /// - <see cref="ConnectionCondition"/> describes the seemless-connection status between this item and a previous one (4 bits)
    /// - <see cref="RefToSTCID"/> equals the value specified in a STC_sequence where PCR_Pid is referenced (8 bits)
    /// - <see cref="INTime"/> the start position of the playitem in units of 45KHz (32 bits)
    /// - <see cref="OUTTime"/> ending position of the playitem in units of 45KHz (32 bits)
    /// - <see cref="UOMaskTable"/> user operation mask table (UOMaskTable object)
    /// - <see cref="PlayItemRandomAccessFlag"/> specifies whether or not the playitem supports random access (1 bit)
    /// - <see cref="StillMode"/> specifies which playitem still mode the playitem supports (01 => finite primary video still, none otherwise) (8 bits)
    /// - <see cref="StillTime"/> (if still mode == 01), still time is x0.5 seconds (if 0 no ending time) (16 bits)
    /// - <see cref="STNTable"/> stream number table (STNTable Object)
    /// Based on BluRay specifications
    /// </summary>
    internal class PlayItem
    {
        private byte skip1;
        private byte skip2;
        private byte skip3;
        private ushort skip4;
        public string ClipInformationFileName { get; set; }
        public string ClipCodecIdentifier { get; set; }
        public byte IsMultiAngle { get; set; }
        public byte ConnectionCondition { get; set; }
        public byte RefToSTCID { get; set; }
        public uint INTime { get; set; }
        public uint OUTTime { get; set; }
        public UOMaskTable UOMaskTable { get; set; }
        public byte PlayItemRandomAccessFlag { get; set; }
        public byte StillMode { get; set; }
        public ushort StillTime { get; set; }
        public STNTable STNTable { get; set; }
        public ushort Length { get; set; }
        public long EndPosition { get; set; }

        public PlayItem(BitInputStream input_stream)
        {
            try
            {
                Length = input_stream.read_bits_as_ushort(16);
                // The end is measured from just after the 16-bit length field.
                EndPosition = input_stream.tell();

                ClipInformationFileName = input_stream.read_string(5);
                ClipCodecIdentifier = input_stream.read_string(4);

                skip1 = input_stream.read_bits_as_byte(8);
                // These 3 bits and the 1-bit IsMultiAngle flag below share one byte with the 4-bit
                // ConnectionCondition.
                skip2 = input_stream.read_bits_as_byte(3);

                IsMultiAngle = input_stream.read_bits_as_byte(1);

                ConnectionCondition = input_stream.read_bits_as_byte(4);

                RefToSTCID = input_stream.read_bits_as_byte(8);

                INTime = input_stream.read_bits_as_uint(32);
                OUTTime = input_stream.read_bits_as_uint(32);

                UOMaskTable = new UOMaskTable(input_stream);

                PlayItemRandomAccessFlag = input_stream.read_bits_as_byte(1);

                skip3 = input_stream.read_bits_as_byte(7);

                StillMode = input_stream.read_bits_as_byte(8);
                // Only still mode 1 carries a still time; otherwise the 16 bits are kept raw in
                // skip4 for writing back.
                if (StillMode == 0x1)
                {
                    StillTime = input_stream.read_bits_as_ushort(16);
                }
                else
                {
                    skip4 = input_stream.read_bits_as_ushort(16);
                }

                STNTable = new STNTable(input_stream);

                // Skips any trailing bytes not consumed above, e.g. unparsed multi-angle data.
                input_stream.seek(EndPosition + Length);
                EndPosition = input_stream.tell();
            }
            catch (Exception e)
            {
                throw new Exception("Couldn't parse PlayItem." + e.Message);
            }
        }

        public void Write(BitOutputStream stream)
        {
            stream.Write(Length);
            stream.Write(ClipInformationFileName);
            stream.Write(ClipCodecIdentifier);

            stream.Write(skip1);

            // The byte is written from its lowest bit up: ConnectionCondition, the flag, then the
            // reserved bits, the reverse of the reading order.
            stream.Write(Convert.ToBoolean(ConnectionCondition & 0x1));
            stream.Write(Convert.ToBoolean(ConnectionCondition & 0x2));
            stream.Write(Convert.ToBoolean(ConnectionCondition & 0x4));
            stream.Write(Convert.ToBoolean(ConnectionCondition & 0x8));

            stream.Write(Convert.ToBoolean(IsMultiAngle));

            stream.Write(Convert.ToBoolean(skip2 & 0x1));
            stream.Write(Convert.ToBoolean(skip2 & 0x2));
            stream.Write(Convert.ToBoolean(skip2 & 0x4));

            stream.Write(RefToSTCID);
            stream.Write(INTime);
            stream.Write(OUTTime);

            UOMaskTable.Write(stream);

            // The 7 reserved bits are written lowest bit first, then the flag into bit 7, where
            // it was read.
            stream.Write(Convert.ToBoolean(skip3 & 0x01));
            stream.Write(Convert.ToBoolean(skip3 & 0x02));
            stream.Write(Convert.ToBoolean(skip3 & 0x04));
            stream.Write(Convert.ToBoolean(skip3 & 0x08));
            stream.Write(Convert.ToBoolean(skip3 & 0x10));
            stream.Write(Convert.ToBoolean(skip3 & 0x20));
            stream.Write(Convert.ToBoolean(skip3 & 0x40));

            stream.Write(Convert.ToBoolean(PlayItemRandomAccessFlag));

            stream.Write(StillMode);

            if (StillMode == 0x1)
            {
                stream.Write(StillTime);
            }
            else
            {
                stream.Write(skip4);
            }

            STNTable.Write(stream);

            // Pads with zeros to the end position recorded when reading, so the item keeps its
            // original length.
            if(EndPosition != stream.CurrentBytePosition)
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
