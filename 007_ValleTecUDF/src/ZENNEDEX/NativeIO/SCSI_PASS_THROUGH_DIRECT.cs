using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ZENNEDEX.NativeIO
{
    /// <summary>
    /// SCSI_PASS_THROUGH_DIRECT of the Windows DDK followed by its sense buffer: one command block
    /// sent to the drive with IOCTL_SCSI_PASS_THROUGH_DIRECT; the data moves through DataBuffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class SCSI_PASS_THROUGH_DIRECT
    {
        public UInt16 Length;
        public eScsiStatus ScsiStatus;
        public Byte PathId;
        public Byte TargetId;
        public Byte Lun;
        public Byte CdbLength;
        public Byte SenseInfoLength;
        public SPTIDirection DataIn;
        public UInt32 DataTransferLength;
        public UInt32 TimeOutValue;
        public IntPtr DataBuffer;
        public UInt32 SenseInfoOffset;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public Byte[] Cdb = new Byte[16];
        public SENSE_DATA SenseBuffer;

        /// <summary>
        /// Fills in the sizes the driver checks: the length of the request without the sense
        /// buffer, and where and how long the sense buffer is.
        /// </summary>
        public void SetSizes()
        {
            int senseOffset = (int)Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_DIRECT), "SenseBuffer");
            Length = (UInt16)senseOffset;
            SenseInfoOffset = (UInt32)senseOffset;
            SenseInfoLength = (Byte)Marshal.SizeOf(typeof(SENSE_DATA));
        }

        /// <summary>
        /// Sends the request to the device; ScsiStatus and SenseBuffer hold the answer.
        /// </summary>
        public void Send(IntPtr handle)
        {
            int size = Marshal.SizeOf(typeof(SCSI_PASS_THROUGH_DIRECT));
            int bytesReturned;
            if (!Scsi.SPTICmd(handle, Scsi.IOCTL_SCSI_PASS_THROUGH_DIRECT, this, size, this, size, out bytesReturned, IntPtr.Zero))
                throw new Win32Exception(Marshal.GetLastWin32Error());
        }
    }
}
