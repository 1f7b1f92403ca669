/*
 * Internal enums for the remux code: elementary stream coding types, input container kinds, and
 * the video, audio, copy-control and lacing codes found in stream attributes. Most members carry
 * the raw field code as their value, so a parsed number can be cast to the enum without a lookup
 * table. TsFileType is the exception, being a plain ordinal list.
 */
namespace ValleTec.UDF.BluRay.Remux
{
    /// <summary>
    /// The coding type values of elementary streams.
    /// </summary>
    internal enum ElementaryStreamTypes
    {
        /// <summary>
        /// Zero marks a stream whose type was not recognised; the other values follow the same
        /// codes as the coding-type enums, with the secondary audio codes 0xA1 and 0xA2 added.
        /// </summary>
        INVALID = 0x00,
        VIDEO_STREAM_MPEG1 = 0x01,
        VIDEO_STREAM_MPEG2 = 0x02,
        AUDIO_STREAM_MPEG1 = 0x03,
        AUDIO_STREAM_MPEG2 = 0x04,
        VIDEO_STREAM_H264 = 0x1B,
        AUDIO_STREAM_LPCM = 0x80,
        AUDIO_STREAM_AC3 = 0x81,
        AUDIO_STREAM_DTS = 0x82,
        AUDIO_STREAM_AC3_TRUE_HD = 0x83,
        AUDIO_STREAM_AC3_PLUS = 0x84,
        AUDIO_STREAM_DTS_HD = 0x85,
        AUDIO_STREAM_DTS_HD_MASTER_AUDIO = 0x86,
        PRESENTATION_GRAPHICS_STREAM = 0x90,
        INTERACTIVE_GRAPHICS_STREAM = 0x91,
        SUBTITLE_STREAM = 0x92,
        SECONDARY_AUDIO_AC3_PLUS = 0xA1,
        SECONDARY_AUDIO_DTS_HD = 0xA2,
        VIDEO_STREAM_VC1 = 0XEA,
    }

    /// <summary>
    /// Only UNKNOWN is pinned to 0; the rest count up by one from it, so TS is 1, M2TS is 2 and MKV
    /// is 8.
    /// </summary>
    internal enum TsFileType
    {
        UNKNOWN = 0,
        TS,
        M2TS,
        EVOB,
        ELEMENTARY,
        PES_ELEMENTARY,
        SUP_ELEMENTARY,
        BLU_RAY,
        MKV
    }

    internal enum AspectRatio
    {
        Reserved = 0x00,
        a4_3 = 0x02,
        a16_9 = 0x03
    }

    internal enum AudioPresentationType
    {
        Reserved = 0x00,
        mono = 0x01,
        stereo = 0x03,
        multi = 0x06,
        combo = 0x0C
    }

    internal enum SamplingFrequency //Sample Rate
    {
        Reserved = 0x00,
        kHz48 = 0x01,
        kHz96 = 0x04,
        kHz192 = 0x05,
        /// <summary>
        /// The combined rates are codes of their own, not ORs of the single rates: 0x01 | 0x05
        /// gives 0x05, not 0x0C.
        /// </summary>
        kHz48_192 = 0x0C,
        kHz48_96 = 0x0E
    }

    /// <summary>
    /// Invalid at zero lets a default-initialised value read as "not detected".
    /// </summary>
    internal enum Ac3SyntaxType
    {
        Invalid = 0,
        Standard = 0x08,
        Alternative = 0x06,
        Enhanced = 0x10
    }

    internal enum VideoFormat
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

    internal enum FrameRate
    {
        Reserved = 0x00,
        f23_976 = 0x01,
        f24 = 0x02,
        f25 = 0x03,
        f29_97 = 0x04,
        f50 = 0x06,
        f59_94 = 0x07
    }

    /// <summary>
    /// The four copy-control states take the values 0 to 3, so the field fits in two bits.
    /// </summary>
    internal enum DtcpCci
    {
        CopyFree = 0x00,
        NoMoreCopies = 0x01,
        CopyOnce = 0x02,
        CopyNever = 0x03
    }

    internal enum LacingType
    {
        NoLacing = 0x00, //No lacing
        XiphLacing = 0x01, //Xiph lacing
        FixedSizeLacing = 0x02, //Fixed-size lacing
        EbmlLacing = 0x03 //EBML lacing
    }
}
