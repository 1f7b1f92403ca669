/*
 * Models one title's part-of-title list: a run of 4-byte chapter records, each holding a PGC
 * number and a program number. The section is given its chapter count from outside and builds one
 * chapter wrapper per record.
 */
namespace ValleTec.UDF.DVD.IFO
{
    public class VTS_PTT_SRPT_DataSection : IFODataSection
    {
        protected VTS_PTT_SRPT_Chapter[] m_Chapters;

        /// <summary>
        /// Kept in memory only; it is not read from or written to the stream.
        /// </summary>
        private uint chaptersCount;

        public VTS_PTT_SRPT_DataSection(BigEndianStream io, int offset, uint chaptersCount)
            : base(io, offset)
        {
            // The count has to be set before the array is sized from it.
            this.ChaptersCount = chaptersCount;
            m_Chapters = new VTS_PTT_SRPT_Chapter[ChaptersCount];
            for (int i = 0; i < this.ChaptersCount; i++)
            {
                // Chapters are 4 bytes apart, so chapter 2 of a title at 0x30 is at 0x38.
                int newOffset = offset + i * 4;
                m_DataStream.Seek(newOffset, System.IO.SeekOrigin.Begin);
                m_Chapters[i] = new VTS_PTT_SRPT_Chapter(m_DataStream, newOffset);
            }
        }

        public uint ChaptersCount
        {
            get { return chaptersCount; }
            set
            {
                // Changing the count later does not resize or rebuild the chapter array.
                chaptersCount = value;
            }
        }

        public ValleTec.UDF.DVD.IFO.VTS_PTT_SRPT_Chapter[] Chapters
        {
            get { return m_Chapters; }
        }
    }

    public class VTS_PTT_SRPT_Chapter : IFODataSection
    {
        /// <summary>
        /// Each record is two 16-bit fields, PGC number at +0 and program number at +2, read fresh
        /// on every access.
        /// </summary>
        public VTS_PTT_SRPT_Chapter(BigEndianStream io, int offset)
            : base(io, offset)
        { }

        /// <summary>
        /// VTS_PGCN (0x00)
        /// </summary>
        public short PGCNumber
        {
            get
            {
                m_DataStream.Seek(m_Offset + 0x00, System.IO.SeekOrigin.Begin);
                return this.m_DataStream.ReadInt16();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 0x00, System.IO.SeekOrigin.Begin);
                this.m_DataStream.WriteInt16(value);
            }
        }

        /// <summary>
        /// PGN (0x02)
        /// </summary>
        public short PGNumber
        {
            get
            {
                m_DataStream.Seek(m_Offset + 0x02, System.IO.SeekOrigin.Begin);
                return this.m_DataStream.ReadInt16();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 0x02, System.IO.SeekOrigin.Begin);
                this.m_DataStream.WriteInt16(value);
            }
        }
    }
}
