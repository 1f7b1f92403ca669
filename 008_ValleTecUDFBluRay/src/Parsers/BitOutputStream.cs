using System;
using System.IO;

namespace ValleTec.UDF.BluRay.Parsers
{
    /// <summary>
    /// BIT OUTPUT STREAM
    /// Writes the disc structures back to a file. Single bits fill each byte from its least
    /// significant bit up, so the writers give the flags of one byte lowest bit first. Bytes and
    /// the multi-byte values are written whole and big-endian.
    /// </summary>
    internal class BitOutputStream
    {
        private Stream m_Stream;
        private int m_CurrentByte;
        private int m_BitsUsed;

        public BitOutputStream(string path)
        {
            m_Stream = new FileStream(path, FileMode.Create, FileAccess.Write);
        }

        /// <summary>
        /// Bytes completely written so far.
        /// </summary>
        public long CurrentBytePosition
        {
            get { return m_Stream.Position; }
        }

        public void Write(bool bit)
        {
            if (bit)
            {
                m_CurrentByte |= 1 << m_BitsUsed;
            }
            m_BitsUsed++;
            if (m_BitsUsed == 8)
            {
                m_Stream.WriteByte((byte)m_CurrentByte);
                m_CurrentByte = 0;
                m_BitsUsed = 0;
            }
        }

        /// <summary>
        /// Writes the low bits_count bits of value in the next bit positions, lowest bit first,
        /// so the first field written lands in the low bits of the byte.
        /// </summary>
        public void Write(byte value, int bits_count)
        {
            for (int i = 0; i < bits_count; i++)
            {
                Write(((value >> i) & 0x1) == 1);
            }
        }

        public void Write(byte value)
        {
            Write(value, 8);
        }

        public void Write(byte[] values)
        {
            foreach (byte b in values)
            {
                Write(b);
            }
        }

        public void Write(ushort value)
        {
            Write((byte)(value >> 8));
            Write((byte)value);
        }

        public void Write(uint value)
        {
            Write((byte)(value >> 24));
            Write((byte)(value >> 16));
            Write((byte)(value >> 8));
            Write((byte)value);
        }

        /// <summary>
        /// One byte per character, as BitInputStream.read_string reads them.
        /// </summary>
        public void Write(string text)
        {
            foreach (char c in text)
            {
                Write((byte)c);
            }
        }

        public void Close()
        {
            m_Stream.Close();
        }
    }
}
