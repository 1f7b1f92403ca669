/*
 * Loads an address map whose first 4 bytes hold its last-byte offset, then treats the rest as
 * 32-bit start sectors, one view for each 4-byte entry.
 */
using System;
using System.IO;

namespace ValleTec.UDF.DVD.IFO
{
    public class VOBU_ADMAP_DataTable : IFODataTable
    {
        protected VOBU_ADMAP_DataSection[] m_VOBUs;

        public VOBU_ADMAP_DataTable(Stream input, int start)
            : base(input, start)
        {
            BigEndianStream io = new BigEndianStream(input);
            io.Seek(start, SeekOrigin.Begin);
            int length = io.ReadInt32() + 1;
            if (length < 0 || length > input.Length - start)
                length = (int)Math.Max(0, Math.Min(input.Length - start, Int32.MaxValue));
            LoadData(input, start, length);
            // The entry count is the length divided by 4, less one for the header. A length of 16
            // gives 3 entries, at offsets 4, 8 and 12. Lengths under 4 give none.
            int VOBUs = (length / 4) - 1;
            if (VOBUs < 0)
                VOBUs = 0;

            m_VOBUs = new IFO.VOBU_ADMAP_DataSection[VOBUs];
            for (Int32 i = 0; i < VOBUs; i++)
            {
                m_VOBUs[i] = new VOBU_ADMAP_DataSection(m_DataStream, 4 + i * 4);
            }
        }

        public VOBU_ADMAP_DataSection[] VOBU
        {
            get { return m_VOBUs; }
        }
    }

    public class VOBU_ADMAP_DataSection : IFODataSection
    {
        public VOBU_ADMAP_DataSection(BigEndianStream io, int offset)
            : base(io, offset)
        {
        }

        /// <summary>
        /// The 32 stored bits are reinterpreted as unsigned when read, and cast back to int when
        /// written.
        /// </summary>
        public UInt32 StartSector
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return (UInt32)m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                m_DataStream.WriteInt32((int)value);
            }
        }
    }
}
