/*
 * Wraps one title-set attribute record inside a shared big-endian stream, addressing every field
 * relative to the record's start offset. The constructor builds the video, audio and subtitle
 * attribute objects once, at fixed offsets for the menu block and the title block. Those objects
 * are returned as the same instances on every access. The count bytes and the two leading 32-bit
 * fields are not cached: each access seeks the stream and reads or writes the value directly, so
 * any change is seen at once by everything that shares the stream.
 */
namespace ValleTec.UDF.DVD.IFO
{
    public class VTS_ATRT_DataSection : IFODataSection
    {
        /// <summary>
        /// The attribute objects are created once in the constructor and then handed out by
        /// reference, so callers change the stream through these shared instances.
        /// </summary>
        protected VideoAttributes m_MenuVideoAttributes;
        protected AudioAttributes[] m_MenuAudioAttributes;
        protected SubtitleAttributes m_MenuSubtitleAttributes;
        protected VideoAttributes m_TitleVideoAttributes;
        protected AudioAttributes[] m_TitleAudioAttributes;
        protected SubtitleAttributes[] m_TitleSubtitleAttributes;

        /// <summary>
        /// The offset is absolute within the stream, so a record whose pointer was read as 0x20 has
        /// its menu video attributes at 0x28.
        /// </summary>
        public VTS_ATRT_DataSection(BigEndianStream io, int offset)
            : base(io, offset)
        {
            m_MenuVideoAttributes = new VideoAttributes(io, offset + 0x08);

            m_MenuAudioAttributes = new AudioAttributes[8];
            // Eight menu audio records sit back to back at 8-byte steps, from offset+0x0C up to
            // offset+0x44 for i = 7.
            for (int i = 0; i < 8; i++)
                m_MenuAudioAttributes[i] = new AudioAttributes(m_DataStream, offset + 0x0C + i * 8, (byte)i);

            // Menu subtitle attributes start at 0x5E, one byte after their count at 0x5D, and are
            // read as a single record with index 0.
            m_MenuSubtitleAttributes = new SubtitleAttributes(io, offset + 0x5E, 0);

            m_TitleVideoAttributes = new VideoAttributes(io, offset + 0x108);

            // The title audio array always holds eight records; the subtitle array has room for 8
            // * 3 = 24 slots.
            int maxAudio = 8;
            int maxSubtitle = 8 * 3;

            m_TitleAudioAttributes = new AudioAttributes[maxAudio];
            // Title audio records follow the same 8-byte stride as the menu ones, offset by 0x100;
            // record i = 3 is at offset+0x124.
            for (int i = 0; i < maxAudio; i++)
                m_TitleAudioAttributes[i] = new AudioAttributes(io, offset + 0x10C + i * 8, i);

            m_TitleSubtitleAttributes = new SubtitleAttributes[maxSubtitle];
            // Title subtitle records are 6 bytes apart; the loop builds slots 0 to 5, the last at
            // offset+0x15E+30 = offset+0x17C.
            for (int i = 0; i < 6; i++)
                m_TitleSubtitleAttributes[i] = new SubtitleAttributes(io, offset + 0x15E + i * 6, i);
        }

        /// <summary>
        /// (0x00)
        /// </summary>
        public int EndByte
        {
            get
            {
                // Every access seeks first, so the stream position afterwards is just past this
                // field, and no caller can rely on where it was before.
                m_DataStream.Seek(m_Offset + 0x00, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 0x00, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        /// <summary>
        /// (0x04)
        /// </summary>
        public int Category
        {
            get
            {
                m_DataStream.Seek(m_Offset + 0x04, System.IO.SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 0x04, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        /// <summary>
        /// (0x0B)
        /// </summary>
        public byte MenuAudioAttributeCount
        {
            get
            {
                m_DataStream.Seek(m_Offset + 0x0B, System.IO.SeekOrigin.Begin);
                // ReadByte returns an int, and the cast keeps its low eight bits.
                return (byte)m_DataStream.ReadByte();
            }
            set
            {

                // Writing a count changes only this byte; the attribute records themselves and
                // their number in the arrays stay as they are.
                m_DataStream.Seek(m_Offset + 0x0B, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteByte(value);
            }
        }

        /// <summary>
        /// (0x5D)
        /// </summary>
        public byte MenuSubtitleAttributeCount
        {
            get
            {
                m_DataStream.Seek(m_Offset + 0x5D, System.IO.SeekOrigin.Begin);
                return (byte)m_DataStream.ReadByte();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 0x5D, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteByte(value);
            }
        }

        /// <summary>
        /// (0x08)
        /// </summary>
        public VideoAttributes MenuVideoAttributes
        {
            get
            {
                // Returns the instance built in the constructor, not a fresh read, so it always
                // points at offset+0x08.
                return m_MenuVideoAttributes;
            }
        }

        /// <summary>
        /// (0x0C) -> (0x4C)
        /// </summary>
        public AudioAttributes[] MenuAudioAttributes
        {
            get
            {
                return m_MenuAudioAttributes;
            }
        }

        /// <summary>
        /// (0x5E)
        /// </summary>
        public SubtitleAttributes MenuSubtitleAttribues
        {
            get
            {
                return m_MenuSubtitleAttributes;
            }
        }

        /// <summary>
        /// (0x10B)
        /// </summary>
        public byte TitleAudioAttributeCount
        {
            get
            {
                // The title counts sit directly before their attribute lists, mirroring the menu
                // layout at 0x0B and 0x5D shifted by 0x100.
                m_DataStream.Seek(m_Offset + 0x10B, System.IO.SeekOrigin.Begin);
                return (byte)m_DataStream.ReadByte();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 0x10B, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteByte(value);
            }
        }

        /// <summary>
        /// (0x15D)
        /// </summary>
        public byte TitleSubtitleAttributeCount
        {
            get
            {
                m_DataStream.Seek(m_Offset + 0x15D, System.IO.SeekOrigin.Begin);
                return (byte)m_DataStream.ReadByte();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 0x15D, System.IO.SeekOrigin.Begin);
                m_DataStream.WriteByte(value);
            }
        }

        /// <summary>
        /// (0x108)
        /// </summary>
        public VideoAttributes TitleVideoAttributes
        {
            get
            {
                return m_TitleVideoAttributes;
            }
        }

        /// <summary>
        /// (0x10C) -> (0x14C)
        /// </summary>
        public AudioAttributes[] TitleAudioAttributes
        {
            get
            {
                return m_TitleAudioAttributes;
            }
        }

        /// <summary>
        /// (0x15E)
        /// </summary>
        public SubtitleAttributes[] TitleSubtitleAttribues
        {
            get
            {
                return m_TitleSubtitleAttributes;
            }
        }
    }
}
