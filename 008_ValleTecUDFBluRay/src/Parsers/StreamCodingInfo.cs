using System;

namespace ValleTec.UDF.BluRay.Parsers
{
    /// <summary>
    /// STREAM CODING INFO
    /// The class serves as a parser for the STREAM CODING INFO part of the static header
    /// Contains: 
    /// - <see cref="Length"/> length of the remainder of the stream coding info (8 bits)
    /// - <see cref="StreamCodingType"/> codec type (8 bits)
    /// - <see cref="VideoFormat"/> video format (4 bits)
    /// - <see cref="FrameRate"/> frame rate (4 bits)
    /// - <see cref="AudioFormat"/> audio format (4 bits)
    /// - <see cref="SampleRate"/> sample rate (4 bits)
    /// - <see cref="CharacterCode"/> character code for text captioning streams (8 bits)
    /// - <see cref="LanguageCode"/> stream language code as ISO639-2 (3 chars)
    /// Based on BluRay specifications
    /// </summary>
    internal class StreamCodingInfo
    {
        public byte Length { get; set; }
        public byte StreamCodingType { get; set; }

        #region VIDEO FORMAT
        //VideoFormat-FrameRate.One byte
        public byte VideoFormat { get; set; }
        public byte FrameRate { get; set; }
        #endregion

        #region VIDEO
        //used when codingtype 02, 1B, EA
        //VideoAspect-OCFlag:.5 byte
        //a1a2a3a4 = video aspect ratio
        //o1 = Original/Cleared flag
        public byte VideoAspect { get; set; }
        public byte OCFlag { get; set; }

        #endregion
        
        #region AUDIO
        //used when codingtype 80-86, A1, A2
        public byte AudioFormat { get; set; }
        public byte SampleRate { get; set; }
        #endregion

        #region TEXT CAPTIONING
        //used when codingtype 92
        public byte CharacterCode { get; set; }
        #endregion

        #region SUBTITLES
        //used when codingtype 80-86, A1, A2, 90-92
        public string LanguageCode { get; set; }
        #endregion

        public StreamCodingInfo(BitInputStream input_stream)
        {
            try
            {
                byte lb_length = input_stream.read_bits_as_byte(8);

                // The remainder is measured from just after the length byte, so the final seek
                // lands on the next entry even when a codec branch reads fewer bytes than Length
                // or none at all.
                long l_end_position = input_stream.tell();

                this.StreamCodingType = input_stream.read_bits_as_byte(8);

                // Coding types not listed here read nothing further; the seek below still skips
                // their bytes.
                switch (StreamCodingType)
                {
                    case 0x02: //MPEG-2 VIDEO
                    case 0x1B: //h.264 VIDEO
                    case 0xEA: //VC-1 VIDEO

                        this.VideoFormat = input_stream.read_bits_as_byte(4);
                        this.FrameRate = input_stream.read_bits_as_byte(4);
                        this.VideoAspect = input_stream.read_bits_as_byte(4);

                        // The 2 bits skipped here and the 1 bit below complete the byte that
                        // VideoAspect and OCFlag share.
                        input_stream.skip_bits(2);

                        this.OCFlag = input_stream.read_bits_as_byte(1);

                        input_stream.skip_bits(1);

                        break;

                    case 0x80: //LPCM Audio
                    case 0x81: //AC3/DS Audio (Primary)
                    case 0x82: //DTS Audio (Primary)
                    case 0x83: //TrueHD
                    case 0x84: //AC3+
                    case 0x85: //DTSHD
                    case 0x86: //DTSHD-MA
                    case 0xA1: //AC3+ Audio (Secondary)
                    case 0xA2: //DTSHD Audio (Secondary)


                        this.AudioFormat = input_stream.read_bits_as_byte(4);
                        this.SampleRate = input_stream.read_bits_as_byte(4);
                        this.LanguageCode = input_stream.read_string(3);

                        break;

                    case 0x90: //PGS
                    case 0x91: //IG

                        this.LanguageCode = input_stream.read_string(3);

                        break;

                    case 0x92: //Text Captioning

                        this.CharacterCode = input_stream.read_bits_as_byte(8);
                        this.LanguageCode = input_stream.read_string(3);

                        break;
                }

                // The seek always runs after the switch, so a codec branch that reads too few or
                // too many bytes cannot shift the entries that follow.
                input_stream.seek(l_end_position + lb_length);
            }
            catch (Exception e)
            {
                throw new Exception("Couldn't parse StreamCodingInfo. " + e.Message);
            }
        }

    }
}
