namespace ZENNEDEX.NativeIO
{
    /// <summary>
    /// Builds Windows device I/O control codes.
    /// </summary>
    public static class DeviceIO
    {
        /// <summary>
        /// The CTL_CODE macro of the Windows DDK: device type in bits 16-31, access in bits 14-15,
        /// function in bits 2-13, method in bits 0-1.
        /// </summary>
        public static int CTL_CODE(IOCTL_DEVOCE_TYPE deviceType, int function, IOCTL_METHOD method, IOCTL_ACCESS access)
        {
            return ((int)deviceType << 16) | ((int)access << 14) | (function << 2) | (int)method;
        }
    }
}
