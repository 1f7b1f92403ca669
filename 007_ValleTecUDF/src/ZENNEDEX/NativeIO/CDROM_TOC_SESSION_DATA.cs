using System;

namespace ZENNEDEX.NativeIO
{
    /// <summary>
    /// CDROM_TOC_SESSION_DATA of the Windows DDK (IOCTL_CDROM_GET_LAST_SESSION): the sessions of
    /// the disc and the first track of the last one.
    /// </summary>
    public class CDROM_TOC_SESSION_DATA
    {
        public UInt16 Length;
        public Byte FirstCompleteSession;
        public Byte LastCompleteSession;
        public TRACK_DATA track = new TRACK_DATA();
    }

    /// <summary>
    /// TRACK_DATA of the Windows DDK: a track and its start address (logical block address).
    /// </summary>
    public class TRACK_DATA
    {
        public Byte Control;
        public Byte TrackNumber;
        public UInt32 Address;
    }
}
