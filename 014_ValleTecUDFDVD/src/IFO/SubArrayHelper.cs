namespace ValleTec.Core
{
    /// <summary>
    /// A window of count bytes inside a larger buffer, such as one 8-byte navigation command in a
    /// command table. Bit fields are read without copying the bytes.
    /// </summary>
    public class SubArrayHelper
    {
        private byte[] m_Buffer;
        private int m_Offset;
        private int m_Count;

        public SubArrayHelper(byte[] buffer, int offset, int count)
        {
            m_Buffer = buffer;
            m_Offset = offset;
            m_Count = count;
        }

        public int Count
        {
            get { return m_Count; }
        }

        public byte this[int index]
        {
            get { return m_Buffer[m_Offset + index]; }
        }

        /// <summary>
        /// Returns count bits of byte byteIndex, starting offset bits above its least significant
        /// bit: ReadBits(0, 5, 3) is the top three bits of the first byte.
        /// </summary>
        public int ReadBits(int byteIndex, int offset, int count)
        {
            return (m_Buffer[m_Offset + byteIndex] >> offset) & ((1 << count) - 1);
        }

        /// <summary>
        /// Reads the eight bytes from byteIndex as one big-endian 64-bit value, whose least
        /// significant bit is bit 0, and returns count bits whose highest is bit start:
        /// ReadExtraBits(0, 51, 4) is the low half of the second byte.
        /// </summary>
        public uint ReadExtraBits(int byteIndex, int start, int count)
        {
            ulong value = 0;
            for (int i = 0; i < 8; i++)
            {
                value <<= 8;
                if (byteIndex + i < m_Count)
                    value |= m_Buffer[m_Offset + byteIndex + i];
            }
            value >>= (start - count + 1);
            return (uint)(value & ((1UL << count) - 1));
        }
    }
}
