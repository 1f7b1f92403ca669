/*
 * Loads a title search pointer table and exposes each title as a 12-byte section. The length comes
 * from the last-byte offset at start + 4, is clamped to the input, and that many bytes are copied.
 * Sections start at offset 8 and are limited to the ones that fit. Import can grow a table with no
 * titles by one 12-byte slot, then copies another section's raw bytes into the first slot. Each
 * section property seeks to its own offset in the shared stream and reads or writes single bytes,
 * bit fields of byte 0, or wider big-endian fields.
 */
using System;
using System.IO;

namespace ValleTec.UDF.DVD.IFO
{
    public class VMG_PTT_SRPT_DataTable : IFODataTable
    {
        protected VMG_PTT_SRPT_DataSection[] m_Titles;
        public VMG_PTT_SRPT_DataTable(Stream input, int start) 
            : base(input, start)
        {
            BigEndianStream io = new BigEndianStream(input);
            io.Seek(start + 4, SeekOrigin.Begin);
            // The stored value is the offset of the last byte, so adding one gives the table
            // length.
            Int32 length = io.ReadInt32() + 1;
            if (length < 0 || length > input.Length - start)
                length = (int)Math.Max(0, Math.Min(input.Length - start, Int32.MaxValue));
            LoadData(input, start, length);
            // Titles are limited to the 12-byte entries that fit after the 8-byte header. A length
            // of 32 allows (32 - 8) / 12 = 2 titles, even if TitleCount says 5. A negative count
            // gives 0.
            int titleCount = Math.Max(0, Math.Min((int)TitleCount, (length - 8) / 12));
            m_Titles = new VMG_PTT_SRPT_DataSection[titleCount];
            for (Int32 i = 0; i < titleCount; i++)
            {
                m_Titles[i] = new VMG_PTT_SRPT_DataSection(m_DataStream, 8+i*12);
            }
        }

        public Int16 TitleCount
        {
            get
            {
                m_DataStream.Seek(0, SeekOrigin.Begin);
                return m_DataStream.ReadInt16();
            }
            set
            {
                m_DataStream.Seek(0, SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        public VMG_PTT_SRPT_DataSection[] Titles
        {
            get { return m_Titles; }
        }

        public void Import(VMG_PTT_SRPT_DataSection title)
        {
            // Growth happens only for an empty table. Otherwise the call just overwrites title 0,
            // and the count and any later titles stay the same.
            if (TitleCount <= 0)
            {
                byte[] oldBuffer = this.m_DataBuffer;
                this.m_DataBuffer = new byte[oldBuffer.Length + 12];
                Array.Copy(oldBuffer, this.m_DataBuffer, oldBuffer.Length);
                // A MemoryStream built over an array cannot grow, so a larger buffer is allocated
                // and both streams are replaced.
                this.m_MemoryStream = new MemoryStream(this.m_DataBuffer, true);
                this.m_DataStream = new BigEndianStream(this.m_MemoryStream);
                TitleCount = 1;
                m_DataStream.Seek(4, SeekOrigin.Begin);
                // The header's last-byte offset is updated to match the new buffer. For example,
                // an 8-byte header-only buffer becomes 20 bytes and stores 19, with the new title
                // at bytes 8 to 19.
                m_DataStream.WriteInt32(this.m_DataBuffer.Length - 1);
                m_Titles = new IFO.VMG_PTT_SRPT_DataSection[TitleCount];
                m_Titles[0] = new VMG_PTT_SRPT_DataSection(m_DataStream, 8);
            }
            this.m_Titles[0].Import(title);
        }
    }

    public class VMG_PTT_SRPT_DataSection : IFODataSection
    {
        public VMG_PTT_SRPT_DataSection(BigEndianStream io, int offset)
            : base(io, offset)
        {
        }

        /// <summary>
        /// The title's 12 raw bytes, which Import copies across.
        /// </summary>
        internal byte[] Data
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return m_DataStream.ReadBytes(12);
            }
        }

        /// <summary>
        /// The whole 12-byte entry is copied, so every field, including VTSStart, takes the source
        /// title's values.
        /// </summary>
        public void Import(VMG_PTT_SRPT_DataSection title)
        {
            this.m_DataStream.Seek(this.m_Offset, SeekOrigin.Begin);
            this.m_DataStream.WriteBytes(title.Data);
        }

        /// <summary>
        /// The flag is inverted: a stored 0 in bit 6 reads as true, and assigning true writes 0.
        /// </summary>
        public bool SequentialPGC
        {
            get 
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return m_DataStream.ReadBits(6, 1) == 0;
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                if (value)
                    m_DataStream.WriteBits(6, 1, 0);
                else
                    m_DataStream.WriteBits(6, 1, 1);
            }
        }

        /// <summary>
        /// Bits 2 to 5 of byte 0, a range of 0 to 15.
        /// </summary>
        public byte JumpLinkCallCommands
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return (byte)m_DataStream.ReadBits(2, 4);
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                m_DataStream.WriteBits(2, 4, value);
            }
        }

        /// <summary>
        /// Bit 1 of byte 0, where 1 means true.
        /// </summary>
        public bool ProhibitPTTPlay
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return m_DataStream.ReadBits(1, 1) == 1;
            }
            set 
            {
            m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                if (value)
                    m_DataStream.WriteBits(1, 1, 1);
                else
                    m_DataStream.WriteBits(1, 1, 0);
            }
        }

        /// <summary>
        /// Bit 0 of byte 0, where 1 means true.
        /// </summary>
        public bool ProhibitTimePlay
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return m_DataStream.ReadBits(0, 1) == 1;
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                if (value)
                    m_DataStream.WriteBits(0, 1, 1);
                else
                    m_DataStream.WriteBits(0, 1, 0);
            }
        }

        public byte AngleCount
        {
            get
            {
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                return (byte)m_DataStream.ReadByte();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                m_DataStream.WriteByte(value);
            }
        }

        public Int16 ChapterCount
        {
            get
            {
                m_DataStream.Seek(m_Offset + 2, SeekOrigin.Begin);
                return m_DataStream.ReadInt16();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 2, SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        public Int16 ParantalID
        {
            get
            {
                m_DataStream.Seek(m_Offset + 4, SeekOrigin.Begin);
                return m_DataStream.ReadInt16();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 4, SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        public byte Titleset
        {
            get
            {
                m_DataStream.Seek(m_Offset + 6, SeekOrigin.Begin);
                return (byte)m_DataStream.ReadByte();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 6, SeekOrigin.Begin);
                m_DataStream.WriteByte(value);
            }
        }

        public byte Title
        {
            get
            {
                m_DataStream.Seek(m_Offset + 7, SeekOrigin.Begin);
                return (byte)m_DataStream.ReadByte();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 7, SeekOrigin.Begin);
                m_DataStream.WriteByte(value);
            }
        }

        /// <summary>
        /// The 32 stored bits are read as signed and cast to unsigned. A stored 0xFFFFFFFF reads as
        /// 4294967295, and the setter casts back the same way.
        /// </summary>
        public UInt32 VTSStart
        {
            get
            {
                m_DataStream.Seek(m_Offset + 8, SeekOrigin.Begin);
                return (UInt32)m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 8, SeekOrigin.Begin);
                m_DataStream.WriteInt32((int)value);
            }
        }
    }
}
