/*
 * Reads and writes one two-byte audio stream entry of a program chain at its own offset in the
 * shared stream.
 */
using System.IO;

namespace ValleTec.UDF.DVD.IFO
{
    public class PGC_AudioStreamStatus : IFODataSection
    {
        public PGC_AudioStreamStatus(BigEndianStream io, int offset)
            : base(io, offset)
        {
        }

        public short Status
        {
            get
            {
                this.m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return this.m_DataStream.ReadInt16();
            }

            set
            {
                this.m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                this.m_DataStream.WriteInt16(value);
            }
        }

        public byte AudioStreamNumber
        {
            get
            {
                this.m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                // Reads bits of the first byte, which Status also covers, so writing either
                // property changes what the other returns.
                return (byte)this.m_DataStream.ReadBits(0, 4);
            }

            set
            {
                this.m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                this.m_DataStream.WriteBits(0, 4, (byte)value);
            }
        }
    }
}
