using System;
using System.IO;

namespace ValleTec.UDF.BluRay.Parsers
{
    /// <summary>
    /// HDMV
    /// The class serves as a parser for the clip information files (clpi), whose type indicator is
    /// "HDMV".
    /// Contains:
    /// - <see cref="TypeIndicator"/> "HDMV" (4 chars)
    /// - <see cref="TypeIndicator2"/> version number of the format (4 chars)
    /// - <see cref="SequenceInfoStartAddress"/> byte address of start of SequenceInfo() (32 bits)
    /// - <see cref="ProgramInfoStartAddress"/> byte address of start of ProgramInfo() (32 bits)
    /// - <see cref="CPIStartAddress"/> byte address of start of CPI() (32 bits)
    /// - <see cref="ClipMarkStartAddress"/> byte address of start of ClipMark() (32 bits)
    /// - <see cref="ExtensionDataStartAddress"/> byte address of start of ExtensionData() (32 bits)
    /// - <see cref="SequenceInfo"/> the presentation times of the clip (SequenceInfo object)
    /// - <see cref="ProgramInfo"/> the streams of the clip and their coding (ProgramInfo object)
    /// Based on BluRay specifications
    /// </summary>
    internal class HDMV
    {
        public string TypeIndicator { get; set; }
        public string TypeIndicator2 { get; set; }
        public uint SequenceInfoStartAddress { get; set; }
        public uint ProgramInfoStartAddress { get; set; }
        public uint CPIStartAddress { get; set; }
        public uint ClipMarkStartAddress { get; set; }
        public uint ExtensionDataStartAddress { get; set; }

        public SequenceInfo SequenceInfo { get; set; }
        public ProgramInfo ProgramInfo { get; set; }

        public void from_bit_input_stream(BitInputStream input_stream)
        {
            try
            {
                this.TypeIndicator = input_stream.read_string(4);
                this.TypeIndicator2 = input_stream.read_string(4);
                if (this.TypeIndicator != "HDMV")
                {
                    throw new Exception(" Not a clip information file: " + this.TypeIndicator);
                }

                this.SequenceInfoStartAddress = input_stream.read_bits_as_uint(32);
                this.ProgramInfoStartAddress = input_stream.read_bits_as_uint(32);
                this.CPIStartAddress = input_stream.read_bits_as_uint(32);
                this.ClipMarkStartAddress = input_stream.read_bits_as_uint(32);
                this.ExtensionDataStartAddress = input_stream.read_bits_as_uint(32);

                input_stream.seek(SequenceInfoStartAddress);
                SequenceInfo = new SequenceInfo(input_stream);

                input_stream.seek(ProgramInfoStartAddress);
                ProgramInfo = new ProgramInfo(input_stream);
            }
            catch (Exception e)
            {
                throw new Exception("Couldn't parse HDMV." + e.Message);
            }
        }
    }
}
