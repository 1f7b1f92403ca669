/*
 * Maps fixed byte layouts inside DVD IFO tables onto typed properties: color entries, subtitle and
 * video attribute blocks, cell address tables and their entries, cell playback and position
 * records, and menu program chain headers. Each section class derives from IFODataSection and
 * holds a shared BigEndianStream plus a byte offset. Every property that touches the stream first
 * seeks to its own field, because sections on the same stream share one position that the previous
 * access left elsewhere. C_ADT_DataTable is the class here that builds other sections. It reads
 * and checks its length, loads the table bytes, then creates one C_ADT_DataSection per 12-byte
 * entry over its loaded data. Setters write straight into the wrapped stream, so a change is seen
 * by every section over that stream.
 */
using System;
using System.IO;
using ValleTec.Core;

namespace ValleTec.UDF.DVD.IFO
{
    /// <summary>
    /// A color entry whose Y, Cr and Cb components sit at bytes 1, 2 and 3 of the section; byte 0
    /// is neither read nor written here.
    /// </summary>
    public class IFOColor : IFODataSection
    {
        public IFOColor(BigEndianStream io, int offset)
            : base(io, offset)
        {
        }

        public byte Y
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

        public byte Cr
        {
            get
            {
                m_DataStream.Seek(m_Offset + 2, SeekOrigin.Begin);
                return (byte)m_DataStream.ReadByte();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 2, SeekOrigin.Begin);
                m_DataStream.WriteByte(value);
            }
        }

        public byte Cb
        {
            get
            {
                m_DataStream.Seek(m_Offset + 3, SeekOrigin.Begin);
                return (byte)m_DataStream.ReadByte();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 3, SeekOrigin.Begin);
                m_DataStream.WriteByte(value);
            }
        }
    }

    /// <summary>
    /// Six-byte subtitle attribute block. Byte 0 holds the coding mode, language flag and
    /// application mode bit fields, and byte 1 holds the DRC, quantization, sample rate and channel
    /// fields. Bytes 2 and 3 hold the language code and byte 5 the coding extension; byte 4 is only
    /// touched by Clear.
    /// </summary>
    public class SubtitleAttributes : IFODataSection
    {
        private enum SubtitleCoding
        {
            rle2bit = 0,
        }

        private enum SubtitleCodingExtension
        {
            Unspecified        = 0,
            Normal             = 1,
            Large              = 2,
            Children           = 3,
            NormalCaption      = 5,
            LargeCaption       = 6,
            ChildrensCaption   = 7,
            Forced             = 9,
            DirectorComments   = 13,
            LargeDirectorComments = 14,
            DirectorCommentsForChildren = 15,
        }

        /// <summary>
        /// Position of this stream among the subtitle streams, used only to derive
        /// SubtitleStreamID.
        /// </summary>
        int m_SubtitleIndex;

        public SubtitleAttributes(BigEndianStream io, int offset, int index)
            : base(io, offset)
        {
            m_SubtitleIndex = index;
        }

        /// <summary>
        /// One seek is followed by six WriteByte calls, which rely on each write advancing the
        /// position, so bytes 0 through 5 all become zero.
        /// </summary>
        public void Clear()
        {
            m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
            for (int i = 0; i < 6; i++)
            {
                m_DataStream.WriteByte((byte)0);
            }
        }

        /// <summary>
        /// Three-bit field in byte 0, cast to the AudioCoding enum as it is stored.
        /// </summary>
        public AudioCoding CodingMode
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return (AudioCoding)(m_DataStream.ReadBits(5, 3));
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                m_DataStream.WriteBits(5, 3, (byte)value);
            }
        }

        public bool LanguageSpecified
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                // Only a field value of exactly 1 reads as true; stored values 2 and 3 read as
                // false.
                return (m_DataStream.ReadBits(2, 2) == 1);
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                if (value == true)
                {
                    m_DataStream.WriteBits(2, 2, 1);
                }
                else
                {
                    m_DataStream.WriteBits(2, 2, 0);
                }
            }
        }

        public AudioApplicationMode ApplicationMode
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                // Two-bit field in byte 0, sharing that byte with CodingMode and
                // LanguageSpecified.
                return (AudioApplicationMode)(m_DataStream.ReadBits(0, 2));
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                m_DataStream.WriteBits(0, 2, (byte)value);
            }
        }

        public bool IsDRC
        {
            get
            {
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                // IsDRC reads the same two bits as Quantization, so setting either one changes the
                // other; IsDRC is true only when the field equals 1.
                return (m_DataStream.ReadBits(6, 2) == 1);
            }
            set
            {
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                if(value == true)
                {
                    m_DataStream.WriteBits(6, 2, 1);
                }
                else
                {
                    m_DataStream.WriteBits(6, 2, 0);
                }
            }
        }

        public AudioQuantization Quantization
        {
            get
            {
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                return (AudioQuantization)(m_DataStream.ReadBits(6, 2));
            }
            set
            {
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                m_DataStream.WriteBits(6, 2, (byte)value);
            }
        }

        public int SampleRate
        {
            get
            {
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                // Returned as the raw field value, not converted to a frequency.
                return m_DataStream.ReadBits(4, 2);
            }
            set
            {
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                m_DataStream.WriteBits(4, 2, (byte)value);
            }
        }

        public int Channels
        {
            get
            {
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                // The field stores the channel count minus one: a stored 5 reads as 6 channels,
                // and the setter writes 6 as 5.
                return m_DataStream.ReadBits(0, 3) + 1;
            }
            set
            {
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                m_DataStream.WriteBits(0, 3, (byte)(value - 1));
            }
        }

        public byte[] LanguageCode
        {
            get
            {
                m_DataStream.Seek(m_Offset + 2, SeekOrigin.Begin);
                // Returns the two raw bytes at offsets 2 and 3; the property has no setter, and
                // GetSubtitleDescription expects this two-byte form.
                return m_DataStream.ReadBytes(2);
            }
        }

        public AudioCodeingExtension CodingModeExtension
        {
            get
            {
                // The whole byte at offset 5 is the extension, with no bit masking.
                m_DataStream.Seek(m_Offset + 5, SeekOrigin.Begin);
                return (AudioCodeingExtension)m_DataStream.ReadByte();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 5, SeekOrigin.Begin);
                m_DataStream.WriteByte((byte)value);
            }
        }

        public int SubtitleStreamID
        {
            get 
            {
                // Subtitle streams are numbered from 32, so index 0 gives 32 and index 3 gives 35;
                // nothing is read from the stream.
                return 32 + m_SubtitleIndex; 
            }
        }
        
        public string SubtitleDescription
        {
            get
            {
                return GetSubtitleDescription(LanguageCode);
            }
        }

        /// <summary>
        /// Scans AudioAttributes.lang_tbl in order and takes the Description of the first entry
        /// whose two code bytes equal code[0] and code[1]. When nothing matches, the localized
        /// unspecified-language text is kept. Either way the localized subtitles text is appended
        /// after a space. The code array needs at least two elements, otherwise indexing it throws.
        /// </summary>
        public static string GetSubtitleDescription(byte[] code)
        {
            string language = ValleTec.Core.Lang.GetText("TEXT_MISC_UNSPECIFIEDLANGUAGE");
            for (int i = 0; i < AudioAttributes.lang_tbl.Length; i++)
            {
                if (code[0] == AudioAttributes.lang_tbl[i].Code[0] &&
                    code[1] == AudioAttributes.lang_tbl[i].Code[1])
                {
                    language = AudioAttributes.lang_tbl[i].Description;
                    break;
                }
            }

            return language + " " + ValleTec.Core.Lang.GetText("TEXT_MISC_SUBTITLES");
        }
    }

    /// <summary>
    /// Two-byte video attribute block. Byte 0 holds the coding mode, standard, aspect ratio and the
    /// two auto-display bits. Byte 1 holds the resolution, letterbox and film bits.
    /// </summary>
    public class VideoAttributes : IFODataSection
    {
        public VideoAttributes(BigEndianStream io, int offset)
            : base(io, offset)
        {
        }

        /// <summary>
        /// Zeroes both bytes. Because AutoPanScan and AutoLetterbox treat a 0 bit as true, a
        /// cleared block reads as having both enabled.
        /// </summary>
        public void Clear()
        {
            m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
            m_DataStream.WriteByte((byte)0);
            m_DataStream.WriteByte((byte)0);
        }

        public VideoCoding CodingMode
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return (VideoCoding)m_DataStream.ReadBits(6, 2);
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                m_DataStream.WriteBits(6, 2, (byte)value);
            }
        }

        public VideoStandard Standard
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                // Resolution depends on this field, so it must be correct before Resolution is
                // read or written.
                return (VideoStandard)m_DataStream.ReadBits(4, 2);
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                m_DataStream.WriteBits(4, 2, (byte)value);
            }
        }

        public VideoAspectRatio Aspect
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return (VideoAspectRatio)m_DataStream.ReadBits(2, 2);
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                m_DataStream.WriteBits(2, 2, (byte)value);
            }
        }

        public bool AutoPanScan
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                // The bit is inverted: 0 means enabled, so the setter writes 0 for true and 1 for
                // false.
                return (m_DataStream.ReadBits(1, 1) == 0);
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                if (value == true)
                {
                    m_DataStream.WriteBits(1, 1, 0);
                }
                else
                {
                    m_DataStream.WriteBits(1, 1, 1);
                }
            }
        }

        public bool AutoLetterbox
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                // Same inversion as AutoPanScan: a 0 bit reads as true.
                return (m_DataStream.ReadBits(0, 1) == 0);
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                if (value == true)
                {
                    m_DataStream.WriteBits(0, 1, 0);
                }
                else
                {
                    m_DataStream.WriteBits(0, 1, 1);
                }
            }
        }

        public VideoResolutions Resolution
        {
            get
            {
                // Standard seeks to the first byte, so it is read before the seek to the
                // resolution byte.
                VideoStandard standard = Standard;
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                // NTSC resolutions use the enum values as stored. For any other standard, the
                // three-bit field is offset by 4, so a stored 2 reads as enum value 6.
                if (standard == VideoStandard.NTSC)
                {
                    return (VideoResolutions)(m_DataStream.ReadBits(3, 3));
                }
                else
                {
                    return (VideoResolutions)(m_DataStream.ReadBits(3, 3) + 4);
                }
            }
            set
            {
                // The standard is read first, as in the getter, since Standard leaves the position
                // at byte 0.
                VideoStandard standard = Standard;
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                if (standard == VideoStandard.NTSC)
                {
                    m_DataStream.WriteBits(3, 3, (byte)value);
                }
                else
                {
                    // This is the inverse of the getter: under a non-NTSC standard, enum value 6
                    // is written as 2. Set Standard before Resolution, since the branch is chosen
                    // from the standard already in the stream.
                    m_DataStream.WriteBits(3, 3, (byte)((byte)value - 4));
                }
            }
        }

        public bool Letterboxed
        {
            get
            {
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                // Plain bit: 1 means letterboxed, unlike the inverted auto-display bits in byte 0.
                return (m_DataStream.ReadBits(2, 1) == 1);
            }
            set
            {
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                if (value == true)
                {
                    m_DataStream.WriteBits(2, 1, 1);
                }
                else
                {
                    m_DataStream.WriteBits(2, 1, 0);
                }
            }
        }

        public bool IsFilm
        {
            get
            {
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                return (m_DataStream.ReadBits(0, 1) == 1);
            }
            set
            {
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                if (value == true)
                {
                    m_DataStream.WriteBits(0, 1, 1);
                }
                else
                {
                    m_DataStream.WriteBits(0, 1, 0);
                }
            }
        }
    }

    /// <summary>
    /// Cell address table: an 8-byte header with a 16-bit count at offset 0 and a 32-bit last-byte
    /// address at offset 4, followed by 12-byte cell entries.
    /// </summary>
    public class C_ADT_DataTable : IFODataTable
    {
        protected C_ADT_DataSection[] m_CellInfos;
    
        public C_ADT_DataTable(Stream input, int start)
            : base(input, start)
        {
            // A separate big-endian reader over the raw input is used only to read the header
            // before the table data is loaded.
            BigEndianStream io = new BigEndianStream(input);

            io.Seek(start + 4, SeekOrigin.Begin);
            // The stored value is the offset of the table's last byte from start, so adding 1
            // gives the length in bytes; a stored 47 gives 48.
            int end = io.ReadInt32() + 1;

            // Rejects negative lengths, including a stored int.MaxValue that wraps negative when 1
            // is added in an unchecked context, and lengths that would run past the end of the
            // input.
            if (end < 0 || end > input.Length - start)
            {
                throw new InvalidDataException("Cell address table length is out of range.");
            }

            // The offsets used afterwards treat m_DataStream as beginning at the table's first
            // byte, so VobCount seeks to 0 and entries begin at 8.
            LoadData(input, start, end);

            // Counts whole 12-byte entries after the 8-byte header: a length of 48 gives (48 - 8)
            // / 12 = 3 cells at offsets 8, 20 and 32. A trailing partial entry is dropped. Lengths
            // 0 to 7 give no cells, because integer division truncates toward zero.
            int numCells = (end - 8) / 12;

            m_CellInfos = new C_ADT_DataSection[numCells];
            for (int i = 0; i < numCells; i++)
            {
                // Every entry shares m_DataStream, so edits made through CellInfo change the
                // loaded table bytes.
                m_CellInfos[i] = new C_ADT_DataSection(m_DataStream, 8 + (i * 12));
            }
        }

        /// <summary>
        /// Signed 16-bit value at table offset 0; it is stored separately from the number of
        /// entries derived from the length.
        /// </summary>
        public short VobCount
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

        public C_ADT_DataSection[] CellInfo
        {
            get { return m_CellInfos; }
        }
    }

    /// <summary>
    /// One 12-byte cell address entry: VobID at 0, CellID at 2, start sector at 4 and end sector at
    /// 8; byte 3 is not accessed.
    /// </summary>
    public class C_ADT_DataSection : IFODataSection 
    {
        public C_ADT_DataSection(BigEndianStream io, int offset)
            : base(io, offset)
        {
        }

        public short VobID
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

        public byte CellID 
        {
            get
            {
                m_DataStream.Seek(m_Offset + 2, SeekOrigin.Begin);
                return (byte)m_DataStream.ReadByte();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 2, SeekOrigin.Begin);
                m_DataStream.WriteByte(value);
            }
        }

        public int StartSector 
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

        public int EndSector 
        {
            get
            {
                m_DataStream.Seek(m_Offset + 8, SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 8, SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }
    }

    /// <summary>
    /// Cell playback record whose fields used here span 24 bytes: flag bits in bytes 0 and 1, still
    /// time, command index, a packed playback time and four sector addresses.
    /// </summary>
    public class CellPlaybackData : IFODataSection
    {
        /// <summary>
        /// In-memory marker only; it is never written to the stream and starts false for each new
        /// instance.
        /// </summary>
        private bool m_Touched;

        public CellPlaybackData(BigEndianStream io, int offset)
            : base(io, offset)
        {
            m_Touched = false;
        }

        public bool Touched
        {
            get { return m_Touched; }
            set {
                m_Touched = value;
            }
        }


        public CellType Type
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                // Two-bit field at the top of byte 0; BlockType and the four single-bit flags
                // below share the same byte.
                return (CellType)m_DataStream.ReadBits(6, 2);
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                m_DataStream.WriteBits(6, 2, (byte)value);
            }
        }

        public CellBlockType BlockType
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return (CellBlockType)m_DataStream.ReadBits(4, 2);
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                m_DataStream.WriteBits(4, 2, (byte)value);
            }
        }

        public bool SeamlessPlayback
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return (m_DataStream.ReadBits(3, 1) == 1);
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                if (value == true)
                {
                    m_DataStream.WriteBits(3, 1, 1);
                }
                else
                {
                    m_DataStream.WriteBits(3, 1, 0);
                }
            }
        }

        public bool Interleaved
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return (m_DataStream.ReadBits(2, 1) == 1);
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                if (value == true)
                {
                    m_DataStream.WriteBits(2, 1, 1);
                }
                else
                {
                    m_DataStream.WriteBits(2, 1, 0);
                }
            }
        }

        public bool STCDiscontinuity
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return (m_DataStream.ReadBits(1, 1) == 1);
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                if (value == true)
                {
                    m_DataStream.WriteBits(1, 1, 1);
                }
                else
                {
                    m_DataStream.WriteBits(1, 1, 0);
                }
            }
        }

        public bool SeamlessAngle
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return (m_DataStream.ReadBits(0, 1) == 1);
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                if (value == true)
                {
                    m_DataStream.WriteBits(0, 1, 1);
                }
                else
                {
                    m_DataStream.WriteBits(0, 1, 0);
                }
            }
        }

        public bool Restricted
        {
            get
            {
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                // The only flag read from byte 1.
                return (m_DataStream.ReadBits(6, 1) == 1);
            }
            set
            {
                m_DataStream.Seek(m_Offset + 1, SeekOrigin.Begin);
                if (value == true)
                {
                    m_DataStream.WriteBits(6, 1, 1);
                }
                else
                {
                    m_DataStream.WriteBits(6, 1, 0);
                }
            }
        }

        public byte StillTime
        {
            get
            {
                m_DataStream.Seek(m_Offset + 2, SeekOrigin.Begin);
                return (byte)m_DataStream.ReadByte();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 2, SeekOrigin.Begin);
                m_DataStream.WriteByte(value);
            }
        }

        public byte CommandIndex
        {
            get
            {
                m_DataStream.Seek(m_Offset + 3, SeekOrigin.Begin);
                return (byte)m_DataStream.ReadByte();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 3, SeekOrigin.Begin);
                m_DataStream.WriteByte(value);
            }
        }

        /// <summary>
        /// Raw 32-bit form of the same four bytes that PlaybackTime decodes. It is also the only
        /// way to write the playback time here, since PlaybackTime has no setter.
        /// </summary>
        public int UnparsedPlaybackTime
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

        public TimeSpan PlaybackTime 
        {
            get 
            {
                m_DataStream.Seek(m_Offset + 4, SeekOrigin.Begin);

                uint val32 = (uint)m_DataStream.ReadInt32();

                // The top byte is used as the hour count without conversion. Minutes and seconds
                // below are each two 4-bit decimal digits, tens then units.
                uint hours = val32 >> 24;
                uint min = val32 & 0x00F00000;
                min >>= 20;
                min *= 10;
                min += (val32 & 0x000F0000) >> 16;
                uint sec = (val32 & 0x0000F000);
                sec >>= 12;
                sec *= 10;
                sec += (val32 & 0x00000F00) >> 8;
                byte frames = (byte)(val32 & 0x000000FF);
                // The top two bits of the frame byte select the rate: 1 gives 25, and every other
                // value, including 3, leaves the 29.97 default.
                byte framerate = (byte)((frames & 0xC0) >> 6);
                double frame = 29.97;
                if (framerate == 3) frame = 29.97;
                else if (framerate == 1) frame = 25;
                // The low six bits are the frame count as two decimal digits, with the tens digit
                // limited to 0 through 3 by the mask.
                byte ms = (byte)(frames & 0x3F);
                byte min2 = (byte)(ms & 0xF0);
                min2 >>= 4;
                byte sec2 = (byte)(ms & 0x0F);
                int ms2 = min2 * 10 + sec2;
                // Frames become milliseconds by dividing by the rate and scaling by 1000; the
                // fraction is truncated when passed to TimeSpan.
                double ms3 = ms2 / frame;
                ms3 *= 1000;

                // For example, 0x012345D2 gives hour 1, minutes 2*10+3 = 23 and seconds 4*10+5 =
                // 45. The rate bits are 3, so the rate is 29.97. Frames are 1*10+2 = 12, and 12 /
                // 29.97 * 1000 = 400.4, which truncates to 400 ms, giving 1:23:45.400.
                return new TimeSpan(0, (int)hours, (int)min, (int)sec, (int)ms3);
            }
        }

        public int EntryPointSector
        {
            get
            {
                // This sector is the start point that SectorLength counts from.
                m_DataStream.Seek(m_Offset + 8, SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 8, SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        public int FirstILVUEndSector
        {
            get
            {
                m_DataStream.Seek(m_Offset + 12, SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 12, SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        public int StartSectorOfLastVOBU
        {
            get
            {
                m_DataStream.Seek(m_Offset + 16, SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 16, SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        public int LastSectorOfCell
        {
            get
            {
                m_DataStream.Seek(m_Offset + 20, SeekOrigin.Begin);
                return m_DataStream.ReadInt32();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 20, SeekOrigin.Begin);
                m_DataStream.WriteInt32(value);
            }
        }

        public long SectorLength
        {
            get
            {
                // An inclusive count from the entry point to the last sector: entry 100 and last
                // 199 give 100 sectors. Each operand is read through its own property, so each
                // does its own seek.
                return LastSectorOfCell - EntryPointSector + 1;
            }
        }
    }

    /// <summary>
    /// Position entry with a 16-bit VobID at offset 0 and a CellID at offset 3; byte 2 is not
    /// accessed.
    /// </summary>
    public class CellPositionData : IFODataSection
    {
        public CellPositionData(BigEndianStream io, int offset)
            : base(io, offset)
        {
        }


		public short VobID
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

		public byte CellID
		{
			get
			{
                m_DataStream.Seek(m_Offset + 3, SeekOrigin.Begin);
                return (byte)m_DataStream.ReadByte();
			}
            set
            {
                m_DataStream.Seek(m_Offset + 3, SeekOrigin.Begin);
				m_DataStream.WriteByte(value);
            }
		}
    }

    /// <summary>
    /// Menu program chain header whose fields span 8 bytes: a flag and type byte, a category byte,
    /// a 16-bit parental mask and a 32-bit start offset.
    /// </summary>
    public class MenuPGCHeader : IFODataSection
    {
        public MenuPGCHeader(BigEndianStream io, int offset)
            : base(io, offset)
        {
        }

        public bool EntryPGC
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                // Single flag bit in the same first byte that Type and MenuTypeMask use.
                return (m_DataStream.ReadBits(7, 1) == 1);
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                if (value == true)
                {
                    m_DataStream.WriteBits(7, 1, 1);
                }
                else
                {
                    m_DataStream.WriteBits(7, 1, 0);
                }
            }
        }

        public MenuType Type
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                // Low four bits of the first byte, cast to MenuType as stored.
                return (MenuType)m_DataStream.ReadBits(0,4);
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                m_DataStream.WriteBits(0, 4, (byte)value);
            }
        }

        /// <summary>
        /// Reads and writes the whole first byte, so it overlaps EntryPGC and Type; writing it
        /// replaces both at once.
        /// </summary>
        public byte MenuTypeMask
        {
            get
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                return (byte)m_DataStream.ReadByte();
            }
            set
            {
                m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
                m_DataStream.WriteByte(value);
            }
        }
        public byte Category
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

        public short ParentalMask
        {
            get
            {
                m_DataStream.Seek(m_Offset + 2, SeekOrigin.Begin);
                return (short)m_DataStream.ReadInt16();
            }
            set
            {
                m_DataStream.Seek(m_Offset + 2, SeekOrigin.Begin);
                m_DataStream.WriteInt16(value);
            }
        }

        /// <summary>
        /// Signed 32-bit value at offset 4, read and written unchanged with no range check.
        /// </summary>
        public int PGCStartByte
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
    }
}
