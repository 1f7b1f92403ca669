using System;
using System.Runtime.InteropServices;

namespace ZENNEDEX.NativeIO
{
    /// <summary>
    /// Track information of the MMC READ TRACK INFORMATION command, as the drive returns it
    /// (multi-byte values most significant byte first).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class TRACK_INFORMATION2
    {
        public UInt16 Length;
        public Byte TrackNumberLsb;
        public Byte SessionNumberLsb;
        public Byte Reserved;
        public Byte TrackMode;
        public Byte DataMode;
        public Byte ValidFlags;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public Byte[] Addresses = new Byte[20];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Byte[] LastRecordedAddressBytes = new Byte[4];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public Byte[] Rest = new Byte[16];

        /// <summary>
        /// Bit 1 of byte 7: LastRecordedAddress is valid.
        /// </summary>
        public Boolean LRA_V
        {
            get { return (ValidFlags & 0x02) != 0; }
            set { ValidFlags = (Byte)(value ? (ValidFlags | 0x02) : (ValidFlags & ~0x02)); }
        }

        /// <summary>
        /// The last recorded sector of the track (bytes 28-31).
        /// </summary>
        public UInt32 LastRecordedAddress
        {
            get
            {
                return (UInt32)((LastRecordedAddressBytes[0] << 24) | (LastRecordedAddressBytes[1] << 16)
                    | (LastRecordedAddressBytes[2] << 8) | LastRecordedAddressBytes[3]);
            }
            set
            {
                LastRecordedAddressBytes = new Byte[] { (Byte)(value >> 24), (Byte)(value >> 16), (Byte)(value >> 8), (Byte)value };
            }
        }
    }
}
