/*
 * Copies the first 0x800 bytes of a video manager table and exposes its fields at fixed offsets.
 * The copy has its own big-endian stream. The constructor builds attribute views for menu video at
 * 0x100, eight audio entries from 0x104 and subtitles at 0x156. It also builds the first-play PGC
 * at the offset stored at 0x84 in the same buffer. That offset is read once, so later writes to
 * FirstPlayPGCStartByte do not move the PGC object that already exists.
 */
using System;
using System.IO;

namespace ValleTec.UDF.DVD.IFO
{
    public class VMG_MAT_DataTable : IFODataTable
    {
        protected VideoAttributes m_MenuVideoAttributes;
        protected AudioAttributes[] m_MenuAudioAttributes;
        protected SubtitleAttributes m_MenuSubtitleAttributes;

        protected PGC m_FirstPlayPGC;

        public VMG_MAT_DataTable(Stream input, int start)
            : base(input, start)
        {
            // Only 0x800 bytes are copied. Every offset read here, including the first-play PGC's
            // position, falls within this buffer.
            LoadData(input, start, 0x800);
            m_MenuVideoAttributes = new VideoAttributes(m_DataStream, 0x100);
            // Eight audio entries are always built, 8 bytes apart (0x104, 0x10C … 0x13C), whatever
            // MenuAudioCount holds.
            m_MenuAudioAttributes = new AudioAttributes[8];
            for (int i = 0; i < 8; i++)
            {
                m_MenuAudioAttributes[i] = new AudioAttributes(m_DataStream, 0x104 + i * 8, i);
            }
            m_MenuSubtitleAttributes = new SubtitleAttributes(m_DataStream, 0x156, 0);

            // This must follow LoadData, because FirstPlayPGCStartByte reads from the loaded
            // stream.
            m_FirstPlayPGC = new PGC(m_DataStream, FirstPlayPGCStartByte);
        }

        public PGC FirstPlayPGC
        {
            get { return m_FirstPlayPGC; }
        }


        #region VMG

        /// <summary>
        /// This is a byte offset from the table start, read at 0x84. Setting it does not rebuild
        /// m_FirstPlayPGC.
        /// </summary>
        public Int32 FirstPlayPGCStartByte
        {
            get 
            {
                m_DataStream.Seek(0x084, SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0x084, SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        public String VMGIdentifier
        {
            get
            {
                m_DataStream.Seek(0, SeekOrigin.Begin);
                // The getter reads a fixed 12 bytes from offset 0.
                return m_DataStream.ReadString(12);
            }
            set
            {
                m_DataStream.Seek(0, SeekOrigin.Begin);
                m_DataStream.WriteString(value);
            }
        }

        public VideoAttributes MenuVideoAttributes
        {
            get { return m_MenuVideoAttributes; }
        }

        public Int16 MenuAudioCount
        {
            get
            {
                m_DataStream.Seek(0x102, SeekOrigin.Begin);
                return ((m_DataStream.ReadInt16()));
            }
            set
            {
                m_DataStream.Seek(0x102, SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        public AudioAttributes[] MenuAudioAttributes
        {
            get { return m_MenuAudioAttributes; }
        }

        public Int16 MenuSubtitleCount
        {
            get
            {
                m_DataStream.Seek(0x154, SeekOrigin.Begin);
                return m_DataStream.ReadInt16();
            }
            set
            {
                m_DataStream.Seek(0x154, SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        public SubtitleAttributes MenuSubtitleAttributes
        {
            get { return m_MenuSubtitleAttributes; }
        }

        /// <summary>
        /// The value is the 32-bit number stored at 0x0C, returned unchanged.
        /// </summary>
        public Int32 LastSectorVMG
        {
            get
            {
                m_DataStream.Seek(0x0C, SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0x0C, SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        /// <summary>
        /// Offsets 0xC0 through 0xDC hold eight consecutive 32-bit start sectors, 4 bytes apart.
        /// This one and the seven that follow each read and write a single one of them.
        /// </summary>
        public Int32 MenuStartSector
        {
            get
            {
                m_DataStream.Seek(0xC0, SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0xC0, SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        public Int32 VMG_PTT_SRPT_StartSector
        {
            get
            {
                m_DataStream.Seek(0xC4, SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0xC4, SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        public Int32 VMGM_PGCI_UT_StartSector
        {
            get
            {
                m_DataStream.Seek(0xC8, SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0xC8, SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        public Int32 VMG_PTL_MAIT_StartSector
        {
            get
            {
                m_DataStream.Seek(0xCC, SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0xCC, SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        public Int32 VMG_VTS_ATRT_StartSector
        {
            get
            {
                m_DataStream.Seek(0xD0, SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0xD0, SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }
    
        public Int32 VMG_TXTDT_MG_StartSector
        {
            get
            {
                m_DataStream.Seek(0xD4, SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0xD4, SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        public Int32 VMGM_C_ADT_StartSector
        {
            get
            {
                m_DataStream.Seek(0xD8, SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0xD8, SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        public Int32 VMGM_VOBU_ADMAP_StartSector
        {
            get
            {
                m_DataStream.Seek(0xDC, SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0xDC, SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        public Int32 LastSectorIFO
        {
            get
            {
                m_DataStream.Seek(0x1C, SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0x1C, SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        public float VersionNumber
        {
            get
            {
                m_DataStream.Seek(0x21, SeekOrigin.Begin);
                // The high nibble is the major number and the low nibble the minor; for example
                // a byte 0x11 gives 1.1.
                return ((byte)m_DataStream.ReadBits(4, 4)) + (((byte)m_DataStream.ReadBits(0, 4)) * 0.1f);
            }
        }

        /// <summary>
        /// Only the single byte at 0x23 is read. The setter keeps the low 8 bits of the value.
        /// </summary>
        public Int32 VMGRegionMask
        {
            get
            {
                m_DataStream.Seek(0x23, SeekOrigin.Begin);
                return m_DataStream.ReadByte();
            }
            set
            {
                m_DataStream.Seek(0x23, SeekOrigin.Begin);
                m_DataStream.WriteByte((byte)value);
            }
        }

        /// <summary>
        /// Four bytes are read from 0x22, a span that includes the region mask byte at 0x23.
        /// Setting this value therefore overwrites VMGRegionMask too.
        /// </summary>
        public Int32 VMGCategory
        {
            get
            {
                m_DataStream.Seek(0x22, SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(0x22, SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        public Int16 NumberOfVolumes
        {
            get
            {
                m_DataStream.Seek(0x26, SeekOrigin.Begin);
                return m_DataStream.ReadInt16();
            }
            set
            {
                m_DataStream.Seek(0x26, SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        public Int16 VolumeNumber
        {
            get
            {
                m_DataStream.Seek(0x28, SeekOrigin.Begin);
                return m_DataStream.ReadInt16();
            }
            set
            {
                m_DataStream.Seek(0x28, SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        /// <summary>
        /// A single byte at 0x2A. The setter stores only the low 8 bits.
        /// </summary>
        public Int32 DiscSide
        {
            get
            {
                m_DataStream.Seek(0x2A, SeekOrigin.Begin);
                return m_DataStream.ReadByte();
            }
            set
            {
                m_DataStream.Seek(0x2A, SeekOrigin.Begin);
                m_DataStream.WriteByte((byte)value);
            }
        }

        /// <summary>
        /// Offset 62 is 0x3E, the 16-bit field just before ProviderID.
        /// </summary>
        public Int16 TitlesetCount
        {
            get
            {
                m_DataStream.Seek(62, SeekOrigin.Begin);
                return m_DataStream.ReadInt16();
            }
            set
            {
                m_DataStream.Seek(62, SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        /// <summary>
        /// Returns 32 raw bytes, 0x40 to 0x5F, as a new array on each call. It is read-only.
        /// </summary>
        public byte[] ProviderID
        {
            get
            {
                m_DataStream.Seek(0x40, SeekOrigin.Begin);
                return m_DataStream.ReadBytes(32);
            }
        }

        /// <summary>
        /// The 8 bytes that follow the 32-byte ProviderID.
        /// </summary>
        public byte[] POSCode
        {
            get
            {
                m_DataStream.Seek(0x60, SeekOrigin.Begin);
                return m_DataStream.ReadBytes(8);
            }
        }


        #endregion
    }
}
