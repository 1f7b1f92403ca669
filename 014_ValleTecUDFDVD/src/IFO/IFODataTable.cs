using System;
using System.IO;

namespace ValleTec.UDF.DVD.IFO
{
    /// <summary>
    /// One IFO table, copied into memory by LoadData. Its sections read and edit that copy;
    /// WriteTo puts it back at the byte where it was read.
    /// </summary>
    public class IFODataTable
    {
        protected int m_Start;
        protected byte[] m_DataBuffer;
        protected MemoryStream m_MemoryStream;
        protected BigEndianStream m_DataStream;

        public IFODataTable(Stream input, int start)
        {
            m_Start = start;
            m_DataBuffer = new byte[0];
            m_MemoryStream = new MemoryStream(m_DataBuffer, true);
            m_DataStream = new BigEndianStream(m_MemoryStream);
        }

        /// <summary>
        /// Copies length bytes from start of the input into the table's own buffer.
        /// </summary>
        protected void LoadData(Stream input, int start, int length)
        {
            m_Start = start;
            m_DataBuffer = new byte[length];
            input.Seek(start, SeekOrigin.Begin);
            int read = 0;
            while (read < length)
            {
                int n = input.Read(m_DataBuffer, read, length - read);
                if (n <= 0)
                    throw new EndOfStreamException("IFO table runs past the end of the file.");
                read += n;
            }
            m_MemoryStream = new MemoryStream(m_DataBuffer, true);
            m_DataStream = new BigEndianStream(m_MemoryStream);
        }

        /// <summary>
        /// The table's bytes as loaded and edited.
        /// </summary>
        public byte[] DataBuffer
        {
            get { return m_DataBuffer; }
        }

        /// <summary>
        /// Byte offset of the table in its IFO file.
        /// </summary>
        public int StartByte
        {
            get { return m_Start; }
        }

        /// <summary>
        /// Number of 2048-byte sectors the table covers.
        /// </summary>
        public long SectorLength
        {
            get { return (m_DataBuffer.Length + 2047) / 2048; }
        }

        /// <summary>
        /// Writes the table's bytes back at its start byte.
        /// </summary>
        public void WriteTo(Stream output)
        {
            output.Seek(m_Start, SeekOrigin.Begin);
            output.Write(m_DataBuffer, 0, m_DataBuffer.Length);
        }
    }
}
