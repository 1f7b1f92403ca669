namespace ZENNEDEX.NativeIO
{
    /// <summary>
    /// Data direction of a SCSI pass-through request.
    /// </summary>
    public enum SPTIDirection : byte
    {
        SCSI_IOCTL_DATA_OUT = 0,
        SCSI_IOCTL_DATA_IN = 1,
        SCSI_IOCTL_DATA_UNSPECIFIED = 2,
    }
}
