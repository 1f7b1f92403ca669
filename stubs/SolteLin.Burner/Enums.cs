// Stand-in for the burner SDK wrapper (SolteLin.Burner): the enums the burning layer (003) uses.
namespace SolteLin.Burner
{
    /// <summary>
    /// MMC profile of the loaded medium, as the drive reports it.
    /// </summary>
    public enum MediaProfile
    {
        CdRom = 0x08,
        CdR = 0x09,
        CdRw = 0x0A,
        DvdRom = 0x10,
        DvdMinusRSeq = 0x11,
        DvdRamRw = 0x12,
        DvdMinusRwRo = 0x13,
        DvdMinusRwSeq = 0x14,
        DvdMinusRDLSeq = 0x15,
        DvdMinusRDLJump = 0x16,
        DvdPlusRw = 0x1A,
        DvdPlusR = 0x1B,
        DvdPlusRwDL = 0x2A,
        DvdPlusRDL = 0x2B,
        BdRom = 0x40,
        BdRSrm = 0x41,
        BdRRrm = 0x42,
        BdRe = 0x43,
        BdRSrmPow = 0xF041,
        Unknown = 0xFFFF,
    }

    /// <summary>
    /// Whether a medium is loaded.
    /// </summary>
    public enum MediaReady
    {
        Present = 0,
        NotPresent = 1,
        Unknown = 2,
    }

    public enum WriteMethod
    {
        Unknown = 0x000,
        Packet = 0x001,
        Tao = 0x002,
        TaoUnbuffered = 0x004,
        Sao = 0x008,
        Dao = 0x010,
        WRITEMETHOD_MODE1 = 0x020,
        BluRay = 0x200,
    }

    public enum ImageType
    {
        None = 0,
        Joliet = 1,
        Iso9660 = 2,
        Udf = 4,
        UdfJoliet = 5,
        UdfIso = 6,
    }

    public enum BootEmulation
    {
        NoEmulation = 0,
        Diskette12M = 1,
        Diskette144M = 2,
        Diskette288M = 3,
        HardDisk = 4,
    }

    public enum DataOverwriteFlags
    {
        Overwrite = 0,
        ContinueWrite = 1,
    }

    public enum DataDiscStatus
    {
        Initializing,
        BuildingFileSystem,
        CachingSmallFiles,
        CachingNetworkFiles,
        CachingCDROMFiles,
        WritingFileSystem,
        WritingImage,
        Writing,
        WritingLeadOut,
    }

    public enum DiscCopyStatus
    {
        ReadingTOC = 0,
        ReadingData = 1,
        WritingData = 2,
        WritingLeadOut = 3,
    }

    /// <summary>
    /// FullRaw reads 2352-byte sectors with sub-channel; ISO2048 reads the 2048-byte user data.
    /// </summary>
    public enum CDCopyReadMethod
    {
        ISO2048 = 0,
        FullRaw = 1,
    }

    public enum CDCopyWriteMethod
    {
        TAO = 0,
        SAO = 1,
        RawDAO = 2,
    }

    public enum DiscStatus
    {
        Empty = 0,
        Incomplete = 1,
        Complete = 2,
    }

    public enum EraseType
    {
        ERASE_TYPE_FAST = 0,
        ERASE_TYPE_COMPLETE = 1,
    }

    public enum FormatType
    {
        FORMAT_TYPE_QUICK = 0,
        FORMAT_TYPE_FULL = 1,
        FORMAT_TYPE_INIT_SRANDOM = 2,
        FORMAT_TYPE_INIT_FRANDOM = 3,
    }

    public enum BgFormatStatus
    {
        BF_STATUS_NOT_FORMATTED = 0,
        BF_STATUS_FORMAT_INCOMPLETE = 1,
        BF_STATUS_IN_PROGRESS = 2,
        BF_STATUS_COMPLETED = 3,
    }

    public enum BDFormatType
    {
        BD_FORMAT_TYPE_CERT = 0,
    }

    public enum BDFormatSubType
    {
        BD_FORMAT_SUBTYPE_QUICK = 0,
        BD_FORMAT_SUBTYPE_FULL = 1,
    }

    public enum VideoDVDValidation
    {
        Relax = 0,
        Strict = 1,
    }
}
