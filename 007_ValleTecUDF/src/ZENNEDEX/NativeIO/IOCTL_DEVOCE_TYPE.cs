namespace ZENNEDEX.NativeIO
{
    /// <summary>
    /// Windows device types of a control code.
    /// </summary>
    public enum IOCTL_DEVOCE_TYPE
    {
        FILE_DEVICE_CONTROLLER = 0x00000004,
    }
}
