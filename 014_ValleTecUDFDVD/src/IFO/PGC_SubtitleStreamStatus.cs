/*
 * Reads and writes one four-byte subtitle stream entry of a program chain. Status views all four
 * bytes as one 32-bit value. The four stream-number properties each take bits from one of bytes 0
 * to 3 through ReadBits and WriteBits.
 */
using System.IO;

namespace ValleTec.UDF.DVD.IFO
{
    public class PGC_SubtitleStreamStatus : IFODataSection
    {
        public PGC_SubtitleStreamStatus(BigEndianStream io, int offset)
            : base(io, offset)
        {
        }

        public int Status
        {
            get
            {
                this.m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                // Overlaps all four per-format bytes, so setting Status rewrites every stream
                // number at once, and setting a stream number changes Status.
                return this.m_DataStream.ReadInt32();
            }

            set
            {
                this.m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                this.m_DataStream.WriteInt32(value);
            }
        }

        public byte FullStreamNumber
        {
            get
            {
                this.m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                // Byte 0 of the entry; the wide, letterbox and pan numbers make the same bit read
                // on bytes 1, 2 and 3.
                return (byte)this.m_DataStream.ReadBits(0, 4);
            }

            set
            {
                this.m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                this.m_DataStream.WriteBits(0, 4, (byte)value);
            }
        }

        public byte WideStreamNumber
        {
            get
            {
                this.m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                return (byte)this.m_DataStream.ReadBits(0, 4);
            }

            set
            {
                this.m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                this.m_DataStream.WriteBits(0, 4, (byte)value);
            }
        }

        public byte LetterboxStreamNumber
        {
            get
            {
                this.m_DataStream.Seek(m_Offset + 2, SeekOrigin.Begin);
                return (byte)this.m_DataStream.ReadBits(0, 4);
            }

            set
            {
                this.m_DataStream.Seek(m_Offset + 2, SeekOrigin.Begin);
                this.m_DataStream.WriteBits(0, 4, (byte)value);
            }
        }

        public byte PanStreamNumber
        {
            get
            {
                this.m_DataStream.Seek(m_Offset + 3, SeekOrigin.Begin);
                return (byte)this.m_DataStream.ReadBits(0, 4);
            }

            set
            {
                this.m_DataStream.Seek(m_Offset + 3, SeekOrigin.Begin);
                this.m_DataStream.WriteBits(0, 4, (byte)value);
            }
        }
    }
}
