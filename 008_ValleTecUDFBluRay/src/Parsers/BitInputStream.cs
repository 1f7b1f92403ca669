using System;
using System.IO;
using System.Text;

namespace ValleTec.UDF.BluRay.Parsers
{
    /// <summary>
    /// BIT INPUT STREAM
    /// Reads the fields of the disc structures from a seekable stream, most significant bit first.
    /// A field may start in the middle of a byte; byte reads, seek and tell work on whole bytes.
    /// </summary>
    internal class BitInputStream
    {
        private Stream m_Stream;
        private int m_CurrentByte;
        private int m_BitsLeft;

        public BitInputStream(Stream stream)
        {
            m_Stream = stream;
            m_BitsLeft = 0;
        }

        /// <summary>
        /// Reads the next bits_count bits (up to 32) as one big-endian value.
        /// </summary>
        private uint read_bits(int bits_count)
        {
            uint l_value = 0;
            for (int i = 0; i < bits_count; i++)
            {
                if (m_BitsLeft == 0)
                {
                    m_CurrentByte = m_Stream.ReadByte();
                    if (m_CurrentByte < 0)
                    {
                        throw new EndOfStreamException("Read past the end of the stream at byte " + m_Stream.Position + ".");
                    }
                    m_BitsLeft = 8;
                }
                m_BitsLeft--;
                l_value = (l_value << 1) | (uint)((m_CurrentByte >> m_BitsLeft) & 0x1);
            }
            return l_value;
        }

        public byte read_bits_as_byte(int bits_count)
        {
            return (byte)read_bits(bits_count);
        }

        public ushort read_bits_as_ushort(int bits_count)
        {
            return (ushort)read_bits(bits_count);
        }

        public uint read_bits_as_uint(int bits_count)
        {
            return read_bits(bits_count);
        }

        public void skip_bits(int bits_count)
        {
            read_bits(bits_count);
        }

        public byte[] read_bytes(int count)
        {
            byte[] l_bytes = new byte[count];
            for (int i = 0; i < count; i++)
            {
                l_bytes[i] = (byte)read_bits(8);
            }
            return l_bytes;
        }

        /// <summary>
        /// Reads length bytes as characters, one character per byte, so Write(string) gives the
        /// same bytes back.
        /// </summary>
        public string read_string(long length)
        {
            StringBuilder l_text = new StringBuilder();
            for (long i = 0; i < length; i++)
            {
                l_text.Append((char)read_bits(8));
            }
            return l_text.ToString();
        }

        /// <summary>
        /// Moves to an absolute byte position; any bits left of the current byte are dropped.
        /// </summary>
        public void seek(long position)
        {
            m_Stream.Seek(position, SeekOrigin.Begin);
            m_BitsLeft = 0;
        }

        /// <summary>
        /// The byte position of the next field: a byte that is partly read still counts as the
        /// current one.
        /// </summary>
        public long tell()
        {
            return m_BitsLeft > 0 ? m_Stream.Position - 1 : m_Stream.Position;
        }
    }
}
