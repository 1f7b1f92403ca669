namespace ZENNEDEX.NativeIO
{
    /// <summary>
    /// SCSI/MMC operation codes (first byte of the command block).
    /// </summary>
    public enum SCSIOperationCode : byte
    {
        READ_10 = 0x28,
        READ_DISK_INFORMATION = 0x51,
        READ_TRACK_INFORMATION = 0x52,
    }
}
