/*
 * Maps the title-set management table, a fixed 2048-byte block, onto typed properties. Menu and
 * title attribute objects are built once, over the loaded buffer, at fixed offsets. Scalar fields
 * such as the identifier, the sector pointers, the category and the counts are read or written
 * through a seek on every access. VTS_ATRT_DataTable.Import reads VMGCategory and DataBuffer from
 * this class, and ClearMenuAttributes empties the menu block in place.
 */
namespace ValleTec.UDF.DVD.IFO
{
    public class VTSI_MAT_DataTable : IFODataTable
    {
        /// <summary>
        /// These arrays are built once and hold the same instances throughout; later writes go
        /// through them into the shared buffer.
        /// </summary>
        protected VideoAttributes m_MenuVideoAttributes;
        protected AudioAttributes[] m_MenuAudioAttributes;
        protected SubtitleAttributes m_MenuSubtitleAttributes;
        protected VideoAttributes m_TitleVideoAttributes;
        protected AudioAttributes[] m_TitleAudioAttributes;
        protected SubtitleAttributes[] m_TitleSubtitleAttributes;

        public VTSI_MAT_DataTable(System.IO.Stream input, int start) : base(input, start)
        {
            // The buffer is always 2048 bytes. Offsets in this class are relative to it, and the
            // start argument is passed only to the base constructor.
            LoadData(input, 0, 2048);

            // The decimal offsets in the constructor match the hex ones in the property summaries:
            // 256 is 0x100, 512 is 0x200.
            m_MenuVideoAttributes = new VideoAttributes(m_DataStream, 256);

            m_MenuAudioAttributes = new AudioAttributes[8];
            // Eight menu audio records of 8 bytes each run from 260 (0x104); record 7 starts at
            // 316 (0x13C).
            for (int i = 0; i < 8; i++)
                m_MenuAudioAttributes[i] = new AudioAttributes(m_DataStream, 260 + i * 8, (byte)i);

            // 342 is 0x156, two bytes after the 16-bit menu subtitle count at 0x154.
            m_MenuSubtitleAttributes = new SubtitleAttributes(m_DataStream, 342, 0);

            m_TitleVideoAttributes = new VideoAttributes(m_DataStream, 512);

            m_TitleAudioAttributes = new AudioAttributes[8];
            // Title audio follows the menu layout moved up by 0x100: records at 516 (0x204) plus i
            // * 8.
            for (int i = 0; i < m_TitleAudioAttributes.Length; i++)
                m_TitleAudioAttributes[i] = new AudioAttributes(m_DataStream, 516 + i * 8, i);

            m_TitleSubtitleAttributes = new SubtitleAttributes[32];
            // Thirty-two subtitle records of 6 bytes from 598 (0x256); the last starts at 0x310
            // and ends at 0x316.
            for (int i = 0; i < m_TitleSubtitleAttributes.Length; i++)
                m_TitleSubtitleAttributes[i] = new SubtitleAttributes(m_DataStream, 598 + i * 6, i);
        }

        /// <summary>
        /// Does the same work as the ATRT version but on this table. The counts go to zero first,
        /// then each audio record, the subtitle record and the video record are cleared through
        /// their own Clear.
        /// </summary>
        public void ClearMenuAttributes()
        {
            // The menu counts here are 16-bit values, unlike the single bytes in the ATRT section.
            MenuAudioCount = 0;
            for (int i = 0; i < MenuAudioAttributes.Length; i++)
                MenuAudioAttributes[i].Clear();

            MenuSubtitleCount = 0;
            MenuSubtitleAttributes.Clear();

            MenuVideoAttributes.Clear();
        }

        /// <summary>
        /// (0x100)
        /// </summary>
        public VideoAttributes MenuVideoAttributes
        {
            get
            {
                return m_MenuVideoAttributes;
            }
        }

        /// <summary>
        /// (0x102)
        /// </summary>
        public short MenuAudioCount
        {
            get
            {
                // Every property here seeks to its own fixed offset before reading, so calls can
                // come in any order.
                m_DataStream.Seek(0x0102, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt16();
            }
            set
            {
                m_DataStream.Seek(0x0102, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        /// <summary>
        /// (0x104) -> (0x144)
        /// </summary>
        public AudioAttributes[] MenuAudioAttributes
        {
            get
            {
                return m_MenuAudioAttributes;
            }
        }

        /// <summary>
        /// (0x154)
        /// </summary>
        public short MenuSubtitleCount
        {
            get
            {
                m_DataStream.Seek(0x154, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt16();
            }
            set
            {
                m_DataStream.Seek(0x154, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        /// <summary>
        /// (0x156)
        /// </summary>
        public SubtitleAttributes MenuSubtitleAttributes
        {
            get
            {
                return m_MenuSubtitleAttributes;
            }
        }

        /// <summary>
        /// (0x202)
        /// </summary>
        public short TitleAudioAttributeCount
        {
            get
            {
                m_DataStream.Seek(0x202, System.IO.SeekOrigin.Begin);
                // Only the low byte of the 16-bit value is returned; a stored 0x0102 reads back as
                // 2, while the setter still writes all 16 bits.
                return (byte)(m_DataStream.ReadInt16());
            }
            set
            {
                m_DataStream.Seek(0x202, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        /// <summary>
        /// (0x254)
        /// </summary>
        public short TitleSubtitleAttributeCount
        {
            get
            {
                m_DataStream.Seek(0x254, System.IO.SeekOrigin.Begin);
                // Same low-byte reading as the audio count: a stored 0x0203 reads back as 3.
                return (byte)m_DataStream.ReadInt16();
            }
            set
            {
                m_DataStream.Seek(0x254, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        /// <summary>
        /// (0x200)
        /// </summary>
        public VideoAttributes TitleVideoAttributes
        {
            get
            {
                return m_TitleVideoAttributes;
            }
        }

        /// <summary>
        /// (0x204) -> (0x244)
        /// </summary>
        public AudioAttributes[] TitleAudioAttributes
        {
            get
            {
                return m_TitleAudioAttributes;
            }
        }

        /// <summary>
        /// (0x256) -> (0x316)
        /// </summary>
        public SubtitleAttributes[] TitleSubtitleAttribues
        {
            get
            {
                return m_TitleSubtitleAttributes;
            }
        }

        /// <summary>
        /// VTS Identifier (0x0 - 0xB)
        /// </summary>
        public string VTSIdentifier
        {
            get
            {
                m_DataStream.Seek(0x00, System.IO.SeekOrigin.Begin);
                // The identifier is read as a fixed 12-byte string, 0x00 to 0x0B.
                return m_DataStream.ReadString(12);
            }
            set
            {
                m_DataStream.Seek(0x00, System.IO.SeekOrigin.Begin);
                // The setter passes the value to WriteString as given; this property applies no
                // length of its own.
                m_DataStream.WriteString(value);
            }
        }

        /// <summary>
        /// Last sector of the whole VTS: VTS_XX_n.VOB, n = 0-9. (0x0C)
        /// </summary>
        public int LastSectorVTS
        {
            get
            {
                // Like the other sector fields, this one is a big-endian 32-bit value read at a
                // fixed offset.
                m_DataStream.Seek(0x0C, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0x0C, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        /// <summary>
        /// Last sector of VTS_XX_0.IFO file (0x1C)
        /// </summary>
        public int LastSectorIFO
        {
            get
            {
                m_DataStream.Seek(0x1C, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0x1C, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        public float VersionNumber
        {
            get
            {
                // There is no setter; the value comes from two 4-bit fields read after seeking to
                // 0x21.
                m_DataStream.Seek(0x21, System.IO.SeekOrigin.Begin);
                int bits = m_DataStream.ReadBits(4, 4);
                // bits(4,4) gives the whole part and bits(0,4) one tenth each, so fields of 1 and
                // 1 give 1.1f.
                float version = (float)bits + (float)m_DataStream.ReadBits(0, 4) * 0.1f;
                return version;
            }
        }

        /// <summary>
        /// VTS category (0x22)
        /// </summary>
        public int VMGCategory
        {
            get
            {
                // This 32-bit value at 0x22 is what VTS_ATRT_DataTable.Import copies into its
                // first section's Category.
                m_DataStream.Seek(0x22, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0x22, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        /// <summary>
        /// Menu start sector (0x100 bytes (0xC0))
        /// </summary>
        public int MenuStartSector
        {
            get
            {
                // The start-sector pointers form a run of 32-bit words at 4-byte steps from 0xC0
                // to 0xE4.
                m_DataStream.Seek(0xC0, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0xC0, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        /// <summary>
        /// VTSI start sector (0x100 bytes (0xC4))
        /// </summary>
        public int TitlesetStartSector
        {
            get
            {
                m_DataStream.Seek(0xC4, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0xC4, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        /// <summary>
        /// VTS_PTT_SRPT start sector (0x100 bytes (0xC8))
        /// </summary>
        public int VTS_PTT_SRPT_StartSector
        {
            get
            {
                m_DataStream.Seek(0xC8, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0xC8, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        /// <summary>
        /// VTS_PGCIT start sector (0x100 bytes (0xCC))
        /// </summary>
        public int VTS_PGCIT_StartSector
        {
            get
            {
                m_DataStream.Seek(0xCC, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0xCC, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        /// <summary>
        /// (0x100 bytes (0xD0))
        /// </summary>
        public int VTSM_PGCI_UT_StartSector
        {
            get
            {
                m_DataStream.Seek(0xD0, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0xD0, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        /// <summary>
        /// (0x100 bytes (0xD4))
        /// </summary>
        public int VTS_TMAPT_StartSector
        {
            get
            {
                m_DataStream.Seek(0xD4, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0xD4, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        /// <summary>
        /// VTSM_C_ADT start sector (0x100 bytes (0xD8))
        /// </summary>
        public int VTSM_C_ADT_StartSector
        {
            get
            {
                m_DataStream.Seek(0xD8, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0xD8, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        /// <summary>
        /// VTSM_VOBU_ADMAP start sector (0x100 bytes (0xDC))
        /// </summary>
        public int VTSM_VOBU_ADMAP_StartSector
        {
            get
            {
                m_DataStream.Seek(0xDC, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0xDC, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        /// <summary>
        /// VTS_C_ADT start sector (0x100 bytes (0xE0))
        /// </summary>
        public int VTS_C_ADT_StartSector
        {
            get
            {
                m_DataStream.Seek(0xE0, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0xE0, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        /// <summary>
        /// VTS_VOBU_ADMAP start sector (0x100 bytes (0xE4))
        /// </summary>
        public int VTS_VOBU_ADMAP_StartSector
        {
            get
            {
                m_DataStream.Seek(0xE4, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0xE4, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

    }
}
