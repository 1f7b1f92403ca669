/*
 * Byte-backed enums for the parsers: frame rate, video format and stream coding type codes as read
 * from Blu-ray structures, plus a byte-order choice. Each member's value is the raw code, so a
 * read byte can be cast straight to the enum.
 */
namespace ValleTec.UDF.BluRay.Parsers
{
    public enum FrameRate : byte
    {
        Reserved = 0x00,
        FPS_23_976 = 0x01,
        FPS_24 = 0x02,
        FPS_25 = 0x03,
        FPS_29_97 = 0x04,
        FPS_50 = 0x06,
        FPS_59_94 = 0x07
    }

    public enum VideoFormat : byte
    {
        Reserved = 0x00,
        i480 = 0x01,
        i576 = 0x02,
        p480 = 0x03,
        i1080 = 0x04,
        p720 = 0x05,
        p1080 = 0x06,
        p576 = 0x07
    }

    public enum CodingType : byte
    {
        MPEG_1_VIDEO = 0x01,
        MPEG_2_VIDEO = 0x02,
        MPEG_1_AUDIO = 0x03,
        MPEG_2_AUDIO = 0x04,
        LPCM = 0x80,
        AC3 = 0x81,
        DTS = 0x82,
        TRUE_HD = 0x83,
        AC3_PLUS = 0x84,
        DTS_HD = 0x85,
        DTS_HD_MASTER = 0x86,
        VC_1 = 0xea,
        H_264 = 0x1b,
        PG = 0x90,
        IG = 0x91,
        TEXT_SUBTITLE = 0x92
    }

    /// <summary>
    /// Picks whether multi-byte fields are read most-significant byte first or last.
    /// </summary>
    public enum EndianType
    {
        Big,
        Little
    }
}
