/*
 * Holds one stream of a Blu-ray play item. ReadStreamEntry decodes the entry that locates the
 * stream by PID, and for sub-paths also by sub-path and sub-clip id. Read decodes an attribute
 * block and fills the video, audio or subtitle fields according to the coding type. Both readers
 * take a length byte and seek to the end of that block afterwards, so the stream stays aligned
 * whatever they skip. The static helpers turn the enums into display text for ToString, and
 * because this is a struct, the readers change only the instance they are called on.
 */
using System;
using System.IO;

namespace ValleTec.UDF.BluRay
{
	/// <summary>
	/// Stream entry inside a playitem
	/// </summary>
	public struct StreamInfo
	{
		/// <summary>
		/// Indexed by the low three bits of the video attribute byte, where indices 0 and 5 give 0.
		/// </summary>
		public static readonly double[] FrameRate = {0,23.976,24,25,29.97,0,50,59.94};
	    /// <summary>
	    /// id of the play item path
	    /// </summary>
	    public byte subPathId;
	    public byte subClipId;
	    public StreamType streamType;
	    public UInt16 numberStreamPID;
	    public CodingType codingType;
	    public VideoFormat videoFormat;
        public double frameRate;
        public AspectRatio aspectRatio;
        public bool ocFlag;
        public AudioPresentation audioPresentation;
        public SampleRate sampleRate;
        public string language;
        public byte characterСode;

        public bool IsVideo
        {
            get { return codingType == CodingType.H_264 || codingType == CodingType.MPEG_1_VIDEO || codingType == CodingType.MPEG_2_VIDEO || codingType == CodingType.VC_1; }
        }
        /// <summary>
        /// Coding types that are neither video nor audio are read by Read as graphics or subtitle
        /// streams.
        /// </summary>
        public bool IsAudio
        {
            get { return codingType == CodingType.AC3 || codingType == CodingType.AC3_PLUS || codingType == CodingType.DTS || codingType == CodingType.DTS_HD || codingType == CodingType.DTS_HD_MASTER || codingType == CodingType.LPCM || codingType == CodingType.MPEG_1_AUDIO || codingType == CodingType.MPEG_2_AUDIO || codingType == CodingType.DD_AC3_PLUS || codingType == CodingType.DTS_HD_SECONDARY || codingType == CodingType.TRUE_HD; }
        }

        /// <summary>
        /// The first byte is the entry length, counted from after itself, so start marks the end of
        /// the entry. The final seek lands there even for stream types not handled below, and those
        /// types leave the id and PID fields unchanged.
        /// </summary>
        public void ReadStreamEntry(Stream stream)
        {
            byte streamEntryLen = ByteReader.ReadByte(stream);
            long start = stream.Position + streamEntryLen;
            streamType = (StreamType)ByteReader.ReadByte(stream);
            switch (streamType)
            {
                case StreamType.PlayItem:
                    numberStreamPID = ByteReader.ReadUInt16(stream);
                    stream.Position += 6;
                    break;
                case StreamType.Subpath1:
                case StreamType.Subpath3:
                    subPathId = ByteReader.ReadByte(stream);
                    subClipId = ByteReader.ReadByte(stream);
                    numberStreamPID = ByteReader.ReadUInt16(stream);
                    stream.Position += 4;
                    break;
                case StreamType.Subpath2:
                    subPathId = ByteReader.ReadByte(stream);
                    numberStreamPID = ByteReader.ReadUInt16(stream);
                    stream.Position += 5;
                    break;
            }
            stream.Position = start;
        }

        
        /// <summary>
        /// Read stream attributes
        /// </summary>
        /// <param name="stream"></param>
        public void Read(Stream stream)
        {
            // Reads a 16-bit PID in front of the attribute block and then hands over to the other
            // overload.
            numberStreamPID = ByteReader.ReadUInt16(stream);
            Read(stream, this.numberStreamPID);
        }

	    public void Read(Stream stream, UInt16 pid)
        {
            numberStreamPID = pid;
            byte streamAttributeLen = ByteReader.ReadByte(stream);
            // start is the end of the attribute block, and the final seek uses it to skip bytes
            // not decoded below.
            long start = stream.Position + streamAttributeLen;
            codingType = (CodingType)ByteReader.ReadByte(stream);
            byte val;
            if (IsVideo)
            {
                val = ByteReader.ReadByte(stream);
                // For example, val 0x61 gives videoFormat 6 and frame-rate index 1, which is
                // 23.976.
                this.videoFormat = (VideoFormat)(byte)((val & 0xF0) >> 4);
                this.frameRate = FrameRate[val & 7];
                val = ByteReader.ReadByte(stream);
                this.aspectRatio = (AspectRatio)(byte)((val & 0xF0) >> 4);
                // The aspect ratio is in the high nibble of the second byte, and ocFlag is bit 1.
                this.ocFlag = (val & 0x2) != 0 ? true : false;
            }
            else if (IsAudio)
            {
                val = ByteReader.ReadByte(stream);
                this.audioPresentation = (AudioPresentation)(byte)((val & 0xF0) >> 4);
                // The presentation is in the high nibble and the sample rate code in the low
                // nibble, followed by a 3-character ASCII language code.
                this.sampleRate = (SampleRate)(byte)((val & 0x0F));
                this.language = ByteReader.ReadAsciiString(stream, 3);
            }
            else //PG,IG,TEXT
            {
                // Only text subtitles carry a character-code byte before the language, and all
                // other types go straight to the language.
                if (this.codingType == CodingType.TEXT_SUBTITLE)
                {
                    characterСode = ByteReader.ReadByte(stream);
                }
                this.language = ByteReader.ReadAsciiString(stream, 3);
            }
            stream.Position = start;
        }

        /// <summary>
        /// Any coding type not listed returns Unknown, so a new CodingType value needs a case here
        /// to get a name.
        /// </summary>
        public static string StreamTypeAsString(CodingType st)
        {
            switch (st)
            {
                case CodingType.H_264: return "H.264";
                case CodingType.MPEG_1_AUDIO: return "MPEG-1 Audio";
                case CodingType.MPEG_1_VIDEO: return "MPEG-1 Video";
                case CodingType.MPEG_2_AUDIO: return "MPEG-2 Audio";
                case CodingType.MPEG_2_VIDEO: return "MPEG-2 Video";
                case CodingType.AC3: return "AC-3";
                case CodingType.AC3_PLUS: return "AC-3 Plus";
                case CodingType.DD_AC3_PLUS: return "AC-3 Dolby Digital";
                case CodingType.DTS_HD_SECONDARY: return "DTS-HD Secondary";
                case CodingType.DTS: return "DTS";
                case CodingType.DTS_HD: return "DTS-HD";
                case CodingType.DTS_HD_MASTER: return "DTS-HD Master";
                case CodingType.IG: return "Interactive Graphics";
                case CodingType.LPCM: return "LPCM";
                case CodingType.PG: return "Presentation Graphics";
                case CodingType.TEXT_SUBTITLE: return "Text Subtitle";
                case CodingType.TRUE_HD: return "TrueHD";
                case CodingType.VC_1: return "VC-1";
                default: return "Unknown";
            }
        }

        public static string VideoFormatAsString(VideoFormat vf)
        {
            switch (vf)
            {
                case VideoFormat.i1080: return "1080i";
                case VideoFormat.i480: return "480i";
                case VideoFormat.i576: return "576i";
                case VideoFormat.p1080: return "1080p";
                case VideoFormat.p480: return "480p";
                case VideoFormat.p576: return "576p";
                case VideoFormat.p720: return "720p";
                default: return "Unknown";
            }
        }
        public static string AspectRatioAsString(AspectRatio ar)
        {
            switch (ar)
            {
                case AspectRatio.ar16_9: return "16:9";
                case AspectRatio.ar4_3: return "4:3";
                case AspectRatio.ar2_21: return "2:21";
                default: return "Unknown";
            }  
        }
        public static string AudioPresentationAsString(AudioPresentation ap)
        {
            switch (ap)
            {
                case AudioPresentation.Combo: return "Combo";
                case AudioPresentation.DualMono: return "Dual Mono";
                case AudioPresentation.Mono: return "Mono";
                case AudioPresentation.Multi: return "Multi Channel";
                case AudioPresentation.Stereo: return "Stereo";
                default: return "Unknown";
            }
        }
        public static string SampleRateAsString(SampleRate sr)
        {
            switch (sr)
            {
                case SampleRate.ar192: return "192 kHz";
                case SampleRate.ar48: return "48 kHz";
                case SampleRate.ar48_192: return "48/192 kHz";
                case SampleRate.ar48_96: return "48/96 kHz";
                case SampleRate.ar96: return "96 kHz";
                default: return "Unknown";
            }  
        }

        public override string ToString()
        {
            System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
            // A fresh NumberFormatInfo with '.' as the separator keeps the frame rate independent
            // of culture. Format N uses its default of two decimals, so 23.976 prints as 23.98.
            nfi.NumberDecimalSeparator = ".";
            if (IsVideo)
                return string.Format("Pid: 0x{0:X}, Video, {1}, {2}, {3}, {4}", this.numberStreamPID, StreamTypeAsString(this.codingType), VideoFormatAsString(this.videoFormat), AspectRatioAsString(this.aspectRatio), this.frameRate.ToString("N", nfi), SampleRateAsString(this.sampleRate));
            
            if (IsAudio)
                return string.Format("Pid: 0x{0:X}, Audio, {1}, {2}, {3}, {4}", this.numberStreamPID, StreamTypeAsString(this.codingType), AudioPresentationAsString(this.audioPresentation), SampleRateAsString(this.sampleRate), this.language);

            string str = "";
            if (this.codingType == CodingType.TEXT_SUBTITLE)
                str = string.Format(", 0x{0:X}", this.characterСode);

            // Prints the PID, type and language, plus the character code for text subtitles, for
            // example: 0x1200, Presentation Graphics, eng.
            return string.Format("0x{0:X}, {1}, {2}{3}", this.numberStreamPID, StreamTypeAsString(this.codingType), this.language, str);

        }
    }
}
