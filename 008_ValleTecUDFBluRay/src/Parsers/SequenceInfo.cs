using System;
using System.Collections.Generic;

namespace ValleTec.UDF.BluRay.Parsers
{
    /// <summary>
    /// SEQUENCE INFO
    /// The class serves as a parser for the SequenceInfo part of a clip information file (clpi)
    /// Contains, per ATC sequence and per STC sequence in it:
    /// - <see cref="PresentationStartTime"/> first presentation time of the sequence in units of 45KHz (32 bits)
    /// - <see cref="PresentationEndTime"/> end presentation time of the sequence in units of 45KHz (32 bits)
    /// Based on BluRay specifications
    /// </summary>
    internal class SequenceInfo
    {
        public uint Length { get; set; }

        public List<List<uint>> PresentationStartTime { get; set; }
        public List<List<uint>> PresentationEndTime { get; set; }

        public SequenceInfo(BitInputStream input_stream)
        {
            try
            {
                Length = input_stream.read_bits_as_uint(32);
                input_stream.skip_bits(8);

                byte lb_number_of_atc_sequences = input_stream.read_bits_as_byte(8);

                PresentationStartTime = new List<List<uint>>();
                PresentationEndTime = new List<List<uint>>();

                for (int i = 0; i < lb_number_of_atc_sequences; i++)
                {
                    // SPN_ATC_start, then the STC sequence count and offset_STC_id.
                    input_stream.skip_bits(32);
                    byte lb_number_of_stc_sequences = input_stream.read_bits_as_byte(8);
                    input_stream.skip_bits(8);

                    List<uint> starts = new List<uint>();
                    List<uint> ends = new List<uint>();
                    for (int j = 0; j < lb_number_of_stc_sequences; j++)
                    {
                        // PCR_PID and SPN_STC_start come before the two times.
                        input_stream.skip_bits(16 + 32);
                        starts.Add(input_stream.read_bits_as_uint(32));
                        ends.Add(input_stream.read_bits_as_uint(32));
                    }
                    PresentationStartTime.Add(starts);
                    PresentationEndTime.Add(ends);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Couldn't parse SequenceInfo. " + e.Message);
            }
        }
    }
}
