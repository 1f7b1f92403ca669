/*
 * Sends raw SCSI/MMC commands to an optical drive through the Windows pass-through-direct device
 * control. Each public read fills a SCSI_PASS_THROUGH_DIRECT record with a 16-byte command block
 * and points its data buffer either at caller memory or at a native block allocated here. It then
 * sends the record on the given device handle and checks the returned SCSI status. A Good status
 * lets the data be used, or marshaled into DISK_INFORMATION or TRACK_INFORMATION2. Check Condition
 * becomes an IOException whose text comes from packing status, sense key, ASC and ASCQ into one
 * 32-bit code and looking that code up in a table, and any other status is reported through its
 * enum value.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace ZENNEDEX.NativeIO
{
    public static class Scsi
    {
        /// <summary>
        /// The same controller device type is passed to CTL_CODE in the next field.
        /// </summary>
        public const IOCTL_DEVOCE_TYPE IOCTL_SCSI_BASE = IOCTL_DEVOCE_TYPE.FILE_DEVICE_CONTROLLER;

        /// <summary>
        /// Computed by a method call when the type initializes, so this is static readonly rather
        /// than const. It combines the controller device type, function 0x0405, buffered method and
        /// read plus write access into the control code for pass-through-direct requests.
        /// </summary>
        public static readonly int IOCTL_SCSI_PASS_THROUGH_DIRECT =
            DeviceIO.CTL_CODE(
                IOCTL_DEVOCE_TYPE.FILE_DEVICE_CONTROLLER,
                0x0405,
                IOCTL_METHOD.METHOD_BUFFERED,
                IOCTL_ACCESS.FILE_READ_ACCESS | IOCTL_ACCESS.FILE_WRITE_ACCESS);

        /// <summary>
        /// Binds Kernel32 DeviceIoControl under another name, with both buffers typed as the
        /// pass-through record and their byte sizes passed separately. SetLastError lets
        /// Marshal.GetLastWin32Error report the failure reason after a false return.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "DeviceIoControl", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SPTICmd(
            IntPtr hDevice,
            int dwIoControlCode,
            [In] SCSI_PASS_THROUGH_DIRECT lpInBuffer,
            int nInBufferSize,
            [Out] SCSI_PASS_THROUGH_DIRECT lpOutBuffer,
            int nOutBufferSize,
            out int lpBytesReturned,
            IntPtr lpOverlapped);

        /// <summary>
        /// Core read that the other three overloads funnel into. It issues READ(10) for numSectors
        /// blocks starting at lba into unmanaged memory at data and throws IOException on any
        /// non-Good SCSI status.
        /// </summary>
        public static void Read(IntPtr handle, uint lba, ushort numSectors, uint transferLength, IntPtr data, int offset, uint timeout)
        {
            // Holds the sector count widened to 32 bits. Only its low 16 bits go into the CDB, and
            // because numSectors is a ushort, no bits are lost.
            UInt32 lastSector = numSectors;

            // READ(10) layout: byte 0 is the opcode, bytes 2-5 hold the LBA big-endian and bytes
            // 7-8 hold the block count big-endian. For example, lba 0x00012345 with 16 sectors
            // gives bytes 2-5 = 00 01 23 45 and bytes 7-8 = 00 10. CdbLength 10 marks only the
            // first ten of the sixteen bytes as the command.
            SCSI_PASS_THROUGH_DIRECT pt = new SCSI_PASS_THROUGH_DIRECT
            {
                TimeOutValue = timeout,
                Cdb = new[]
                                  {
                                      (byte)SCSIOperationCode.READ_10,
                                      (byte)0,
                                      (byte)((lba & 0xff000000) >> 24),
                                      (byte)((lba & 0x00ff0000) >> 16),
                                      (byte)((lba & 0x0000ff00) >> 8),
                                      (byte)(lba & 0x000000ff),
                                      (byte)0,
                                      (byte)((lastSector & 0x0000ff00) >> 8),
                                      (byte)(lastSector & 0x000000ff),
                                      (byte)0,
                                      (byte)0,
                                      (byte)0,
                                      (byte)0,
                                      (byte)0,
                                      (byte)0,
                                      (byte)0
                                  },
                CdbLength = 10,
                DataIn = SPTIDirection.SCSI_IOCTL_DATA_IN,
                SenseBuffer = { AdditionalSenseCode = 10 },
                DataTransferLength = transferLength
            };

            pt.SetSizes();

            // The device transfers straight into this address, so the memory must stay valid and
            // unmoved until Send returns and must have room for transferLength bytes. Nothing here
            // checks transferLength against numSectors, so the caller keeps the two consistent.
            pt.DataBuffer = data;

            pt.Send(handle);

            // ScsiStatus and SenseBuffer are read back from the record after Send, so they reflect
            // this command.
            if (pt.ScsiStatus != eScsiStatus.Good)
            {
                // Sense key, ASC and ASCQ are decoded only for Check Condition. Every other
                // non-Good status is reported by its value alone.
                if (pt.ScsiStatus == eScsiStatus.CheckCondition)
                    throw new IOException(String.Format("SCSI Error: {0}", MakeSCSIErrorString(pt.ScsiStatus, pt.SenseBuffer.SenseKey, pt.SenseBuffer.AdditionalSenseCode, pt.SenseBuffer.AdditionalSenseCodeQualifier)));
                else
                    throw new IOException(String.Format("SCSI Error: {0}", pt.ScsiStatus));
            }
        }

        /// <summary>
        /// Same read with 60 as the TimeOutValue of the pass-through record.
        /// </summary>
        public static void Read(IntPtr handle, uint lba, ushort numSectors, uint transferLength, IntPtr data, int offset)
        {
            Read(handle, lba, numSectors, transferLength, data, offset, 60);
        }

        /// <summary>
        /// Array overload: it pins data so the unmanaged address stays fixed while the drive writes
        /// into it, then forwards to the IntPtr overload.
        /// </summary>
        public static void Read(IntPtr handle, uint lba, ushort numSectors, uint transferLength, byte[] data, int offset, uint timeout)
        {
            // A pinned GCHandle stops the garbage collector from moving the array during the
            // device call. An unpinned address could end up pointing at freed or reused memory.
            var dataHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
            // The address already points at element offset, so the drive fills the array starting
            // at that index.
            var unmanagedData = Marshal.UnsafeAddrOfPinnedArrayElement(data, offset);

            try
            {
                Read(handle, lba, numSectors, transferLength, unmanagedData, offset, timeout);
            }
            finally
            {
                // Unpins in finally so the array is released even when the read throws an
                // IOException.
                dataHandle.Free();
            }
        }

        /// <summary>
        /// Array read with the same default timeout of 60.
        /// </summary>
        public static void Read(IntPtr handle, uint lba, ushort numSectors, uint transferLength, byte[] data, int offset)
        {
            Read(handle, lba, numSectors, transferLength, data, offset, 60);
        }

        /// <summary>
        /// Issues READ DISK INFORMATION into a native buffer and marshals the start of that buffer
        /// into a DISK_INFORMATION value. A non-Good status throws IOException in the same way as
        /// Read.
        /// </summary>
        public static DISK_INFORMATION ReadDiskInformation(IntPtr handle)
        {
            // 0x1000 is 4096 bytes. It serves as both the native buffer size and the allocation
            // length, so CDB bytes 7-8 become 0x10 0x00.
            int DiskInfoSize = 0x1000;

            // No TimeOutValue is set here, so the record keeps whatever value its construction
            // gives it. CdbLength 12 declares twelve of the sixteen bytes as the command.
            SCSI_PASS_THROUGH_DIRECT pt = new SCSI_PASS_THROUGH_DIRECT
            {
                Cdb = new[]
                                  {
                                      (byte)SCSIOperationCode.READ_DISK_INFORMATION,
                                      (byte)0,
                                      (byte)0,
                                      (byte)0,
                                      (byte)0,
                                      (byte)0,
                                      (byte)0,
                                      (byte)((DiskInfoSize >> 8) & 0xFF),
                                      (byte)(DiskInfoSize & 0xFF),
                                      (byte)0,
                                      (byte)0,
                                      (byte)0,
                                      (byte)0,
                                      (byte)0,
                                      (byte)0,
                                      (byte)0
                                  },
                CdbLength = 12,
                DataIn = SPTIDirection.SCSI_IOCTL_DATA_IN,
                SenseBuffer = { AdditionalSenseCode = 10 },
                DataTransferLength = (uint)DiskInfoSize
            };

            pt.SetSizes();

            // Allocated before the try, so the finally only frees a buffer that was actually
            // obtained.
            var dataBufferPointer = Marshal.AllocHGlobal(DiskInfoSize);
            pt.DataBuffer = dataBufferPointer;           

            try
            {
                pt.Send(handle);
                if (pt.ScsiStatus != eScsiStatus.Good)
                {
                    if (pt.ScsiStatus == eScsiStatus.CheckCondition)
                        throw new IOException(String.Format("SCSI Error: {0}", MakeSCSIErrorString(pt.ScsiStatus, pt.SenseBuffer.SenseKey, pt.SenseBuffer.AdditionalSenseCode, pt.SenseBuffer.AdditionalSenseCodeQualifier)));
                    else
                        throw new IOException(String.Format("SCSI Error: {0}", pt.ScsiStatus));
                }

                // PtrToStructure copies the fields into a new managed value, so the result stays
                // valid after the native buffer is freed below. Bytes past the structure's size
                // are ignored.
                var disk_info = (DISK_INFORMATION)Marshal.PtrToStructure(dataBufferPointer, typeof(DISK_INFORMATION));
                return disk_info;
            }
            finally
            {
                // Frees the native buffer on both the success path and the exception path.
                Marshal.FreeHGlobal(dataBufferPointer);
            }
        }

        /// <summary>
        /// Issues READ TRACK INFORMATION for one track number and marshals the reply into
        /// TRACK_INFORMATION2. A non-Good status throws IOException.
        /// </summary>
        public static TRACK_INFORMATION2 ReadTrackInformation(IntPtr handle, ushort track)
        {
            SCSI_PASS_THROUGH_DIRECT pt = new SCSI_PASS_THROUGH_DIRECT();

            // The reply size comes from the marshaled structure size, so the device is asked for
            // exactly the bytes PtrToStructure reads. For a 48-byte layout, CDB bytes 7-8 would be
            // 0x00 0x30.
            int TrackInfoSize = Marshal.SizeOf(typeof(TRACK_INFORMATION2));

            // Under the MMC layout, a 1 in byte 1 makes bytes 2-5 a track number rather than an
            // LBA. The 16-bit track fills bytes 4-5 big-endian, leaving bytes 2-3 zero.
            pt.Cdb = new[]
                                  {
                                      (byte)SCSIOperationCode.READ_TRACK_INFORMATION,
                                      (byte)1,
                                      (byte)0,
                                      (byte)0,
                                      (byte)((track >> 8) & 0xFF),
                                      (byte)(track & 0xFF),
                                      (byte)0,
                                      (byte)((TrackInfoSize >> 8) & 0xFF),
                                      (byte)(TrackInfoSize & 0xFF),
                                      (byte)0,
                                      (byte)0,
                                      (byte)0,
                                      (byte)0,
                                      (byte)0,
                                      (byte)0,
                                      (byte)0
                                  };
            pt.CdbLength = 12;
            pt.DataIn = SPTIDirection.SCSI_IOCTL_DATA_IN;
            pt.DataTransferLength = (uint)TrackInfoSize;

            pt.SetSizes();
            
            // The buffer is sized to the structure and freed in the finally after the reply is
            // copied out.
            var dataBufferPointer = Marshal.AllocHGlobal(TrackInfoSize);
            pt.DataBuffer = dataBufferPointer;

            try
            {
                pt.Send(handle);
                if (pt.ScsiStatus != eScsiStatus.Good)
                {
                    if (pt.ScsiStatus == eScsiStatus.CheckCondition)
                        throw new IOException(String.Format("SCSI Error: {0}", MakeSCSIErrorString(pt.ScsiStatus, pt.SenseBuffer.SenseKey, pt.SenseBuffer.AdditionalSenseCode, pt.SenseBuffer.AdditionalSenseCodeQualifier)));
                    else
                        throw new IOException(String.Format("SCSI Error: {0}", pt.ScsiStatus));
                }

                var track_info = (TRACK_INFORMATION2)Marshal.PtrToStructure(dataBufferPointer, typeof(TRACK_INFORMATION2));
                return track_info;
            }
            finally
            {
                Marshal.FreeHGlobal(dataBufferPointer);
            }
        }

        /// <summary>
        /// Builds the message text for a Check Condition result. It packs the four values with
        /// MakeSCSIError and maps known codes to fixed names, falling back to a hex dump of the
        /// parts.
        /// </summary>
        public static string MakeSCSIErrorString(eScsiStatus targ_stat, byte sense_key, byte asc, byte ascq)
        {
            // For example, status 0x02, sense key 0x05, ASC 0x21 and ASCQ 0x00 pack to 0x02052100,
            // which is the logical-block-out-of-range case.
            UInt32 error_code = MakeSCSIError(targ_stat, sense_key, asc, ascq);

            string ret_str = "SCSI Error: ";

            // Every case key has 0x02 in its top byte, so a code only matches when that is the
            // status value. The second byte selects the sense key, for example 0x05 for the
            // illegal-request group and 0x03 for medium errors.
            switch (error_code)
            {
                case 0x02056F00:
                    ret_str += "UDF_ERROR_AUTH_FAILED";
                    break;
                case 0x02056F02:
                    ret_str += "UDF_ERROR_KEY_NOT_ESTABLISHED";
                    break;
                case 0x02056F03:
                    ret_str += "UDF_ERROR_CANNOT_READ_NO_AUTH";
                    break;
                case 0x02056F04:
                    ret_str += "UDF_ERROR_INVALID_REGION";
                    break;
                case 0x02056F05:
                    ret_str += "UDF_ERROR_REGION_RESET_ERROR";
                    break;
                case 0x02056F06:
                    ret_str += "UDF_ERROR_NOT_ENOUGH_BLOCKS_FOR_WRITE";
                    break;
                case 0x02056F07:
                    ret_str += "UDF_ERROR_CANNOT_BIND_NONCE_WRITE";
                    break;
                case 0x02057204:
                    ret_str += "UDF_ERROR_PARTIAL_RESERVED_TRACK";
                    break;
                case 0x02057205:
                    ret_str += "UDF_ERROR_NO_MORE_TRACKS";
                    break;
                case 0x020B1111:
                    ret_str += "UDF_ERROR_LOSS_OF_STREAMING";
                    break;
                case 0x02052C00:
                    ret_str += "UDF_ERROR_COMMAND_SEQUENCE_ERROR";
                    break;
                case 0x02052C03:
                    ret_str += "UDF_ERROR_PROGRAM_AREA_NOT_EMPTY";
                    break;
                case 0x02052C04:
                    ret_str += "UDF_ERROR_PROGRAM_AREA_EMPTY";
                    break;
                case 0x02053008:
                    ret_str += "UDF_ERROR_CANNOT_WRITE";
                    break;
                case 0x02053010:
                    ret_str += "UDF_ERROR_NOT_FORMATED";
                    break;
                case 0x02053900:
                    ret_str += "UDF_ERROR_CANNOT_SAVE_PARAMS";
                    break;
                case 0x02053D00:
                    ret_str += "UDF_ERROR_INVALID_BITS";
                    break;
                case 0x02055302:
                    ret_str += "UDF_ERROR_PREVENTED_MEDIA_REMOVE";
                    break;
                case 0x02056400:
                    ret_str += "UDF_ERROR_ILLEGAL_MODE_FOR_TRACK";
                    break;
                case 0x02056401:
                    ret_str += "UDF_ERROR_INVALID_PACKET_SIZE";
                    break;
                case 0x02030600:
                    ret_str += "UDF_ERROR_NO_POSITION_FOUND";
                    break;
                case 0x02040900:
                    ret_str += "UDF_ERROR_TRACK_FOLLOWING_FAILED";
                    break;
                case 0x02040901:
                    ret_str += "UDF_ERROR_TRACKING_SERVO_FAILED";
                    break;
                case 0x02040902:
                    ret_str += "UDF_ERROR_FOCUS_SERVO_FAILED";
                    break;
                case 0x02040903:
                    ret_str += "UDF_ERROR_SPINDLE_SERVO_FAILED";
                    break;
                case 0x02031500:
                    ret_str += "UDF_ERROR_RANDOM_POSITION";
                    break;
                case 0x02031501:
                    ret_str += "UDF_ERROR_MECHANICAL_POSITIONING";
                    break;
                case 0x02053000:
                    ret_str += "UDF_ERROR_INCOMPATABLE_MEDIA";
                    break;
                case 0x02053001:
                    ret_str += "UDF_ERROR_CANNOT_READ_UNKNOWN_FORMAT";
                    break;
                case 0x02053002:
                    ret_str += "UDF_ERROR_CANNOT_READ_INCOMP_FORMAT";
                    break;
                case 0x02053003:
                    ret_str += "UDF_ERROR_CLEANING_CARTRIDGE_INSTALLED";
                    break;
                case 0x02053004:
                    ret_str += "UDF_ERROR_CANNOT_WRITE_UNKNOWN_FORMAT";
                    break;
                case 0x02053005:
                    ret_str += "UDF_ERROR_CANNOT_WRITE_INCOMP_FORMAT";
                    break;
                case 0x02053006:
                    ret_str += "UDF_ERROR_CANNOT_FORMAT_INCOMP_MEDIA";
                    break;
                case 0x02053007:
                    ret_str += "UDF_ERROR_CLEANING_FAILED";
                    break;
                case 0x02053009:
                    ret_str += "UDF_ERROR_CURRENT_SESSION_NO_APPEND";
                    break;
                case 0x02033100:
                    ret_str += "UDF_ERROR_MEDIA_FORMAT_CORRUPT";
                    break;
                case 0x02033101:
                    ret_str += "UDF_ERROR_FORMAT_FAILED";
                    break;
                case 0x02033102:
                    ret_str += "UDF_ERROR_FORMAT_FAILED_SPARE_LINK";
                    break;
                case 0x02035700:
                    ret_str += "UDF_ERROR_UNABLE_TO_READ_TOC";
                    break;
                case 0x02037300:
                    ret_str += "UDF_ERROR_CD_CONTROL";
                    break;
                case 0x02031100:
                    ret_str += "UDF_ERROR_UNRECOVERED_READ_ERROR";
                    break;
                case 0x02031101:
                    ret_str += "UDF_ERROR_READ_RETRIES_EXHAUSTED";
                    break;
                case 0x02031102:
                    ret_str += "UDF_ERROR_TO_LONG_TO_CORRECT";
                    break;
                case 0x02031105:
                    ret_str += "UDF_ERROR_LEC_UNCORRECTABLE_ERROR";
                    break;
                case 0x02031106:
                    ret_str += "UDF_ERROR_CIRC_UNRECOVERED_ERROR";
                    break;
                case 0x0203110F:
                    ret_str += "UDF_ERROR_CANNOT_READ_UPCEAN";
                    break;
                case 0x02031110:
                    ret_str += "UDF_ERROR_CANNOT_READ_ISRC";
                    break;
                case 0x02031502:
                    ret_str += "UDF_ERROR_POSITION_BY_MEDIA";
                    break;
                case 0x02011700:
                    ret_str += "UDF_ERROR_RECOVERED_DATA_NO_CORRECTION";
                    break;
                case 0x02011701:
                    ret_str += "UDF_ERROR_RECOVERED_DATA_WITH_RETRY";
                    break;
                case 0x02011702:
                    ret_str += "UDF_ERROR_RECOVERED_DATA_WITH_POSOFFSET";
                    break;
                case 0x02011703:
                    ret_str += "UDF_ERROR_RECOVERED_DATA_WITH_NEGOFFSET";
                    break;
                case 0x02011704:
                    ret_str += "UDF_ERROR_RECOVERED_DATA_WITH_CIRC";
                    break;
                case 0x02011705:
                    ret_str += "UDF_ERROR_RECOVERED_DATA_WITH_ID";
                    break;
                case 0x02011707:
                    ret_str += "UDF_ERROR_RECOVERED_DATA_NOECC_REASSIGN";
                    break;
                case 0x02011708:
                    ret_str += "UDF_ERROR_RECOVERED_DATA_NOECC_REWRITE";
                    break;
                case 0x02011709:
                    ret_str += "UDF_ERROR_RECOVERED_DATA_DATA_WRITEN";
                    break;
                case 0x02011800:
                    ret_str += "UDF_ERROR_RECOVERED_DATA_CORRECTION";
                    break;
                case 0x02011801:
                    ret_str += "UDF_ERROR_RECOVERED_DATA_RETRIES";
                    break;
                case 0x02011802:
                    ret_str += "UDF_ERROR_RECOVERED_DATA_REALOCATED";
                    break;
                case 0x02011803:
                    ret_str += "UDF_ERROR_RECOVERED_DATA_WITH_CIRC2";
                    break;
                case 0x02011804:
                    ret_str += "UDF_ERROR_RECOVERED_DATA_WITH_LEC";
                    break;
                case 0x02011805:
                    ret_str += "UDF_ERROR_RECOVERED_DATA_REASSIGN";
                    break;
                case 0x02011806:
                    ret_str += "UDF_ERROR_RECOVERED_DATA_REWRITE";
                    break;
                case 0x02011808:
                    ret_str += "UDF_ERROR_RECOVERED_DATA_WITH_LINK";
                    break;
                case 0x02023000:
                    ret_str += "UDF_ERROR_NO_READ_INCOMPATIBLE_MEDIA";
                    break;
                case 0x02023001:
                    ret_str += "UDF_ERROR_NO_READ_UNKOWN_FORMAT";
                    break;
                case 0x02023002:
                    ret_str += "UDF_ERROR_NO_READ_INCOMPAT_FORMAT";
                    break;
                case 0x02023003:
                    ret_str += "UDF_ERROR_CLEANING_DISC";
                    break;
                case 0x02052100:
                    ret_str += "UDF_ERROR_LOGICAL_BLOCK_ADDRESS_OUT_OF_RANGE";
                    break;
                // Unmatched codes print the status through its enum formatting and the sense bytes
                // in hex, without leading zeros. For example, sense 0x06 with ASC 0x28 prints as 6
                // and 28.
                default:
                    ret_str += String.Format("Unknown Error Ocurred, Status: {0}, Sense: {1:X}, ASC: {2:X}, ASC: {3:X}",
                        targ_stat, sense_key, asc, ascq);
                    break;
            }

            return ret_str;
        }

        /// <summary>
        /// Packs the four values into one 32-bit code, with status in bits 24-31, sense key in
        /// 16-23, ASC in 8-15 and ASCQ in 0-7. For example, 0x02, 0x05, 0x6F, 0x00 gives 0x02000000
        /// + 0x050000 + 0x6F00 + 0 = 0x02056F00.
        /// </summary>
        public static UInt32 MakeSCSIError(eScsiStatus targ_stat, byte sense_key, byte asc, byte ascq)
        {
            // Shifting a uint left by 24 discards any status bits above the low byte, so only the
            // low 8 bits of the status reach the code.
            var ret = (((UInt32)targ_stat) << 24);
            ret += (((UInt32)sense_key) << 16);
            // asc is promoted to int before the shift, so 0xFF becomes 0xFF00 with no sign issue.
            // Because each field occupies its own byte, these additions never carry into a
            // neighbouring field and act like a bitwise OR.
            ret += (UInt32)(asc << 8);
            ret += ascq;
            return ret;
        }
    }
}
