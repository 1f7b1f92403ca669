using System;
using System.Collections.Generic;

namespace ValleTec.UDF.BluRay.Parsers
{
    /// <summary>
    /// STNTABLE
    /// This class serves as a parser for the STNTable part of a PlayItem in the Playlist object of an MPLS file
    /// Contains: 
    /// - <see cref="Length"/> length of the remainder of theSTN table (16 bits)
    /// - <see cref="PrimaryVideoStreamEntry"/> list of StreamEntry objects for primary video streams (ordered list of StreamEntry objects)
    /// - <see cref="PrimaryVideoStreamAttributes"/> streamAttributes object for primary video streams (list of StreamAttribute Objects)
    /// - <see cref="PrimaryAudioStreamEntry"/> list of StreamEntry objects for primary audio streams (list of StreamEntry objects)
    /// - <see cref="PrimaryAudioStreamAttributes"/> list of StreamAttributes objects for primary audio streams (list of StreamAttribute Objects)
    /// - <see cref="PrimaryPGStreamEntry"/> list of StreamEntry objects for presentation graphic streams (list of StreamEntry objects)
    /// - <see cref="PrimaryPGStreamAttributes"/> list of StreamAttributes objects for presentation graphic streams (list of StreamAttribute Objects)
    /// - <see cref="PrimaryIGStreamEntry"/> list of StreamEntry objects for interactive graphic streams (list of StreamEntry objects)
    /// - <see cref="PrimaryIGStreamAttributes"/> list of StreamAtributes object for interactive graphic streams (list of StreamAttribute Objects)
    /// - <see cref="SecondaryVideoStreamEntry"/> secondary video streams (list of StreamEntry objects)
    /// - <see cref="SecondaryVideoStreamAttributes"/> secondary video streams (list of StreamAttribute Objects)
    /// - <see cref="SecondaryAudioStreamEntry"/> secondary audio streams (list of StreamEntry objects)
    /// - <see cref="SecondaryAudioStreamAttributes"/> secondary audio streams (list of StreamAttribute Objects)
    /// - <see cref="SecondaryPGStreamEntry"/> secondary presentation graphic streams (list of StreamEntry objects)
    /// - <see cref="SecondaryPGStreamAttributes"/> secondary presentation graphic streams (list of StreamAttribute Objects)
    /// Based on BluRay specifications
    /// </summary>
    internal class STNTable
    {
        private ushort skip1;
        private byte[] skip2;

        public ushort Length { get; set; }
        public long EndPosition { get; set; }
        public List<StreamEntry> PrimaryVideoStreamEntry { get; set; }
        public List<StreamAttributes> PrimaryVideoStreamAttributes { get; set; }
        public List<StreamEntry> PrimaryAudioStreamEntry { get; set; }
        public List<StreamAttributes> PrimaryAudioStreamAttributes { get; set; }
        public List<StreamEntry> PrimaryPGStreamEntry { get; set; }
        public List<StreamAttributes> PrimaryPGStreamAttributes { get; set; }
        public List<StreamEntry> PrimaryIGStreamEntry { get; set; }
        public List<StreamAttributes> PrimaryIGStreamAttributes { get; set; }

        public List<StreamEntry> SecondaryVideoStreamEntry { get; set; }
        public List<StreamAttributes> SecondaryVideoStreamAttributes { get; set; }
        public List<StreamEntry> SecondaryAudioStreamEntry { get; set; }
        public List<StreamAttributes> SecondaryAudioStreamAttributes { get; set; }
        public List<StreamEntry> SecondaryPGStreamEntry { get; set; }
        public List<StreamAttributes> SecondaryPGStreamAttributes { get; set; }

        public STNTable(BitInputStream input_stream)
        {
            try
            {
                // The end is measured from just after the 16-bit length field.
                Length = input_stream.read_bits_as_ushort(16);
                EndPosition = input_stream.tell();

                // The 16 reserved bits are kept so Write can copy them back unchanged.
                skip1 = input_stream.read_bits_as_ushort(16);

                byte lb_number_of_primary_video_stream_entries = input_stream.read_bits_as_byte(8);
                byte lb_number_of_primary_audio_stream_entries = input_stream.read_bits_as_byte(8);
                byte lb_number_of_primary_pg_stream_entries = input_stream.read_bits_as_byte(8);
                byte lb_number_of_primary_ig_stream_entries = input_stream.read_bits_as_byte(8);

                // The counts are stored with secondary audio before secondary video, but the
                // entries below come in a different order.
                byte lb_number_of_secondary_audio_stream_entries = input_stream.read_bits_as_byte(8);
                byte lb_number_of_secondary_video_stream_entries = input_stream.read_bits_as_byte(8);
                byte lb_number_of_secondary_pg_stream_entries = input_stream.read_bits_as_byte(8);

                // 5 reserved bytes finish the count header: 2 reserved, 7 counts and 5 reserved
                // make 14 bytes.
                skip2 = input_stream.read_bytes(5);

                PrimaryVideoStreamEntry = new List<StreamEntry>();
                PrimaryVideoStreamAttributes = new List<StreamAttributes>();
                // Each stream is an entry followed at once by its attributes; the two lists stay
                // in step and share an index.
                for (int i = 0; i < lb_number_of_primary_video_stream_entries; i++)
                {
                    PrimaryVideoStreamEntry.Add(new StreamEntry(input_stream));
                    PrimaryVideoStreamAttributes.Add(new StreamAttributes(input_stream));
                }

                PrimaryAudioStreamEntry = new List<StreamEntry>();
                PrimaryAudioStreamAttributes = new List<StreamAttributes>();
                for (int i = 0; i < lb_number_of_primary_audio_stream_entries; i++)
                {
                    PrimaryAudioStreamEntry.Add(new StreamEntry(input_stream));
                    PrimaryAudioStreamAttributes.Add(new StreamAttributes(input_stream));
                }

                PrimaryPGStreamEntry = new List<StreamEntry>();
                PrimaryPGStreamAttributes = new List<StreamAttributes>();
                for (int i = 0; i < lb_number_of_primary_pg_stream_entries; i++)
                {
                    PrimaryPGStreamEntry.Add(new StreamEntry(input_stream));
                    PrimaryPGStreamAttributes.Add(new StreamAttributes(input_stream));
                }

                // Secondary PG entries are read before the IG entries, unlike the order of the
                // counts; Write keeps the same order so the bytes come back as read.
                SecondaryPGStreamEntry = new List<StreamEntry>();
                SecondaryPGStreamAttributes = new List<StreamAttributes>();
                for (int i = 0; i < lb_number_of_secondary_pg_stream_entries; i++)
                {
                    SecondaryPGStreamEntry.Add(new StreamEntry(input_stream));
                    SecondaryPGStreamAttributes.Add(new StreamAttributes(input_stream));
                }

                PrimaryIGStreamEntry = new List<StreamEntry>();
                PrimaryIGStreamAttributes = new List<StreamAttributes>();
                for (int i = 0; i < lb_number_of_primary_ig_stream_entries; i++)
                {
                    PrimaryIGStreamEntry.Add(new StreamEntry(input_stream));
                    PrimaryIGStreamAttributes.Add(new StreamAttributes(input_stream));
                }

                SecondaryAudioStreamEntry = new List<StreamEntry>();
                SecondaryAudioStreamAttributes = new List<StreamAttributes>();
                for (int i = 0; i < lb_number_of_secondary_audio_stream_entries; i++)
                {
                    SecondaryAudioStreamEntry.Add(new StreamEntry(input_stream));
                    SecondaryAudioStreamAttributes.Add(new StreamAttributes(input_stream));
                }

                SecondaryVideoStreamEntry = new List<StreamEntry>();
                SecondaryVideoStreamAttributes = new List<StreamAttributes>();
                for (int i = 0; i < lb_number_of_secondary_video_stream_entries; i++)
                {
                    SecondaryVideoStreamEntry.Add(new StreamEntry(input_stream));
                    SecondaryVideoStreamAttributes.Add(new StreamAttributes(input_stream));
                }



                // Skips any bytes in the table not consumed by the loops above.
                input_stream.seek(EndPosition + Length);
                EndPosition = input_stream.tell();
            }
            catch (Exception e)
            {
                throw new Exception("Couldn't parse STNTable." + e.Message);
            }
        }

        public void Write(BitOutputStream stream)
        {
            stream.Write(Length);

            stream.Write(skip1);

            // Each count is cast to a byte, so more than 255 streams in one group would be
            // truncated.
            stream.Write((byte)PrimaryVideoStreamEntry.Count);
            stream.Write((byte)PrimaryAudioStreamEntry.Count);
            stream.Write((byte)PrimaryPGStreamEntry.Count);
            stream.Write((byte)PrimaryIGStreamEntry.Count);
            stream.Write((byte)SecondaryAudioStreamEntry.Count);
            stream.Write((byte)SecondaryVideoStreamEntry.Count);
            stream.Write((byte)SecondaryPGStreamEntry.Count);

            stream.Write(skip2);

            for (int i = 0; i < PrimaryVideoStreamEntry.Count; i++)
            {
                PrimaryVideoStreamEntry[i].Write(stream);
                PrimaryVideoStreamAttributes[i].Write(stream);
            }

            for (int i = 0; i < PrimaryAudioStreamEntry.Count; i++)
            {
                PrimaryAudioStreamEntry[i].Write(stream);
                PrimaryAudioStreamAttributes[i].Write(stream);
            }

            for (int i = 0; i < PrimaryPGStreamEntry.Count; i++)
            {
                PrimaryPGStreamEntry[i].Write(stream);
                PrimaryPGStreamAttributes[i].Write(stream);
            }

            // Must follow the same group order as the constructor, secondary PG before IG, or the
            // written entries would shift.
            for (int i = 0; i < SecondaryPGStreamEntry.Count; i++)
            {
                SecondaryPGStreamEntry[i].Write(stream);
                SecondaryPGStreamAttributes[i].Write(stream);
            }

            for (int i = 0; i < PrimaryIGStreamEntry.Count; i++)
            {
                PrimaryIGStreamEntry[i].Write(stream);
                PrimaryIGStreamAttributes[i].Write(stream);
            }

            for (int i = 0; i < SecondaryAudioStreamEntry.Count; i++)
            {
                SecondaryAudioStreamEntry[i].Write(stream);
                SecondaryAudioStreamAttributes[i].Write(stream);
            }

            for (int i = 0; i < SecondaryVideoStreamEntry.Count; i++)
            {
                SecondaryVideoStreamEntry[i].Write(stream);
                SecondaryVideoStreamAttributes[i].Write(stream);
            }

            // Pads with zeros to the recorded end so the table keeps its original length when
            // streams are unchanged.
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
