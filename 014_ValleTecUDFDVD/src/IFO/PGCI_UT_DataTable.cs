/*
 * Loads a menu program chain table into its own buffer and builds views over it. The 32-bit
 * last-byte offset at start + 4 sets how much is copied. One section is made for each 8-byte
 * language unit entry from offset 8. Each section builds a LanguageUnit at its stored start byte,
 * and that unit builds its menu headers and the PGCs they point to. All of these objects share the
 * table's m_DataStream, so offsets are relative to the table start.
 */
using System;
using System.IO;

namespace ValleTec.UDF.DVD.IFO
{
    public class PGCI_UT_DataTable : IFODataTable
    {
        private PGCI_LU_DataSection[] m_LanguageUnits;
        public PGCI_UT_DataTable(Stream input, int start)
            : base(input, start)
        {
            BigEndianStream io = new BigEndianStream(input);
            io.Seek(start + 4, SeekOrigin.Begin);
            // Adding one turns the last-byte offset into a length, so a stored 0x7FF gives 0x800
            // bytes.
            Int32 length  = io.ReadInt32() + 1;
            // A negative length, which includes a stored Int32.MaxValue wrapping on the + 1, and a
            // length past the end of the input are both replaced by the bytes remaining from
            // start. For example, with a 1000-byte stream, start 200 and a stored 5000, the length
            // becomes 800.
            if (length < 0 || length > input.Length - start)
                length = (int)Math.Max(0, Math.Min(input.Length - start, Int32.MaxValue));
            LoadData(input, start, length);
            // A count above 200 is treated as no language units at all, and the array is left
            // empty.
            if (LanguageUnitCount > 200)
            {
                m_LanguageUnits = new PGCI_LU_DataSection[0];
            }
            else
            {
                m_LanguageUnits = new PGCI_LU_DataSection[(int)LanguageUnitCount];
                for (Int32 i = 0; i < LanguageUnitCount; i++)
                {
                    m_LanguageUnits[i] = new PGCI_LU_DataSection(m_DataStream, 8 + i * 8);
                }
            }
        }

        public Int16 LanguageUnitCount
        {
            get
            {
                m_DataStream.Seek(0, SeekOrigin.Begin);
                Int16 value = m_DataStream.ReadInt16();
                // Negative stored counts read as 0, so the array size and the loop bound are never
                // negative.
                if (value < 0)
                    return 0;
                return value;
            }
            set
            {
                m_DataStream.Seek(0, SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        public PGCI_LU_DataSection[] LanguageUnits
        {
            get { return m_LanguageUnits; }
        }
    }
    public class PGCI_LU_DataSection : IFODataSection
    {
        private LanguageUnit m_LanguageUnit;
        public PGCI_LU_DataSection(BigEndianStream io, int offset)
            : base(io, offset)
        {
            // The stored start byte is used directly as an offset into the table's stream.
            m_LanguageUnit = new LanguageUnit(m_DataStream, VTSM_LangStartByte);
        }

        public byte[] LanguageCode
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return m_DataStream.ReadBytes(2);
            }
        }

        public bool RootMenu
        {
            get
            {
                m_DataStream.Seek(m_Offset + 3, SeekOrigin.Begin);
                // The menu flags sit in byte 3: 0x80 root, 0x40 sub-picture, 0x20 audio, 0x10
                // angle, 0x08 chapter.
                return (m_DataStream.ReadByte() & 0x80) == 0x80;
            }
        }

        public bool SubPictureMenu
        {
            get
            {
                m_DataStream.Seek(m_Offset + 3, SeekOrigin.Begin);
                return (m_DataStream.ReadByte() & 0x40) == 0x40;
            }
        }

        public bool AudioMenu
        {
            get
            {
                m_DataStream.Seek(m_Offset + 3, SeekOrigin.Begin);
                return (m_DataStream.ReadByte() & 0x20) == 0x20;
            }
        }

        public bool AngleMenu
        {
            get
            {
                m_DataStream.Seek(m_Offset + 3, SeekOrigin.Begin);
                return (m_DataStream.ReadByte() & 0x10) == 0x10;
            }
        }

        public bool ChapterMenu
        {
            get
            {
                m_DataStream.Seek(m_Offset + 3, SeekOrigin.Begin);
                return (m_DataStream.ReadByte() & 0x08) == 0x08;
            }
        }

        public Int32 VTSM_LangStartByte
        {
            get
            {
                m_DataStream.Seek(m_Offset + 4, SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 4, SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        public LanguageUnit LanguageUnit
        {
            get { return m_LanguageUnit; }
        }
    }
    public class LanguageUnit : IFODataSection
    {
        private MenuPGCHeader[] m_MenuHeaders;
        private PGC[] m_PGCs;

        public LanguageUnit(BigEndianStream io, int offset)
            : base(io, offset)
        {
            // The stored count is limited to the 8-byte headers that fit after the unit's 8-byte
            // header. For a 0x800-byte stream and a unit at 0x10, that is (2048 - 16 - 8) / 8 =
            // 253. A negative count gives 0.
            int menuCount = (int)Math.Max(0, Math.Min((long)MenuCount, (m_DataStream.Length - m_Offset - 8) / 8));
            m_MenuHeaders = new MenuPGCHeader[menuCount];
            for (int i = 0; i < menuCount; i++)
            {
                m_MenuHeaders[i] = new MenuPGCHeader(m_DataStream, m_Offset + 8 + i * 8);
            }

            m_PGCs = new PGC[menuCount];
            for (int i = 0; i < menuCount; i++)
            {
                // Each header's PGCStartByte is added to the unit's own offset, so it is relative
                // to the start of the unit.
                m_PGCs[i] = new PGC(m_DataStream, m_Offset + m_MenuHeaders[i].PGCStartByte);
            }
        }

        #region LanguageUnit
        public Int16 MenuCount
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return m_DataStream.ReadInt16();
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        public MenuPGCHeader[] MenuHeaders
        {
            get { return m_MenuHeaders; }
        }

        public PGC[] PGCs
        {
            get { return m_PGCs; }
        }
        
        #endregion
    }
}
