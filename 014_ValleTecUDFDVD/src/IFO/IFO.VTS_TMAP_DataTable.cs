/*
 * Loads the time map table into its own buffer and builds one map section for each 4-byte pointer
 * slot after the header. A map section's m_Offset is the pointer slot itself; StartByte
 * dereferences it. The time unit, the entry count and the entry list are then found relative to
 * that start byte. Every field is read or written through a seek on each access, so edits reach
 * the shared buffer directly.
 */
namespace ValleTec.UDF.DVD.IFO
{
    public class VTS_TMAP_DataTable : IFODataTable
    {
        private VTS_TMAP_DataSection[] m_TimeMaps;

        public VTS_TMAP_DataTable(System.IO.Stream input, int start)
            : base(input, start)
        {
            BigEndianStream input_reader = new BigEndianStream(input);

            input_reader.Seek(start + 4, System.IO.SeekOrigin.Begin);
            int endByte = input_reader.ReadInt32() + 1;
            if (endByte <= 0 || endByte > input.Length - start)
                throw new System.IO.InvalidDataException("Table end byte lies outside the input stream.");
            // After this, every offset in these classes is relative to the table buffer.
            LoadData(input, start, endByte);

            m_TimeMaps = new VTS_TMAP_DataSection[TimeMapCount];
            for (int i = 0; i < TimeMapCount; i++)
                m_TimeMaps[i] = new VTS_TMAP_DataSection(m_DataStream, 0x08 + i * 4);
        }

        /// <summary>
        /// (0x00)
        /// </summary>
        public short TimeMapCount
        {
            get
            {
                m_DataStream.Seek(0x00, System.IO.SeekOrigin.Begin);
                short result = m_DataStream.ReadInt16();
                // Negative counts are returned as 0 so that array sizing and the loop bound stay
                // non-negative.
                if (result < 0)
                    return 0;
                return result;
            }
            set
            {
                m_DataStream.Seek(0x00, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        /// <summary>
        /// (0x08)
        /// </summary>
        public VTS_TMAP_DataSection[] TimeMaps
        {
            get
            {
                return m_TimeMaps;
            }
        }
    }

    public class VTS_TMAP_DataSection : IFODataSection
    {
        private VTS_TMAP_Entry_DataSection[] m_Entries;

        public VTS_TMAP_DataSection(BigEndianStream io, int offset)
            : base(io, offset)
        {
            // The entry count is read through StartByte, so the pointer slot must already hold a
            // valid start offset; a negative count makes the array allocation throw.
            m_Entries = new VTS_TMAP_Entry_DataSection[NumberOfEntries];
            for (int i = 0; i < NumberOfEntries; i++)
                m_Entries[i] = new VTS_TMAP_Entry_DataSection(m_DataStream, StartByte + 4 + i * 4);
        }

        /// <summary>
        /// (0x00)
        /// </summary>
        public int StartByte
        {
            get
            {
                // Reads the pointer stored in the slot; writing here moves where TimeUnit and
                // NumberOfEntries read, but not the entries already built.
                m_DataStream.Seek(m_Offset, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(m_Offset, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        /// <summary>
        /// (0x00 in its own datasection)
        /// </summary>
        public byte TimeUnit
        {
            get
            {
                // StartByte is re-read on each access, which adds a second seek before this field
                // is reached.
                m_DataStream.Seek(StartByte, System.IO.SeekOrigin.Begin);
                return (byte)m_DataStream.ReadByte();
            }
            set
            {
                m_DataStream.Seek(StartByte, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteByte(value);
            }
        }

        /// <summary>
        /// (0x02 in its own datasection)
        /// </summary>
        public short NumberOfEntries
        {
            get
            {
                // The entry count lives at +2 in the map, after the time-unit byte at +0.
                m_DataStream.Seek(StartByte + 2, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt16();
            }
            set
            {
                m_DataStream.Seek(StartByte + 2, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        public VTS_TMAP_Entry_DataSection[] Entries
        {
            get
            {
                return m_Entries;
            }
        }
    }

    public class VTS_TMAP_Entry_DataSection : IFODataSection
    {
        public VTS_TMAP_Entry_DataSection(BigEndianStream io, int offset)
            : base(io, offset)
        { }

        /// <summary>
        /// (0x00)
        /// </summary>
        public int EntrySector
        {
            get
            {
                // Each entry is a single 32-bit value at its own offset in the map's entry list.
                m_DataStream.Seek(m_Offset, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(m_Offset, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }
    }
}
