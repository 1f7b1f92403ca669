/*
 * Loads the title-set attribute table into its own buffer and splits it into one attribute section
 * per title set, using an offset list after the header. Import and ClearMenuAttributes both work
 * on the first section only. Import pulls the category and a block of raw bytes from a parsed
 * VTSI_MAT table.
 */
using System;

namespace ValleTec.UDF.DVD.IFO
{
    /// <summary>
    /// Parses and loads the Title Set Attribute Table.
    /// </summary>
    public class VTS_ATRT_DataTable : IFODataTable
    {
        protected VTS_ATRT_DataSection[] m_TitleSetInfo;

        public VTS_ATRT_DataTable(System.IO.Stream input, int start)
            : base(input, start)
        {
            BigEndianStream input_reader = new BigEndianStream(input);

            input_reader.Seek(start + 4, System.IO.SeekOrigin.Begin);
            // The word at start+4 holds the table's last byte, so adding one gives its length; a
            // value of 0x3FF gives 1024 bytes.
            int endByte = input_reader.ReadInt32() + 1;
            if (endByte <= 0 || endByte > input.Length - start)
                throw new System.IO.InvalidDataException("Table end byte lies outside the input stream.");
            // After loading, every seek in this class is relative to the table buffer and no
            // longer to the input stream.
            LoadData(input, start, endByte);

            m_TitleSetInfo = new VTS_ATRT_DataSection[TitleSetCount];
            for (int i = 0; i < TitleSetCount; i++)
            {
                // Section pointers are 4 bytes apart from 0x08, so set i = 2 reads its offset at
                // 0x10.
                m_DataStream.Seek((int)(0x08 + i * 4), System.IO.SeekOrigin.Begin);
                int offset = m_DataStream.ReadInt32();
                m_TitleSetInfo[i] = new VTS_ATRT_DataSection(m_DataStream, offset);
            }
        }

        public void Import(VTSI_MAT_DataTable vtsMat)
        {
            m_TitleSetInfo[0].Category = vtsMat.VMGCategory;

            byte[] vtsData = vtsMat.DataBuffer;
            m_DataStream.Seek(0x14, System.IO.SeekOrigin.Begin);
            // Copies 768 bytes from the MAT buffer, starting at 0x100 where the MAT keeps its menu
            // video attributes, into this table at 0x14.
            m_DataStream.WriteBytes(vtsData, 0x0100, 768);
        }

        public void ClearMenuAttributes()
        {
            m_TitleSetInfo[0].MenuAudioAttributeCount = 0;
            for (int i = 0; i < m_TitleSetInfo[0].MenuAudioAttributes.Length; i++)
                m_TitleSetInfo[0].MenuAudioAttributes[i].Clear();

            m_TitleSetInfo[0].MenuSubtitleAttributeCount = 0;
            m_TitleSetInfo[0].MenuSubtitleAttribues.Clear();

            m_TitleSetInfo[0].MenuVideoAttributes.Clear();
        }

        public short TitleSetCount
        {
            get
            {
                m_DataStream.Seek(0x00, System.IO.SeekOrigin.Begin);
                short result = this.m_DataStream.ReadInt16();
                // Negative stored counts become 0, so the array size and loop bound in the
                // constructor are never negative.
                if (result < 0)
                    result = 0;
                return result;
            }
            set
            {
                m_DataStream.Seek(0x00, System.IO.SeekOrigin.Begin);
                this.m_DataStream.WriteInt16(value);
            }
        }

        public ValleTec.UDF.DVD.IFO.VTS_ATRT_DataSection[] TitleSetInfo
        {
            get { return m_TitleSetInfo; }
            // Assignments are ignored; the sections can only be replaced through the array itself.
            set { }
        }
    }
}
