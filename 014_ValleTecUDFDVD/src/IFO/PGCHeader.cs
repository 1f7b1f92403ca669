/*
 * Gives typed access to a program chain header held in a shared big-endian stream at a fixed
 * offset. Byte 0 is exposed three ways: whole, as its top bit, and as its low six bits. Writing
 * one of these views therefore changes what the others read. The remaining fields are a byte at
 * offset 1, a 16-bit mask at 2 and a 32-bit start byte at 4.
 */
using System.IO;

namespace ValleTec.UDF.DVD.IFO
{
    public class PGCHeader : IFODataSection 
    {
        public PGCHeader(BigEndianStream io, int offset)
            : base(io, offset)
        {
        }

        #region PGCHeader

        /// <summary>
        /// Covers the whole of byte 0, including the EntryPGC and TitleNumber bits. Assigning it
        /// replaces both of them.
        /// </summary>
        public byte CategoryMask
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return (byte)m_DataStream.ReadByte();
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                m_DataStream.WriteByte(value);
            }
        }

        /// <summary>
        /// Bit indexes count from the least significant bit, so bit 7 is the top bit of byte 0.
        /// </summary>
        public bool EntryPGC
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return (byte)m_DataStream.ReadBits(7, 1) == 1;
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                if (value)
                    m_DataStream.WriteBits(7, 1, 1);
                else
                    m_DataStream.WriteBits(7, 1, 0);
            }
        }

        /// <summary>
        /// Six bits at positions 0 to 5 give a range of 0 to 63.
        /// </summary>
        public byte TitleNumber
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return (byte)m_DataStream.ReadBits(0, 6);
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                m_DataStream.WriteBits(0, 6, value);
            }
        }

        public byte Category
        {
            get
            {
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                return (byte)m_DataStream.ReadByte();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                m_DataStream.WriteByte(value);
            }
        }

        public short ParentalIDMask
        {
            get
            {
                m_DataStream.Seek(m_Offset + 2, SeekOrigin.Begin);
                return m_DataStream.ReadInt16();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 2, SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        public int PGCStartByte
        {
            get
            {
                m_DataStream.Seek(m_Offset + 4, SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 4, SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        #endregion
    }
}
