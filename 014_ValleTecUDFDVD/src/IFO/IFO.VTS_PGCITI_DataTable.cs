/*
 * Loads the program chain table into its own buffer, reads a count from its first word, and then
 * builds PGC headers from a fixed 8-byte list. Each PGC body is then built at the start byte that
 * its header gives. Counts above 179 are forced to zero through a private override, which leaves
 * both arrays empty.
 */
namespace ValleTec.UDF.DVD.IFO
{
    public class VTS_PGCITI_DataTable : IFODataTable
    {
        private PGCHeader[] m_PGCHeaders;
        private PGC[] m_PGCs;
        /// <summary>
        /// A value of -1 means no override; any other value replaces the stored count in the
        /// PGCCount getter.
        /// </summary>
        private short m_PGCCountOverride = -1;

        public VTS_PGCITI_DataTable(System.IO.Stream input, int start)
            : base(input, start)
        {
            BigEndianStream input_reader = new BigEndianStream(input);

            input_reader.Seek(start + 4, System.IO.SeekOrigin.Begin);
            int endByte = input_reader.ReadInt32() + 1;
            if (endByte <= 0 || endByte > input.Length - start)
                throw new System.IO.InvalidDataException("Table end byte lies outside the input stream.");
            LoadData(input, start, endByte);

            // Above 179 the override is set to 0, so PGCCount returns 0 from here on and no
            // headers or PGCs are built.
            if (PGCCount > 179)
                m_PGCCountOverride = 0;

            m_PGCHeaders = new PGCHeader[PGCCount];
            for (int i = 0; i < PGCCount; i++)
                m_PGCHeaders[i] = new PGCHeader(m_DataStream, 0x08 + i * 8);

            m_PGCs = new PGC[PGCCount];
            for (int i = 0; i < PGCCount; i++)
                m_PGCs[i] = new PGC(m_DataStream, m_PGCHeaders[i].PGCStartByte);
        }

        /// <summary>
        /// (0x00)
        /// </summary>
        public short PGCCount
        {
            get
            {
                if (m_PGCCountOverride != -1)
                    return m_PGCCountOverride;

                m_DataStream.Seek(0x00, System.IO.SeekOrigin.Begin);
                short result = m_DataStream.ReadInt16();
                // A stored 0xFFFF reads as -1 and is returned as 0; other negative values pass
                // through unchanged.
                if (result == -1)
                    return 0;
                return result;
            }
            set
            {
                // The setter writes the stream but does not clear the override, so after a forced
                // 0 the getter keeps returning 0.
                m_DataStream.Seek(0x00, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        /// <summary>
        /// (0x08)
        /// </summary>
        public PGCHeader[] PGCHeaders
        {
            get { return m_PGCHeaders; }
        }

        /// <summary>
        /// (offset: PGCStartByte)
        /// </summary>
        public PGC[] PGCs
        {
            get { return m_PGCs; }
        }
    }
}
