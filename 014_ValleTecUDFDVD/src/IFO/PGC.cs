/*
 * Gives typed read and write access to one program chain record that sits at m_Offset inside a
 * shared stream. Scalar fields are not cached. Each accessor seeks to its offset relative to
 * m_Offset and then reads or writes the stream, so edits go straight into the underlying bytes,
 * and reads always see the current content. The constructor builds fixed-size audio, subtitle and
 * color tables and a command table. It also builds cell playback and cell position arrays sized
 * from the cell count stored in the record, and all of these share the same stream. Totals such as
 * sector length and cell playback time are summed on demand from the cell playback entries.
 */
namespace ValleTec.UDF.DVD.IFO
{
    using System;
    using System.IO;

    public class PGC : IFODataSection
    {
        /// <summary>
        /// Eight two-byte entries starting 12 bytes into the record, so they fill bytes 12 to 27.
        /// </summary>
        private PGC_AudioStreamStatus[] m_AudioStreamStatus;

        /// <summary>
        /// Thirty-two four-byte entries starting at byte 28, right after the audio table; they end
        /// at byte 155, just before the next-PGC field at 0x9c (156).
        /// </summary>
        private PGC_SubtitleStreamStatus[] m_SubtitleStreamStatus;

        /// <summary>
        /// Sixteen four-byte entries at byte 164 (0xa4), the same 64 bytes that ColorTableData
        /// handles as raw bytes; they end just before the offset fields at 0xe4 (228).
        /// </summary>
        private IFOColor[] m_ColorTable;

        private PGCCommandTable m_CommandTable;

        /// <summary>
        /// One 24-byte entry per cell, located through CellPlaybackStartByte; the length is fixed
        /// when the object is built.
        /// </summary>
        private CellPlaybackData[] m_CellPlayback;

        /// <summary>
        /// One 4-byte entry per cell, located through CellInformationStartByte, with the same
        /// length as the playback array.
        /// </summary>
        private CellPositionData[] m_CellPositions;

        /// <summary>
        /// Flag for callers only; within this class it is set false by the constructor and changed
        /// only through the property.
        /// </summary>
        private bool m_Touched;

        /// <summary>
        /// CellCount and the three start-byte offsets are read from the stream here, so the record
        /// header must already be valid at m_Offset. Changing those fields later does not resize or
        /// move the arrays built here; only a new PGC picks up the new values.
        /// </summary>
        public PGC(BigEndianStream io, int offset)
            : base(io, offset)
        {
            m_AudioStreamStatus = new PGC_AudioStreamStatus[8];
            for (int a = 0; a < m_AudioStreamStatus.Length; ++a)
            {
                // Entry a sits at 12 + 2a, so entry 3 starts at byte 18 of the record.
                m_AudioStreamStatus[a] = new PGC_AudioStreamStatus(m_DataStream, m_Offset + 12 + (a * 2));
            }

            m_SubtitleStreamStatus = new PGC_SubtitleStreamStatus[32];
            for (int a = 0; a < m_SubtitleStreamStatus.Length; ++a)
            {
                m_SubtitleStreamStatus[a] = new PGC_SubtitleStreamStatus(m_DataStream, m_Offset + 28 + (a * 4));
            }

            m_ColorTable = new IFOColor[16];
            for (int a = 0; a < m_ColorTable.Length; ++a)
            {
                m_ColorTable[a] = new IFOColor(m_DataStream, m_Offset + 164 + (a * 4));
            }

            m_CommandTable = new PGCCommandTable(m_DataStream, m_Offset + CommandTableStartByte);

            // CellCount is a byte, so there are at most 255 cells; a count of 0 gives empty
            // arrays, and the totals below are then zero.
            m_CellPlayback = new CellPlaybackData[CellCount];
            for (int a = 0; a < CellCount; ++a)
            {
                // Cell a starts at CellPlaybackStartByte + 24a; with a start of 0x100, cell 2 is
                // at 0x100 + 48 = 0x130.
                m_CellPlayback[a] = new CellPlaybackData(m_DataStream, m_Offset + CellPlaybackStartByte + (a * 24));
            }

            m_CellPositions = new CellPositionData[CellCount];
            for (int a = 0; a < CellCount; ++a)
            {
                m_CellPositions[a] = new CellPositionData(m_DataStream, m_Offset + CellInformationStartByte + (a * 4));
            }

            m_Touched = false;
        }

        public bool Touched
        {
            get
            {
                return m_Touched;
            }

            set
            {
                m_Touched = value;
            }
        }

        public Int64 TotalSectorLength
        {
            get
            {
                // Accumulated as Int64 over every cell entry; with no cells the result is 0.
                Int64 retVal = 0;
                for (int a = 0; a < m_CellPlayback.Length; ++a)
                {
                    retVal += m_CellPlayback[a].SectorLength;
                }

                return retVal;
            }
        }

        public byte ProgramCount
        {
            get
            {
                // Byte 2 of the record; ProgramMap uses it as the number of bytes to read.
                this.m_DataStream.Seek(this.m_Offset + 2, System.IO.SeekOrigin.Begin);
                return (byte)this.m_DataStream.ReadByte();
            }

            set
            {
                this.m_DataStream.Seek(this.m_Offset + 2, System.IO.SeekOrigin.Begin);
                this.m_DataStream.WriteByte(value);
            }
        }

        public byte[] ColorTableData
        {
            get
            {
                // A fresh 64-byte copy on every call; changing the returned array does not write
                // back to the stream.
                byte[] colors = new byte[64];

                m_DataStream.Seek(m_Offset + 164, SeekOrigin.Begin);
                m_DataStream.Read(colors, 0, colors.Length);
                return colors;
            }

            set
            {
                // Writes at most 64 bytes. A longer array is cut at 64, and a shorter one
                // overwrites only its own length, leaving the rest of the table as it was. A null
                // value throws on value.Length.
                int count = 64;
                if (value.Length < count)
                {
                    count = value.Length;
                }

                m_DataStream.Seek(m_Offset + 164, SeekOrigin.Begin);
                m_DataStream.Write(value, 0, count);
            }
        }

        public byte CellCount
        {
            get
            {
                // Byte 3; writing it does not change the cell arrays that the constructor already
                // built.
                this.m_DataStream.Seek(this.m_Offset + 3, System.IO.SeekOrigin.Begin);
                return (byte)this.m_DataStream.ReadByte();
            }

            set
            {
                this.m_DataStream.Seek(this.m_Offset + 3, System.IO.SeekOrigin.Begin);
                this.m_DataStream.WriteByte(value);
            }
        }

        public int UnparsedPlaybackTime
        {
            get
            {
                this.m_DataStream.Seek(this.m_Offset + 4, System.IO.SeekOrigin.Begin);
                return this.m_DataStream.ReadInt32();
            }

            set
            {
                this.m_DataStream.Seek(this.m_Offset + 4, System.IO.SeekOrigin.Begin);
                this.m_DataStream.WriteInt32(value);
            }
        }

        public System.TimeSpan PlaybackTime
        {
            get
            {
                // The top byte is used as the hour count directly, while the minute and second
                // bytes are each split into two decimal digits; the lowest byte is ignored. For
                // 0x01234500: h = 1, m = 2*10 + 3 = 23, s = 4*10 + 5 = 45, which gives 1:23:45.
                uint encodedTime = (uint)this.UnparsedPlaybackTime;

                uint h = (encodedTime >> 24);

                uint m = encodedTime & 0x00F00000;
                m = m >> 20;
                m *= 10;
                m += (encodedTime & 0x000F0000) >> 16;

                uint s = encodedTime & 0x0000F000;
                s = s >> 12;
                s *= 10;
                s += (encodedTime & 0x00000F00) >> 8;

                return new System.TimeSpan((int)h, (int)m, (int)s);
            }
        }

        public System.TimeSpan CellPlaybackTime
        {
            get
            {
                // Sums each cell's own PlaybackTime; with zero cells the result is TimeSpan.Zero.
                System.TimeSpan result = new System.TimeSpan();
                for (int a = 0; a < this.m_CellPlayback.Length; ++a)
                {
                    result += this.m_CellPlayback[a].PlaybackTime;
                }

                return result;
            }
        }

        public int ProhibitedUserOptions
        {
            get
            {
                this.m_DataStream.Seek(this.m_Offset + 8, System.IO.SeekOrigin.Begin);
                return this.m_DataStream.ReadInt32();
            }

            set
            {
                this.m_DataStream.Seek(this.m_Offset + 8, System.IO.SeekOrigin.Begin);
                this.m_DataStream.WriteInt32(value);
            }
        }

        public PGC_AudioStreamStatus[] AudioStatus
        {
            get
            {
                return this.m_AudioStreamStatus;
            }
        }

        public PGC_SubtitleStreamStatus[] SubtitleStreamStatus
        {
            get
            {
                return this.m_SubtitleStreamStatus;
            }
        }

        public short NextPGCNumber
        {
            get
            {
                // 0x9c (156) is the first byte after the subtitle table; the previous, go-up, mode
                // and still-time fields follow it at 0x9e to 0xa3.
                this.m_DataStream.Seek(this.m_Offset + 0x9c, System.IO.SeekOrigin.Begin);
                return this.m_DataStream.ReadInt16();
            }

            set
            {
                this.m_DataStream.Seek(this.m_Offset + 0x9c, System.IO.SeekOrigin.Begin);
                this.m_DataStream.WriteInt16(value);
            }
        }

        public short PreviousPGCNumber
        {
            get
            {
                this.m_DataStream.Seek(this.m_Offset + 0x9e, System.IO.SeekOrigin.Begin);
                return this.m_DataStream.ReadInt16();
            }

            set
            {
                this.m_DataStream.Seek(this.m_Offset + 0x9e, System.IO.SeekOrigin.Begin);
                this.m_DataStream.WriteInt16(value);
            }
        }

        public short GoUpPGCNumber
        {
            get
            {
                this.m_DataStream.Seek(this.m_Offset + 0xa0, System.IO.SeekOrigin.Begin);
                return this.m_DataStream.ReadInt16();
            }

            set
            {
                this.m_DataStream.Seek(this.m_Offset + 0xa0, System.IO.SeekOrigin.Begin);
                this.m_DataStream.WriteInt16(value);
            }
        }

        public byte PGCPlaybackMode
        {
            get 
            {
                this.m_DataStream.Seek(this.m_Offset + 0xa2, System.IO.SeekOrigin.Begin);
                return (byte)this.m_DataStream.ReadByte(); 
            }

            set 
            {
                this.m_DataStream.Seek(this.m_Offset + 0xa2, System.IO.SeekOrigin.Begin);
                this.m_DataStream.WriteByte(value);
            }
        }

        public byte StillTimeSeconds
        {
            get
            {
                this.m_DataStream.Seek(this.m_Offset + 0xa3, System.IO.SeekOrigin.Begin);
                return (byte)this.m_DataStream.ReadByte();
            }

            set
            {
                this.m_DataStream.Seek(this.m_Offset + 0xa3, System.IO.SeekOrigin.Begin);
                this.m_DataStream.WriteByte(value);
            }
        }

        public IFOColor[] ColorTable
        {
            get 
            {
                return this.m_ColorTable;
            }
        }

        /// <summary>
        /// The four 16-bit offsets from 0xe4 on are relative to the start of this record, not to
        /// the stream; the constructor adds m_Offset to them.
        /// </summary>
        public short CommandTableStartByte
        {
            get
            {
                this.m_DataStream.Seek(this.m_Offset + 0xe4, System.IO.SeekOrigin.Begin);
                return this.m_DataStream.ReadInt16();
            }

            set
            {
                this.m_DataStream.Seek(this.m_Offset + 0xe4, System.IO.SeekOrigin.Begin);
                this.m_DataStream.WriteInt16(value);
            }
        }

        public short ProgramMapStartByte
        {
            get
            {
                this.m_DataStream.Seek(this.m_Offset + 0xe6, System.IO.SeekOrigin.Begin);
                return this.m_DataStream.ReadInt16();
            }

            set
            {
                this.m_DataStream.Seek(this.m_Offset + 0xe6, System.IO.SeekOrigin.Begin);
                this.m_DataStream.WriteInt16(value);
            }
        }

        public short CellPlaybackStartByte
        {
            get
            {
                this.m_DataStream.Seek(this.m_Offset + 0xe8, System.IO.SeekOrigin.Begin);
                return this.m_DataStream.ReadInt16();
            }

            set
            {
                this.m_DataStream.Seek(this.m_Offset + 0xe8, System.IO.SeekOrigin.Begin);
                this.m_DataStream.WriteInt16(value);
            }
        }

        public short CellInformationStartByte
        {
            get
            {
                this.m_DataStream.Seek(this.m_Offset + 0xea, System.IO.SeekOrigin.Begin);
                return this.m_DataStream.ReadInt16();
            }

            set
            {
                this.m_DataStream.Seek(this.m_Offset + 0xea, System.IO.SeekOrigin.Begin);
                this.m_DataStream.WriteInt16(value);
            }
        }

        public PGCCommandTable CommandTable
        {
            get
            {
                return this.m_CommandTable;
            }
        }

        public byte[] ProgramMap
        {
            get
            {
                // Reads ProgramCount bytes starting at ProgramMapStartByte, one per program, fresh
                // from the stream on every call.
                int count = this.ProgramCount;
                this.m_DataStream.Seek(this.m_Offset + this.ProgramMapStartByte, System.IO.SeekOrigin.Begin);
                return this.m_DataStream.ReadBytes(count);
            }
        }

        public CellPlaybackData[] CellPlayback
        {
            get
            {
                return this.m_CellPlayback;
            }
        }

        public CellPositionData[] CellPositions
        {
            get
            {
                return this.m_CellPositions;
            }
        }
    }
}
