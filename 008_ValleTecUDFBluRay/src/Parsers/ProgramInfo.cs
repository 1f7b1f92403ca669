using System;
using System.Collections.Generic;

namespace ValleTec.UDF.BluRay.Parsers
{
    /// <summary>
    /// PROGRAM INFO
    /// The class serves as a parser for the ProgramInfo part of a clip information file (clpi)
    /// Contains, per program:
    /// - <see cref="StreamCodingInfo"/> the coding of each elementary stream (StreamCodingInfo objects)
    /// Based on BluRay specifications
    /// </summary>
    internal class ProgramInfo
    {
        public uint Length { get; set; }

        public List<List<StreamCodingInfo>> StreamCodingInfo { get; set; }

        public ProgramInfo(BitInputStream input_stream)
        {
            try
            {
                Length = input_stream.read_bits_as_uint(32);
                input_stream.skip_bits(8);

                byte lb_number_of_programs = input_stream.read_bits_as_byte(8);

                StreamCodingInfo = new List<List<StreamCodingInfo>>();

                for (int i = 0; i < lb_number_of_programs; i++)
                {
                    // SPN_program_sequence_start and program_map_PID come before the counts.
                    input_stream.skip_bits(32 + 16);
                    byte lb_number_of_streams = input_stream.read_bits_as_byte(8);
                    input_stream.skip_bits(8);

                    List<StreamCodingInfo> codings = new List<StreamCodingInfo>();
                    for (int j = 0; j < lb_number_of_streams; j++)
                    {
                        // The stream PID comes before its coding info.
                        input_stream.skip_bits(16);
                        codings.Add(new StreamCodingInfo(input_stream));
                    }
                    StreamCodingInfo.Add(codings);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Couldn't parse ProgramInfo. " + e.Message);
            }
        }
    }
}
