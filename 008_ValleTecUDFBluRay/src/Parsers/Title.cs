/*
 * Reads one 12-byte title entry: a 2-bit object type, a 2-bit access type, 28 skipped bits, a
 * 2-bit playback type, 14 more skipped bits, then a 6-byte string.
 */
using System;

namespace ValleTec.UDF.BluRay.Parsers
{
    internal class Title
    {
        public byte ObjectType { get; set; }
        public ushort AccessType { get; set; }
        public uint PlaybackType { get; set; }
        public string ObjectData { get; set; }

        public Title(BitInputStream input_stream)
        {
            try
            {
                this.ObjectType = input_stream.read_bits_as_byte(2);
                this.AccessType = input_stream.read_bits_as_byte(2);
                input_stream.skip_bits(28);
                // The property types are wider than the fields, which are only 2 bits each, so
                // every value lies in 0 to 3.
                this.PlaybackType = input_stream.read_bits_as_ushort(2);
                input_stream.skip_bits(14);
                this.ObjectData = input_stream.read_string(6);
            }
            catch (Exception e)
            {
                throw new Exception("Couldn't parse Title. " + e.Message);
            }
        }
    }
}
