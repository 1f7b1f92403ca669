using System;
using System.IO;
using System.Text;

namespace ValleTec.UDF.DVD.IFO
{
    /// <summary>
    /// Wraps a stream and reads and writes its numbers big-endian, as IFO files store them.
    /// ReadBits and WriteBits work on the byte at the current position and leave the position
    /// where it was, so several bit fields of one byte can be read after a single seek.
    /// </summary>
    public class BigEndianStream : Stream
    {
        private Stream m_BaseStream;

        public BigEndianStream(Stream baseStream)
        {
            m_BaseStream = baseStream;
        }

        public Stream BaseStream
        {
            get { return m_BaseStream; }
        }

        public override bool CanRead { get { return m_BaseStream.CanRead; } }
        public override bool CanSeek { get { return m_BaseStream.CanSeek; } }
        public override bool CanWrite { get { return m_BaseStream.CanWrite; } }
        public override long Length { get { return m_BaseStream.Length; } }

        public override long Position
        {
            get { return m_BaseStream.Position; }
            set { m_BaseStream.Position = value; }
        }

        public override void Flush()
        {
            m_BaseStream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return m_BaseStream.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return m_BaseStream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            m_BaseStream.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            m_BaseStream.Write(buffer, offset, count);
        }

        /// <summary>
        /// Reads count bytes; fewer come back at the end of the stream.
        /// </summary>
        public byte[] ReadBytes(int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = m_BaseStream.Read(buffer, read, count - read);
                if (n <= 0)
                    break;
                read += n;
            }
            if (read < count)
                Array.Resize(ref buffer, read);
            return buffer;
        }

        public void WriteBytes(byte[] data)
        {
            m_BaseStream.Write(data, 0, data.Length);
        }

        public void WriteBytes(byte[] data, int offset, int count)
        {
            m_BaseStream.Write(data, offset, count);
        }

        public Int16 ReadInt16()
        {
            byte[] b = ReadBytes(2);
            if (b.Length < 2)
                throw new EndOfStreamException();
            return (Int16)((b[0] << 8) | b[1]);
        }

        public Int32 ReadInt32()
        {
            byte[] b = ReadBytes(4);
            if (b.Length < 4)
                throw new EndOfStreamException();
            return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
        }

        public void WriteInt16(Int16 value)
        {
            m_BaseStream.Write(new byte[] { (byte)(value >> 8), (byte)value }, 0, 2);
        }

        public void WriteInt32(Int32 value)
        {
            m_BaseStream.Write(new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
        }

        /// <summary>
        /// Reads length bytes as ASCII text.
        /// </summary>
        public string ReadString(int length)
        {
            return System.Text.Encoding.ASCII.GetString(ReadBytes(length));
        }

        /// <summary>
        /// Writes the ASCII bytes of the text, as many as it has.
        /// </summary>
        public void WriteString(string value)
        {
            WriteBytes(System.Text.Encoding.ASCII.GetBytes(value));
        }

        /// <summary>
        /// Returns count bits of the current byte, starting offset bits above its least
        /// significant bit. The position does not move.
        /// </summary>
        public int ReadBits(int offset, int count)
        {
            long position = m_BaseStream.Position;
            int value = m_BaseStream.ReadByte();
            m_BaseStream.Position = position;
            if (value < 0)
                throw new EndOfStreamException();
            return (value >> offset) & ((1 << count) - 1);
        }

        /// <summary>
        /// Replaces count bits of the current byte, starting offset bits above its least
        /// significant bit, and keeps the other bits. The position does not move.
        /// </summary>
        public void WriteBits(int offset, int count, byte value)
        {
            long position = m_BaseStream.Position;
            int current = m_BaseStream.ReadByte();
            if (current < 0)
                throw new EndOfStreamException();
            int mask = ((1 << count) - 1) << offset;
            current = (current & ~mask) | ((value << offset) & mask);
            m_BaseStream.Position = position;
            m_BaseStream.WriteByte((byte)current);
            m_BaseStream.Position = position;
        }
    }
}
