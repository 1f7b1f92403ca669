using System;

namespace ValleTec.UDF.BluRay.Parsers
{
    /// <summary>
    /// TS TYPE INFO BLOCK
    /// The class serves as a parser for the ts_type_info_block part of a file's CLIPCPIDataInfo description in the BluRay structure
    /// Contains: 
    /// - a data length (16 bits), the data that follows it is skipped
    /// Based on BluRay specifications
    /// </summary>
    internal class TSTypeInfoBlock
    {
        public void from_bit_input_stream(BitInputStream input_stream)
        {
            try
            {
                // Only the length is read; the block body is skipped, so nothing of it is kept for
                // writing back.
                ushort lus_data_length = input_stream.read_bits_as_ushort(16);

                long l_end_position = input_stream.tell();

                // The end is measured from just after the 16-bit length field, e.g. a length of 10
                // read at byte 40 ends at byte 52.
                input_stream.seek(l_end_position + lus_data_length);

            }
            catch (Exception e)
            {
                throw new Exception("Couldn't parse TSTypeInfoBlock. " + e.Message);
            }
        }
    }
}
