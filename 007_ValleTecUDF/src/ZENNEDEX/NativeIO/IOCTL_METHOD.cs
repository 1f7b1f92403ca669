namespace ZENNEDEX.NativeIO
{
    /// <summary>
    /// How the buffers of a control code are passed.
    /// </summary>
    public enum IOCTL_METHOD
    {
        METHOD_BUFFERED = 0,
    }
}
