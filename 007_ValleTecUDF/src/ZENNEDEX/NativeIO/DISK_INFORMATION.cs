using System;
using System.Runtime.InteropServices;

namespace ZENNEDEX.NativeIO
{
    /// <summary>
    /// Disc information of the MMC READ DISC INFORMATION command, as the drive returns it
    /// (multi-byte values most significant byte first).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class DISK_INFORMATION
    {
        public Byte LengthMsb;
        public Byte LengthLsb;
        public Byte DiscStatus;
        public Byte FirstTrackNumber;
        public Byte NumberOfSessionsLsb;
        public Byte LastSessionFirstTrackLsb;
        public Byte LastSessionLastTrackLsb;
        public Byte ValidFlags;
        public Byte DiscType;
        public Byte NumberOfSessionsMsb;
        public Byte LastSessionFirstTrackMsb;
        public Byte LastSessionLastTrackMsb;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
        public Byte[] Rest = new Byte[22];

        /// <summary>
        /// The number of the last track in the last session.
        /// </summary>
        public UInt16 LastSessionLastTrack
        {
            get { return (UInt16)((LastSessionLastTrackMsb << 8) | LastSessionLastTrackLsb); }
        }
    }
}
