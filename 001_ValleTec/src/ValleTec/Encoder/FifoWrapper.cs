using System;

namespace ValleTec.Encoder
{
    /// <summary>
    /// A first-in first-out buffer of raw audio bytes (interleaved signed 16-bit samples) that the
    /// engine writes decoded audio into and mixes out of.
    /// </summary>
    public class FifoWrapper
    {
        private byte[] m_Buffer = new byte[0];
        private int m_Start;
        private int m_Count;

        /// <summary>
        /// Bytes waiting in the buffer.
        /// </summary>
        public int FifoSize()
        {
            return m_Count;
        }

        public void FifoClear()
        {
            m_Start = 0;
            m_Count = 0;
        }

        internal void Write(byte[] data, int offset, int count)
        {
            if (m_Start + m_Count + count > m_Buffer.Length)
            {
                byte[] buffer = m_Buffer;
                if (m_Count + count > buffer.Length)
                    buffer = new byte[Math.Max(m_Count + count, buffer.Length * 2)];
                Buffer.BlockCopy(m_Buffer, m_Start, buffer, 0, m_Count);
                m_Buffer = buffer;
                m_Start = 0;
            }
            Buffer.BlockCopy(data, offset, m_Buffer, m_Start + m_Count, count);
            m_Count += count;
        }

        /// <summary>
        /// Takes up to count bytes from the front; returns how many were taken.
        /// </summary>
        internal int Read(byte[] data, int count)
        {
            count = Math.Min(count, m_Count);
            Buffer.BlockCopy(m_Buffer, m_Start, data, 0, count);
            m_Start += count;
            m_Count -= count;
            if (m_Count == 0)
                m_Start = 0;
            return count;
        }
    }
}
