/*
 * Reads and writes the attribute block of one audio stream inside an IFO data section, addressing
 * each field as a byte at a fixed distance from m_Offset plus a bit field in that byte, through
 * the BigEndianStream held by the base class. Every property accessor seeks before it touches the
 * stream, so properties can be read or written in any order and none depends on where the previous
 * one left the position. Clear zeroes the eight-byte block that these fields occupy. AudioStreamID
 * combines the decoded coding mode with the stream index given to the constructor.
 * AudioDescription builds a display string from the language code, coding mode, channel count and
 * coding extension, looking the language up in the static lang_tbl.
 */
using System;
using System.IO;
using System.Windows;
using ValleTec.Core;

namespace ValleTec.UDF.DVD.IFO
{
    /// <summary>
    /// Holds no copies of field values, so every property read reflects the current bytes in the
    /// stream and every write changes them immediately.
    /// </summary>
    public class AudioAttributes : IFODataSection
    {
        /// <summary>
        /// Position of this stream among its siblings, supplied by the caller; it is only used to
        /// offset the codec base in AudioStreamID, and the class never checks its range.
        /// </summary>
        private int m_AudioIndex;

        /// <summary>
        /// No bytes are read or validated here; offset goes to the base class as m_Offset and all
        /// stream access happens later, inside the properties.
        /// </summary>
        public AudioAttributes(BigEndianStream io, int offset, int index)
            : base(io, offset)
        {
            m_AudioIndex = index;
        }

        // Reset all attributes for this audio stream
        public void Clear()
        {
            // Writes eight zero bytes starting at m_Offset, covering every byte the properties
            // below touch (offsets 0 to 7). Afterwards Channels reads back as 1 because it adds
            // one to the stored zero, and LanguageCode becomes {0, 0}, which matches the first
            // lang_tbl entry.
            m_DataStream.Seek(m_Offset, SeekOrigin.Begin);
            for (int i = 0; i < 8; i++)
            {
                m_DataStream.WriteByte(0);
            }
        }

        /// <summary>
        /// Lives in byte 0 of the block, in the bit field addressed by (5, 3); the setter casts the
        /// enum to byte and writes only that field through WriteBits.
        /// </summary>
        public AudioCoding CodingMode
        {
            set
            {
                // Seeking first is required because all accessors share one stream position;
                // without it the write would land wherever the last read or write stopped.
                this.m_DataStream.Seek((long)this.m_Offset, SeekOrigin.Begin);
                this.m_DataStream.WriteBits(5, 3, (byte)value);
            }
            get
            {
                this.m_DataStream.Seek((long)this.m_Offset, SeekOrigin.Begin);
                return (AudioCoding)this.m_DataStream.ReadBits(5, 3);
            }
        }

        /// <summary>
        /// Shares byte 0 with CodingMode and ApplicationMode, using field (2, 2). The setter stores
        /// 1 or 0, while the getter returns true only for exactly 1, so a stored 2 or 3 reads as
        /// false.
        /// </summary>
        public bool LanguageSpecified
        {
            set
            {
                this.m_DataStream.Seek((long)this.m_Offset, SeekOrigin.Begin);
                if (value == true)
                {
                    this.m_DataStream.WriteBits(2, 2, 1);
                }
                else
                {
                    this.m_DataStream.WriteBits(2, 2, 0);
                }
            }
            get
            {
                this.m_DataStream.Seek((long)this.m_Offset, SeekOrigin.Begin);
                if (this.m_DataStream.ReadBits(2, 2) == 1)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Field (0, 2) of byte 0, passed through as the AudioApplicationMode enum with no range
        /// check in either direction.
        /// </summary>
        public AudioApplicationMode ApplicationMode
        {
            set
            {
                this.m_DataStream.Seek((long)this.m_Offset, SeekOrigin.Begin);
                this.m_DataStream.WriteBits(0, 2, (byte)value);
            }
            get
            {
                this.m_DataStream.Seek((long)this.m_Offset, SeekOrigin.Begin);
                return (AudioApplicationMode)this.m_DataStream.ReadBits(0, 2);
            }
        }

        /// <summary>
        /// Byte 1, field (6, 2); same pattern as LanguageSpecified, where the setter writes 1 or 0
        /// and the getter is true only when the field reads exactly 1.
        /// </summary>
        public bool IsDRC
        {
            set
            {
                this.m_DataStream.Seek((long)(this.m_Offset + 1), SeekOrigin.Begin);
                if (value == true)
                {
                    this.m_DataStream.WriteBits(6, 2, 1 );
                }
                else
                {
                    this.m_DataStream.WriteBits(6, 2, 0 );
                }
            }
            get
            {
                this.m_DataStream.Seek((long)(this.m_Offset + 1), SeekOrigin.Begin);
                if (this.m_DataStream.ReadBits(6,2) == 1)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reads and writes field (6, 2) of byte 1, converting between the enum and its raw byte
        /// value without validation.
        /// </summary>
        public AudioQuantization Quantization
        {
            set
            {
                this.m_DataStream.Seek((long)(this.m_Offset + 1), SeekOrigin.Begin);
                this.m_DataStream.WriteBits(6, 2, (byte)value);
            }
            get
            {
                this.m_DataStream.Seek((long)(this.m_Offset + 1), SeekOrigin.Begin);
                return (AudioQuantization)this.m_DataStream.ReadBits(6, 2);
            }
        }

        /// <summary>
        /// Returns the raw value of field (4, 2) in byte 1, with no conversion to a frequency, and
        /// the setter stores the int truncated to a byte.
        /// </summary>
        public int SampleRate
        {
            set
            {
                this.m_DataStream.Seek((long)(this.m_Offset + 1), SeekOrigin.Begin);
                this.m_DataStream.WriteBits(4, 2, (byte)value);
            }
            get
            {
                this.m_DataStream.Seek((long)(this.m_Offset + 1), SeekOrigin.Begin);
                return this.m_DataStream.ReadBits(4, 2);
            }
        }

        /// <summary>
        /// Stored as count minus one in field (0, 3) of byte 1 and read back plus one. For example,
        /// a 6-channel stream is written as 5, and a stored 0 reads as 1 channel.
        /// </summary>
        public int Channels
        {
            set
            {
                this.m_DataStream.Seek((long)(this.m_Offset + 1), SeekOrigin.Begin);
                this.m_DataStream.WriteBits(0, 3, (byte)(value - 1));
            }
            get
            {
                this.m_DataStream.Seek((long)(this.m_Offset + 1), SeekOrigin.Begin);
                return this.m_DataStream.ReadBits(0, 3) + 1;
            }
        }

        /// <summary>
        /// Returns the two bytes at offsets 2 and 3; there is no setter, so within this class only
        /// Clear changes them (to zero).
        /// </summary>
        public byte[] LanguageCode
        {
            get
            {
                this.m_DataStream.Seek((long)(this.m_Offset + 2), SeekOrigin.Begin);
                return this.m_DataStream.ReadBytes(2);
            }
        }

        /// <summary>
        /// Uses the whole byte at offset 5 rather than a bit field, so any byte converts to the
        /// enum even without a named member; AudioDescription then leaves the extension text empty
        /// for such values.
        /// </summary>
        public AudioCodeingExtension CodingModeExtension
        {
            set
            {
                this.m_DataStream.Seek((long)(this.m_Offset + 5), SeekOrigin.Begin);
                this.m_DataStream.WriteByte((byte)value);
            }
            get
            {
                this.m_DataStream.Seek((long)(this.m_Offset + 5), SeekOrigin.Begin);
                return (AudioCodeingExtension)this.m_DataStream.ReadByte();
            }
        }

        /// <summary>
        /// Byte 7, field (3, 1); written as 1 or 0 and reported true only when the field reads 1.
        /// </summary>
        public bool IsDolbySurround
        {
            set
            {
                this.m_DataStream.Seek((long)(this.m_Offset + 7), SeekOrigin.Begin);

                if (value == true)
                {
                    this.m_DataStream.WriteBits(3, 1, 1);
                }
                else
                {
                    this.m_DataStream.WriteBits(3, 1, 0);
                }
            }
            get
            {
                this.m_DataStream.Seek((long)(this.m_Offset + 7), SeekOrigin.Begin);
                if (this.m_DataStream.ReadBits(3,1) == 1)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Starts from a per-codec base and adds m_AudioIndex. For example, AC3 with index 2 gives
        /// 0x80 + 2 = 0x82, and DTS with index 0 gives 0x88. Any other coding mode gives base 0, so
        /// the result is just the index.
        /// </summary>
        public int AudioStreamID
        {
            get
            {
                AudioCoding codec = this.CodingMode;
                // Starts at zero, so each OR below amounts to assigning that codec's base value.
                int	nStreamId = 0;
                switch (codec)
                {
			      case AudioCoding.AC3:		nStreamId |= 0x80; break;
			      case AudioCoding.MPEG1:	        nStreamId |= 0xC0; break;
			      // MPEG2 shares the 0xC0 base with MPEG1; the stream index keeps the IDs apart.
			      case AudioCoding.MPEG2:		nStreamId |= 0xC0; break;
			      case AudioCoding.LPCM:		nStreamId |= 0xA0; break;
			      case AudioCoding.DTS:		nStreamId |= 0x88; break;
			      default:		nStreamId = 0;	break;
                }
                return nStreamId + m_AudioIndex;
            }
        }

        /// <summary>
        /// Reads LanguageCode, CodingMode, Channels and CodingModeExtension from the stream on each
        /// call, so the text always matches the current bytes; unmatched values fall back to
        /// defaults instead of throwing.
        /// </summary>
        public string AudioDescription
        {
            get
            {
                // Default when no table entry matches; a matching code, including the zeroed one,
                // replaces it with the table's own Description text, which is not localized.
                string strLanguage = Lang.GetText("TEXT_MISC_UNSPECIFIEDLANGUAGE");
                string strCodec = "";
                string strNumChannels;
                string strExtension = "";
                byte[] LangCode = this.LanguageCode;

                // Linear scan comparing both bytes; the first matching row wins and the loop
                // stops. Indexing [0] and [1] requires LanguageCode to have returned at least two
                // bytes.
                for (int x = 0; x < AudioAttributes.lang_tbl.Length; x++)
                {
                    if ((LangCode[0] == AudioAttributes.lang_tbl[x].Code[0]) && (LangCode[1] == AudioAttributes.lang_tbl[x].Code[1]))
                    {
                        strLanguage = AudioAttributes.lang_tbl[x].Description;
                        break;
                    }
                }

                // Unknown coding modes leave strCodec empty instead of failing.
                switch (this.CodingMode)

                {
                    case AudioCoding.AC3:
                        strCodec = "AC3";
                        break;

                    case AudioCoding.DTS:
                        strCodec = "DTS";
                        break;

                    case AudioCoding.LPCM:
                        strCodec = "LPCM";
                        break;

                    case AudioCoding.MPEG1:
                        strCodec = "MPEG1";
                        break;

                    case AudioCoding.MPEG2:
                        strCodec = "MPEG2";
                        break;

                    default:
                        break;
                }

                // For example, a stored channel field of 5 gives "6 " followed by the localized
                // channels text.
                strNumChannels = this.Channels + " " + Lang.GetText("TEXT_MISC_CHANNELS");
                // Both director's-comment variants map to one localized text; Normal and any
                // unnamed value leave the extension empty.
                switch ( CodingModeExtension )
                {
                    case AudioCodeingExtension.Normal:
                        strExtension = "";
                        break;

                    case AudioCodeingExtension.DirectorsComments:
                    case AudioCodeingExtension.AltDirectorsComments:
                        strExtension = Lang.GetText("TEXT_MISC_DIRECTORSCOMMENTS");
                        break;

                    case AudioCodeingExtension.VisualyImpaired:
                        strExtension = Lang.GetText("TEXT_MISC_VISUALIMPAIRED");
                        break;

                    default:
                        break;                    
                }

                // The localized format string receives four arguments in this order: language,
                // codec, channel text and extension.
                return String.Format(Lang.GetText("TEXT_BLURAY_AUDIONAMEINFO"), strLanguage, strCodec, strNumChannels, strExtension);
            }
        }

        /// <summary>
        /// One lookup row: Code is the two-byte language code compared in AudioDescription,
        /// Description is the text returned on a match, and iNr is a number kept with each row,
        /// zero for most of them.
        /// </summary>
        internal class LANGENTRY
        {
            public byte[] Code;
            public int iNr;
            public string Description;

            public LANGENTRY(byte[] code, int inr, string desc)
            {
                this.Code = code;
                this.iNr = inr;
                this.Description = desc;
            }
        }

        /// <summary>
        /// Searched front to back, so if two rows shared a Code only the earlier would ever be
        /// used; several distinct codes map to the same Description. The first two rows both give
        /// "Not Specified", one of them for the zeroed code that Clear leaves behind.
        /// </summary>
        internal static AudioAttributes.LANGENTRY[] lang_tbl = new AudioAttributes.LANGENTRY[] { new AudioAttributes.LANGENTRY(new byte[] { 0, 0 }, 0, "Not Specified"), new AudioAttributes.LANGENTRY(new byte[] { 0x20, 0x20 }, 0, "Not Specified"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x61, 0x61 }, 0, "Afar"), new AudioAttributes.LANGENTRY(new byte[] { 0x61, 0x62 }, 0, "Abkhazian"), new AudioAttributes.LANGENTRY(new byte[] { 0x61, 0x66 }, 0, "Afrikaans"), new AudioAttributes.LANGENTRY(new byte[] { 0x61, 0x6d }, 0, "Amharic (Ameharic)"), new AudioAttributes.LANGENTRY(new byte[] { 0x61, 0x72 }, 0x11, "Arabic"), new AudioAttributes.LANGENTRY(new byte[] { 0x61, 0x73 }, 0, "Assamese"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x61, 0x79 }, 0, "Aymara"), new AudioAttributes.LANGENTRY(new byte[] { 0x61, 0x7a }, 0, "Azerbaijani"), new AudioAttributes.LANGENTRY(new byte[] { 0x62, 0x61 }, 0, "Bashkir"), new AudioAttributes.LANGENTRY(new byte[] { 0x62, 0x65 }, 0, "Byelorussian"), new AudioAttributes.LANGENTRY(new byte[] { 0x62, 0x67 }, 0x13, "Bulgarian"), new AudioAttributes.LANGENTRY(new byte[] { 0x62, 0x68 }, 0, "Bihari"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x62, 0x69 }, 0, "Bislama"), new AudioAttributes.LANGENTRY(new byte[] { 0x62, 110 }, 0, "Bengali; Bangla"), new AudioAttributes.LANGENTRY(new byte[] { 0x62, 0x6f }, 0, "Tibetan"), new AudioAttributes.LANGENTRY(new byte[] { 0x62, 0x72 }, 0, "Breton"), new AudioAttributes.LANGENTRY(new byte[] { 0x63, 0x61 }, 0x16, "Català (Catalan)"), new AudioAttributes.LANGENTRY(new byte[] { 0x63, 0x6f }, 0, "Corsican"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x63, 0x73 }, 0x12, "Czech(Ceske)"), new AudioAttributes.LANGENTRY(new byte[] { 0x63, 0x79 }, 0, "Welsh"), new AudioAttributes.LANGENTRY(new byte[] { 100, 0x61 }, 0x10, "Dansk (Danish)"), new AudioAttributes.LANGENTRY(new byte[] { 100, 0x65 }, 7, "Deutsch"), new AudioAttributes.LANGENTRY(new byte[] { 100, 0x7a }, 0, "Bhutani"), new AudioAttributes.LANGENTRY(new byte[] { 0x65, 0x6c }, 15, "Greek"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x65, 110 }, 6, "English"), new AudioAttributes.LANGENTRY(new byte[] { 0x65, 0x6f }, 0, "Esperanto"), new AudioAttributes.LANGENTRY(new byte[] { 0x65, 0x73 }, 9, "Español"), new AudioAttributes.LANGENTRY(new byte[] { 0x65, 0x74 }, 0, "Estonian"), new AudioAttributes.LANGENTRY(new byte[] { 0x65, 0x75 }, 0, "Basque"), new AudioAttributes.LANGENTRY(new byte[] { 0x66, 0x61 }, 0, "Persian"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x66, 0x69 }, 0, "Suomi"), new AudioAttributes.LANGENTRY(new byte[] { 0x66, 0x6a }, 0, "Fiji"), new AudioAttributes.LANGENTRY(new byte[] { 0x66, 0x6f }, 0, "Faroese"), new AudioAttributes.LANGENTRY(new byte[] { 0x66, 0x72 }, 8, "Français"), new AudioAttributes.LANGENTRY(new byte[] { 0x66, 0x79 }, 0, "Frisian"), new AudioAttributes.LANGENTRY(new byte[] { 0x67, 0x61 }, 0, "Irish"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x67, 100 }, 0, "Scots Gaelic"), new AudioAttributes.LANGENTRY(new byte[] { 0x67, 0x6c }, 0, "Galician"), new AudioAttributes.LANGENTRY(new byte[] { 0x67, 110 }, 0, "Guarani"), new AudioAttributes.LANGENTRY(new byte[] { 0x67, 0x75 }, 0, "Gujarati"), new AudioAttributes.LANGENTRY(new byte[] { 0x68, 0x61 }, 0, "Hausa"), new AudioAttributes.LANGENTRY(new byte[] { 0x68, 0x65 }, 0, "Hebrew"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x68, 0x69 }, 0, "Hindi"), new AudioAttributes.LANGENTRY(new byte[] { 0x68, 0x72 }, 20, "Hrvatski (Croatian)"), new AudioAttributes.LANGENTRY(new byte[] { 0x68, 0x75 }, 0x18, "Magyar"), new AudioAttributes.LANGENTRY(new byte[] { 0x68, 0x79 }, 0, "Armenian"), new AudioAttributes.LANGENTRY(new byte[] { 0x69, 0x61 }, 0, "Interlingua"), new AudioAttributes.LANGENTRY(new byte[] { 0x69, 100 }, 0x24, "Indonesian"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x69, 0x65 }, 0, "Interlingue"), new AudioAttributes.LANGENTRY(new byte[] { 0x69, 0x6b }, 0, "Inupiak"), new AudioAttributes.LANGENTRY(new byte[] { 0x69, 110 }, 0, "Indonesian"), new AudioAttributes.LANGENTRY(new byte[] { 0x69, 0x73 }, 0x23, "Islenska(Icelandic)"), new AudioAttributes.LANGENTRY(new byte[] { 0x69, 0x74 }, 10, "Italiano (Italian)"), new AudioAttributes.LANGENTRY(new byte[] { 0x69, 0x75 }, 0, "Inuktitut"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x69, 0x77 }, 0, "Hebrew"), new AudioAttributes.LANGENTRY(new byte[] { 0x6a, 0x61 }, 0x19, "Japanese"), new AudioAttributes.LANGENTRY(new byte[] { 0x6a, 0x69 }, 0, "Yiddish"), new AudioAttributes.LANGENTRY(new byte[] { 0x6a, 0x77 }, 0, "Javanese"), new AudioAttributes.LANGENTRY(new byte[] { 0x6b, 0x61 }, 0, "Georgian"), new AudioAttributes.LANGENTRY(new byte[] { 0x6b, 0x6b }, 0, "Kazakh"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x6b, 0x6c }, 0, "Greenlandic"), new AudioAttributes.LANGENTRY(new byte[] { 0x6b, 0x6d }, 0, "Cambodian"), new AudioAttributes.LANGENTRY(new byte[] { 0x6b, 110 }, 0, "Kannada"), new AudioAttributes.LANGENTRY(new byte[] { 0x6b, 0x6f }, 0x1a, "Korean"), new AudioAttributes.LANGENTRY(new byte[] { 0x6b, 0x73 }, 0, "Kashmiri"), new AudioAttributes.LANGENTRY(new byte[] { 0x6b, 0x75 }, 0, "Kurdish"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x6b, 0x79 }, 0, "Kirghiz"), new AudioAttributes.LANGENTRY(new byte[] { 0x6c, 0x61 }, 0, "Latin"), new AudioAttributes.LANGENTRY(new byte[] { 0x6c, 110 }, 0, "Lingala"), new AudioAttributes.LANGENTRY(new byte[] { 0x6c, 0x6f }, 0, "Laothian"), new AudioAttributes.LANGENTRY(new byte[] { 0x6c, 0x74 }, 0x22, "Lithuanian"), new AudioAttributes.LANGENTRY(new byte[] { 0x6c, 0x76 }, 0x21, "Latvian, Lettish"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x6d, 0x67 }, 0, "Malagasy"), new AudioAttributes.LANGENTRY(new byte[] { 0x6d, 0x69 }, 0, "Maori"), new AudioAttributes.LANGENTRY(new byte[] { 0x6d, 0x6b }, 0, "Macedonian"), new AudioAttributes.LANGENTRY(new byte[] { 0x6d, 0x6c }, 0, "Malayalam"), new AudioAttributes.LANGENTRY(new byte[] { 0x6d, 110 }, 0, "Mongolian"), new AudioAttributes.LANGENTRY(new byte[] { 0x6d, 0x6f }, 0, "Moldavian"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x6d, 0x72 }, 0, "Marathi"), new AudioAttributes.LANGENTRY(new byte[] { 0x6d, 0x73 }, 0, "Malay"), new AudioAttributes.LANGENTRY(new byte[] { 0x6d, 0x74 }, 0, "Maltese"), new AudioAttributes.LANGENTRY(new byte[] { 0x6d, 0x79 }, 0, "Burmese"), new AudioAttributes.LANGENTRY(new byte[] { 110, 0x61 }, 0, "Nauru"), new AudioAttributes.LANGENTRY(new byte[] { 110, 0x65 }, 0, "Nepali"), 
            new AudioAttributes.LANGENTRY(new byte[] { 110, 0x6c }, 0, "Nederlands"), new AudioAttributes.LANGENTRY(new byte[] { 110, 0x6f }, 13, "Norsk"), new AudioAttributes.LANGENTRY(new byte[] { 0x6f, 0x63 }, 0, "Occitan"), new AudioAttributes.LANGENTRY(new byte[] { 0x6f, 0x6d }, 0, "(Afan) Oromo"), new AudioAttributes.LANGENTRY(new byte[] { 0x6f, 0x72 }, 0, "Oriya"), new AudioAttributes.LANGENTRY(new byte[] { 0x70, 0x61 }, 0, "Punjabi"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x70, 0x6c }, 0x1b, "Polish"), new AudioAttributes.LANGENTRY(new byte[] { 0x70, 0x73 }, 0, "Pashto, Pushto"), new AudioAttributes.LANGENTRY(new byte[] { 0x70, 0x74 }, 12, "Portugues"), new AudioAttributes.LANGENTRY(new byte[] { 0x71, 0x75 }, 0, "Quechua"), new AudioAttributes.LANGENTRY(new byte[] { 0x72, 0x6d }, 0, "Rhaeto-Romance"), new AudioAttributes.LANGENTRY(new byte[] { 0x72, 110 }, 0, "Kirundi"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x72, 0x6f }, 0x1f, "Romanian"), new AudioAttributes.LANGENTRY(new byte[] { 0x72, 0x75 }, 0x1c, "Russian"), new AudioAttributes.LANGENTRY(new byte[] { 0x72, 0x77 }, 0, "Kinyarwanda"), new AudioAttributes.LANGENTRY(new byte[] { 0x73, 0x61 }, 0, "Sanskrit"), new AudioAttributes.LANGENTRY(new byte[] { 0x73, 100 }, 0, "Sindhi"), new AudioAttributes.LANGENTRY(new byte[] { 0x73, 0x67 }, 0, "Sangho"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x73, 0x68 }, 0, "Serbo-Croatian"), new AudioAttributes.LANGENTRY(new byte[] { 0x73, 0x69 }, 0, "Sinhalese"), new AudioAttributes.LANGENTRY(new byte[] { 0x73, 0x6b }, 0, "Slovak"), new AudioAttributes.LANGENTRY(new byte[] { 0x73, 0x6c }, 0, "Slovenian"), new AudioAttributes.LANGENTRY(new byte[] { 0x73, 0x6d }, 0, "Samoan"), new AudioAttributes.LANGENTRY(new byte[] { 0x73, 110 }, 0, "Shona"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x73, 0x6f }, 0, "Somali"), new AudioAttributes.LANGENTRY(new byte[] { 0x73, 0x71 }, 0, "Albanian"), new AudioAttributes.LANGENTRY(new byte[] { 0x73, 0x72 }, 0, "Serbian"), new AudioAttributes.LANGENTRY(new byte[] { 0x73, 0x73 }, 0, "Siswati"), new AudioAttributes.LANGENTRY(new byte[] { 0x73, 0x74 }, 0, "Sesotho"), new AudioAttributes.LANGENTRY(new byte[] { 0x73, 0x75 }, 0, "Sundanese"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x73, 0x76 }, 0, "Svenska"), new AudioAttributes.LANGENTRY(new byte[] { 0x73, 0x77 }, 14, "Swahili"), new AudioAttributes.LANGENTRY(new byte[] { 0x74, 0x61 }, 0, "Tamil"), new AudioAttributes.LANGENTRY(new byte[] { 0x74, 0x65 }, 0, "Telugu"), new AudioAttributes.LANGENTRY(new byte[] { 0x74, 0x67 }, 0, "Tajik"), new AudioAttributes.LANGENTRY(new byte[] { 0x74, 0x68 }, 0x20, "Thai"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x74, 0x69 }, 0, "Tigrinya"), new AudioAttributes.LANGENTRY(new byte[] { 0x74, 0x6b }, 0, "Turkmen"), new AudioAttributes.LANGENTRY(new byte[] { 0x74, 0x6c }, 0, "Tagalog"), new AudioAttributes.LANGENTRY(new byte[] { 0x74, 110 }, 0, "Setswana"), new AudioAttributes.LANGENTRY(new byte[] { 0x74, 0x6f }, 0, "Tonga"), new AudioAttributes.LANGENTRY(new byte[] { 0x74, 0x72 }, 0x1d, "Turkish"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x74, 0x73 }, 0, "Tsonga"), new AudioAttributes.LANGENTRY(new byte[] { 0x74, 0x74 }, 0, "Tatar"), new AudioAttributes.LANGENTRY(new byte[] { 0x74, 0x77 }, 0, "Twi"), new AudioAttributes.LANGENTRY(new byte[] { 0x75, 0x67 }, 0, "Uighur"), new AudioAttributes.LANGENTRY(new byte[] { 0x75, 0x6b }, 30, "Ukrainian"), new AudioAttributes.LANGENTRY(new byte[] { 0x75, 0x72 }, 0, "Urdu"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x75, 0x7a }, 0, "Uzbek"), new AudioAttributes.LANGENTRY(new byte[] { 0x76, 0x69 }, 0, "Vietnamese"), new AudioAttributes.LANGENTRY(new byte[] { 0x76, 0x6f }, 0, "Volapuk"), new AudioAttributes.LANGENTRY(new byte[] { 0x77, 0x6f }, 0, "Wolof"), new AudioAttributes.LANGENTRY(new byte[] { 120, 0x68 }, 0, "Xhosa"), new AudioAttributes.LANGENTRY(new byte[] { 0x79, 0x69 }, 0, "Yiddish"), 
            new AudioAttributes.LANGENTRY(new byte[] { 0x79, 0x6f }, 0, "Yoruba"), new AudioAttributes.LANGENTRY(new byte[] { 0x7a, 0x61 }, 0, "Zhuang"), new AudioAttributes.LANGENTRY(new byte[] { 0x7a, 0x68 }, 0x17, "Chinese"), new AudioAttributes.LANGENTRY(new byte[] { 0x7a, 0x75 }, 0, "Zulu") };
    }
}
