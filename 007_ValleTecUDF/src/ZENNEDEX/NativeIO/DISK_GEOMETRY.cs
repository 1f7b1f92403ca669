using System;
using System.Runtime.InteropServices;

namespace ZENNEDEX.NativeIO
{
    /// <summary>
    /// DISK_GEOMETRY of the Windows DDK (IOCTL_DISK_GET_DRIVE_GEOMETRY).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class DISK_GEOMETRY
    {
        public Int64 Cylinders;
        public Int32 MediaType;
        public UInt32 TracksPerCylinder;
        public UInt32 SectorsPerTrack;
        public UInt32 BytesPerSector;
    }
}
