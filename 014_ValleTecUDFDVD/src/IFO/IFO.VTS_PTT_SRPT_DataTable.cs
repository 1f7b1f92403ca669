/*
 * Loads the part-of-title search pointer table and builds one chapter section per title. Title
 * offsets come from a 4-byte list at 0x08. Each title's chapter count is taken from the gap to the
 * next title's offset, and for the last title from the table's end address.
 */
namespace ValleTec.UDF.DVD.IFO
{
    public class VTS_PTT_SRPT_DataTable : IFODataTable
    {
        protected VTS_PTT_SRPT_DataSection[] m_Titles;

        public VTS_PTT_SRPT_DataTable(System.IO.Stream input, int start)
            : base(input, start)
        {
            BigEndianStream input_reader = new BigEndianStream(input);

            input_reader.Seek(start + 4, System.IO.SeekOrigin.Begin);
            int endByte = input_reader.ReadInt32() + 1;
            if (endByte <= 0 || endByte > input.Length - start)
                throw new System.IO.InvalidDataException("Table end byte lies outside the input stream.");
            // After LoadData, offsets 0x04 and 0x08 onward are read from the table buffer.
            LoadData(input, start, endByte);

            m_Titles = new VTS_PTT_SRPT_DataSection[TitleCount];

            for (int i = 0; i < TitleCount; i++)
            {
                m_DataStream.Seek((int)(0x08 + i * 4), System.IO.SeekOrigin.Begin);
                int offset = m_DataStream.ReadInt32();
                // The chapter count has to be worked out before the section is built, since the
                // section sizes its array from it.
                m_Titles[i] = new VTS_PTT_SRPT_DataSection(m_DataStream, offset, GetNumberChapters((ushort)i));
            }
        }

        /// <summary>
        /// (0x00)
        /// </summary>
        public short TitleCount
        {
            get
            {
                m_DataStream.Seek(0x00, System.IO.SeekOrigin.Begin);
                short result = this.m_DataStream.ReadInt16();
                // Negative counts become 0, so the array size and loop bound are never negative.
                if (result < 0)
                    return 0;
                return result;
            }
            set
            {
                m_DataStream.Seek(0x00, System.IO.SeekOrigin.Begin);
                this.m_DataStream.WriteInt16(value);
            }
        }
        public ValleTec.UDF.DVD.IFO.VTS_PTT_SRPT_DataSection[] Titles
        {
            get { return m_Titles; }
        }

        private uint GetNumberChapters(ushort titleNumber)
        {
            // A titleNumber equal to TitleCount is not caught here and falls into the last-title
            // branch below.
            if (titleNumber > TitleCount)
                return 0;

            int entries, start2, start;
            if (titleNumber < TitleCount - 1)
            {
                m_DataStream.Seek(0x08 + (titleNumber + 1) * 4, System.IO.SeekOrigin.Begin);
                start2 = m_DataStream.ReadInt32();

                m_DataStream.Seek(0x08 + titleNumber * 4, System.IO.SeekOrigin.Begin);
                start = m_DataStream.ReadInt32();

                // For a title that is not the last, entries are the bytes up to the next title
                // divided by 4; offsets 0x10 and 0x28 give 6 chapters.
                entries = (start2 - start) / 4;
            }
            else
            {
                m_DataStream.Seek(0x4, System.IO.SeekOrigin.Begin);
                start2 = m_DataStream.ReadInt32();

                m_DataStream.Seek(0x08 + titleNumber * 4, System.IO.SeekOrigin.Begin);
                start = m_DataStream.ReadInt32();

                // For the last title the end address at 0x04 is masked to 24 bits and one is
                // added, so an end of 0x3F with a start of 0x20 gives (0x40 - 0x20) / 4 = 8.
                entries = ((start2 & 0xFFFFFF) + 1 - start) / 4;
            }
            // Counts above 1024 or below zero are reported as 0 chapters.
            if (entries > 1024 || entries < 0)
                return 0;

            return (uint)entries;
        }
    }
}
