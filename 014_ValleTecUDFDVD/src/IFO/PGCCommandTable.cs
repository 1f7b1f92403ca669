/*
 * Reads and writes a program chain's command table in place through a shared big-endian stream,
 * starting at a fixed base offset. Each property seeks to its own offset before each read or
 * write, so no stream position is relied on between calls. The insert methods overwrite the first
 * command slot at offset 8, and the second at 16, and then set the pre-command count. They neither
 * shift existing commands nor grow the table. ClearCommandTable zeroes the command bytes and
 * resets all three counts.
 */
using System;
using System.IO;

namespace ValleTec.UDF.DVD.IFO
{
    /// <summary>
    /// Command table of a program chain: three 16-bit counts at offsets 0, 2 and 4, the offset of
    /// the table's last byte (its size less one) at 6, then 8-byte commands from offset 8.
    /// </summary>
    public class PGCCommandTable : IFODataSection 
    {
        public PGCCommandTable(BigEndianStream io, Int32 offset)
            : base(io, offset)
        {
        }

        public Int16 PreCommandCount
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

        public Int16 PostCommandCount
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

        public Int16 CellCommandCount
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

        public Int16 CommandTableSize
        {
            get
            {
                m_DataStream.Seek(m_Offset + 6, SeekOrigin.Begin);
                return m_DataStream.ReadInt16();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 6, SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        public byte[] CommandTableData
        {
            get
            {
                // The size field holds the offset of the last byte, so the whole table is size + 1
                // bytes, and removing the 8-byte header leaves size - 7 bytes of commands. For
                // example, a stored 23 gives 16 bytes, which is two commands.
                int length = (int)CommandTableSize - 7;
                m_DataStream.Seek(m_Offset + 8, SeekOrigin.Begin);
                return m_DataStream.ReadBytes(length);
            }
        }

        public void ClearCommandTable()
        {
            // When the stored last-byte offset is 8 or less, nothing changes, and that includes
            // the three counts.
            if (CommandTableSize > 8)
            {
                byte[] data = new byte[CommandTableSize - 7];
                Array.Clear(data, 0, data.Length);
                // If the command bytes would run past the end of the stream, the whole clear is
                // skipped and the counts are left as they were.
                if (m_DataStream.Length >= m_Offset + 8 + data.Length)
                {
                    m_DataStream.Seek(m_Offset + 8, SeekOrigin.Begin);
                    m_DataStream.Write(data, 0, data.Length);
                    PreCommandCount = 0;
                    PostCommandCount = 0;
                    CellCommandCount = 0;
                }
            }
        }

        public void InsertPGCJump(Int32 pgcIndex)
        {
            byte[] tempBuffer = new byte[] { 0x20, 0x04, 0x00, 0x00, 0x00, 0x00, 0x00, 01 };
            // The zero-based index is stored plus one, so index 0 is written as 1. The byte cast
            // keeps only the low 8 bits.
            tempBuffer[7] = (byte)(pgcIndex + 1);
            // When the stored size is below 8, nothing is written and the count keeps its old
            // value.
            if (CommandTableSize >= 8)
            {
                m_DataStream.Seek(m_Offset + 8, SeekOrigin.Begin);
                m_DataStream.Write(tempBuffer, 0, tempBuffer.Length);
                // The count is assigned 1, not incremented. Any commands already in later slots
                // stay in the buffer but are no longer counted.
                PreCommandCount = 1;
            }
        }

        public void InsertTitleJump(int titleNumber)
        {
            byte[] tempBuffer = new byte[] { 0x30, 0x02, 0x00, 0x00, 0x00, 0x01, 0x00, 00 };
            // The title number goes into byte 5 of the command and is truncated to its low 8 bits.
            tempBuffer[5] = (byte)titleNumber;
            if (CommandTableSize >= 8)
            {
                m_DataStream.Seek(m_Offset + 8, SeekOrigin.Begin);
                m_DataStream.Write(tempBuffer, 0, tempBuffer.Length);
                PreCommandCount = 1;
            }
        }

        public void InsertAudioSubtitleSelect(byte audio, byte subtitle, bool linkFirstCell)
        {
            byte[] videoCommand = new byte[] { 0x51, 0x00, 0x00, 00, 00, 00, 00, 00 };
            videoCommand[3] = audio;
            videoCommand[4] = subtitle;
            byte[] videoBuffer = videoCommand;
            // The command bytes come from the template with audio in byte 3 and subtitle in byte
            // 4.
            if (CommandTableSize >= 8)
            {
                m_DataStream.Seek(m_Offset + 8, SeekOrigin.Begin);
                m_DataStream.Write(videoBuffer, 0, videoBuffer.Length);
                PreCommandCount = 1;
            }

            // The second slot at offset 16 is written only when asked for and when the stored size
            // exceeds 16. Any size that passes this test also passes the first check, so the first
            // command has always been written by this point.
            if (linkFirstCell && CommandTableSize > 16)
            {
                byte[] linkBuffer = new byte[] { 0x20, 0x07, 0x00, 0x00, 0x00, 0x00, 0x00, 01 };
                m_DataStream.Seek(m_Offset + 16, SeekOrigin.Begin);
                m_DataStream.Write(linkBuffer, 0, linkBuffer.Length);
                // Two pre-commands are then counted: the selection at offset 8 and this one at
                // offset 16.
                PreCommandCount = 2;
            }
        }
    }
}
