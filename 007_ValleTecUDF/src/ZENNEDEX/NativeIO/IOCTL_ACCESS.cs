using System;

namespace ZENNEDEX.NativeIO
{
    /// <summary>
    /// Access rights a control code needs on the handle.
    /// </summary>
    [Flags]
    public enum IOCTL_ACCESS
    {
        FILE_ANY_ACCESS = 0,
        FILE_READ_ACCESS = 1,
        FILE_WRITE_ACCESS = 2,
    }
}
