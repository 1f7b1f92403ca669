using System;
using System.Runtime.InteropServices;

namespace ZENNEDEX.NativeIO
{
    /// <summary>
    /// Fixed format sense data (SPC 4.5.3) that the drive returns after CHECK CONDITION.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SENSE_DATA
    {
        public Byte ErrorCode;
        public Byte SegmentNumber;
        private Byte flagsAndSenseKey;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Byte[] Information;
        public Byte AdditionalSenseLength;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Byte[] CommandSpecificInformation;
        public Byte AdditionalSenseCode;
        public Byte AdditionalSenseCodeQualifier;
        public Byte FieldReplaceableUnitCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public Byte[] SenseKeySpecific;

        /// <summary>
        /// The sense key: the low four bits of byte 2.
        /// </summary>
        public Byte SenseKey
        {
            get { return (Byte)(flagsAndSenseKey & 0x0F); }
        }
    }
}
