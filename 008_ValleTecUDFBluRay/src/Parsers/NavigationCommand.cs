/*
 * Parses one navigation command from the bit stream: 32 bits of packed fields followed by two
 * 32-bit operands, 12 bytes in all, read strictly in order. Nothing here writes the command back.
 */
using System;

namespace ValleTec.UDF.BluRay.Parsers
{
    internal class NavigationCommand
    {

        public byte OperandCount { get; set; }
        public byte CommandGroup { get; set; }
        public byte CommandSubGroup { get; set; }
        public byte ImmediateValueFlag1 { get; set; }
        public byte ImmediateValueFlag2 { get; set; }
        public byte BranchOption{ get; set; }
        public byte CompareOption { get; set; }
        public byte SetOption { get; set; }
        public uint Operand1 { get; set; }
        public uint Operand2 { get; set; }

        public NavigationCommand(BitInputStream input_stream)
        {
            try
            {
                // Widths 3, 2 and 3 fill the first byte. The two flags, a 2-bit skip and the
                // branch option fill the second; a 4-bit skip and the compare option fill the
                // third; a 3-bit skip and the set option fill the fourth.
                this.OperandCount = input_stream.read_bits_as_byte(3);
                this.CommandGroup = input_stream.read_bits_as_byte(2);
                this.CommandSubGroup = input_stream.read_bits_as_byte(3);
                this.ImmediateValueFlag1 = input_stream.read_bits_as_byte(1);
                this.ImmediateValueFlag2 = input_stream.read_bits_as_byte(1);

                input_stream.skip_bits(2);

                this.BranchOption = input_stream.read_bits_as_byte(4);

                input_stream.skip_bits(4);

                this.CompareOption = input_stream.read_bits_as_byte(4);

                input_stream.skip_bits(3);

                this.SetOption = input_stream.read_bits_as_byte(5);

                this.Operand1 = input_stream.read_bits_as_uint(32);
                this.Operand2 = input_stream.read_bits_as_uint(32);

            }
            catch (Exception e)
            {
                // Any read failure is rethrown as a plain Exception carrying this prefix and the
                // inner message.
                throw new Exception("Couldn't parse NavigationCommand. " + e.Message);
            }
        }
    }
}
