namespace ValleTec.UDF.DVD.IFO
{
    /// <summary>
    /// Audio coding, bits 5 to 7 of an audio attribute record.
    /// </summary>
    public enum AudioCoding
    {
        AC3 = 0,
        MPEG1 = 2,
        MPEG2 = 3,
        LPCM = 4,
        DTS = 6,
    }

    /// <summary>
    /// Audio application mode, bits 0 to 1 of an audio attribute record.
    /// </summary>
    public enum AudioApplicationMode
    {
        Unspecified = 0,
        Karaoke = 1,
        Surround = 2,
    }

    /// <summary>
    /// Audio quantization, bits 6 to 7 of the second byte of an audio attribute record.
    /// </summary>
    public enum AudioQuantization
    {
        Bits16 = 0,
        Bits20 = 1,
        Bits24 = 2,
        DRC = 3,
    }

    /// <summary>
    /// Audio code extension, byte 5 of an audio attribute record.
    /// </summary>
    public enum AudioCodeingExtension
    {
        Unspecified = 0,
        Normal = 1,
        VisualyImpaired = 2,
        DirectorsComments = 3,
        AltDirectorsComments = 4,
    }

    public enum VideoCoding
    {
        MPEG1 = 0,
        MPEG2 = 1,
    }

    public enum VideoStandard
    {
        NTSC = 0,
        PAL = 1,
    }

    public enum VideoAspectRatio
    {
        Standard_4x3 = 0,
        Widescreen_16x9 = 3,
    }

    /// <summary>
    /// Picture sizes: the NTSC sizes as stored, the PAL sizes shifted up by 4.
    /// </summary>
    public enum VideoResolutions
    {
        NTSC_720x480 = 0,
        NTSC_704x480 = 1,
        NTSC_352x480 = 2,
        NTSC_352x240 = 3,
        PAL_720x576 = 4,
        PAL_704x576 = 5,
        PAL_352x576 = 6,
        PAL_352x288 = 7,
    }

    /// <summary>
    /// Cell block mode, bits 6 to 7 of a cell playback record.
    /// </summary>
    public enum CellType
    {
        Normal = 0,
        FirstOfAngleBlock = 1,
        MiddleOfAngleBlock = 2,
        LastOfAngleBlock = 3,
    }

    /// <summary>
    /// Cell block type, bits 4 to 5 of a cell playback record.
    /// </summary>
    public enum CellBlockType
    {
        Normal = 0,
        AngleBlock = 1,
    }

    /// <summary>
    /// Menu ids of menu PGC headers and of the JumpSS/CallSS menu field.
    /// </summary>
    public enum MenuType
    {
        None = 0,
        TopLevel = 2,
        Root = 3,
        SubPicture = 4,
        Audio = 5,
        Angle = 6,
        Chapter = 7,
    }

    /// <summary>
    /// Set operation, the low four bits of the first command byte.
    /// </summary>
    public enum CommandSetOperand
    {
        None = 0,
        Mov = 1,
        Swap = 2,
        Add = 3,
        Subtract = 4,
        Multiply = 5,
        Divide = 6,
        Mod = 7,
        Random = 8,
        And = 9,
        Or = 10,
        Xor = 11,
    }

    /// <summary>
    /// Compare operation, bits 4 to 6 of the second command byte.
    /// </summary>
    public enum CommandCompareOperand
    {
        None = 0,
        BitCompare = 1,
        Equals = 2,
        NotEquals = 3,
        GreaterThanEquals = 4,
        GreatherThan = 5,
        LessThanEquals = 6,
        LessThan = 7,
    }

    /// <summary>
    /// What a jump, link or call command does. The values up to 16 are the link sub-instruction
    /// codes as stored in the command; the rest name the other command forms.
    /// </summary>
    public enum PGCCommandJumpLinkCallType
    {
        LinkNoLink = 0,
        LinkTopCell = 1,
        LinkNextCell = 2,
        LinkPrevCell = 3,
        Unknown1 = 4,
        LinkTopPG = 5,
        LinkNextPG = 6,
        LinkPrevPG = 7,
        LinkTopPGC = 9,
        LinkNextPGC = 10,
        LinkPrevPGC = 11,
        LinkGoupPGC = 12,
        LinkTailPGC = 13,
        RSM = 16,
        LinkPGCN = 0x100,
        LinkPTTN,
        LinkPGN,
        LinkCN,
        Exit,
        JumpTT,
        JumpVTS_TT,
        JumpVTS_PTT,
        JumpSS_FP,
        JumpSS_VMGM_MENU,
        JumpSS_VTSM,
        JumpSS_VMGM_PGC,
        CallSS_FP,
        CallSS_VMGM_MENU,
        CallSS_VTSM,
        CallSS_VMGM_PGC,
        PlayThis,
    }

    /// <summary>
    /// A command that moves playback: jump, link, call or play-this.
    /// </summary>
    interface IPGCCommandJumpLinkCall
    {
        PGCCommandJumpLinkCallType JumpLinkCallCommandType { get; set; }
    }
}

namespace ValleTec.UDF.DVD
{
    /// <summary>
    /// Where playback is: first play, manager menu, titleset menu or titleset title.
    /// </summary>
    public enum DomainType
    {
        FP_DOMAIN = 1,
        VMGM_DOMAIN = 2,
        VTSM_DOMAIN = 4,
        VTS_DOMAIN = 8,
    }
}
