// Stand-in for the optical drive class Cdrom (ZENNEDEX.NativeIO), which on Windows opens a drive
// letter as a device and reads it through SCSI pass-through. This stand-in reads the sectors of a
// disc image file instead: the environment variable VALLETEC_CDROM_<LETTER> (for example
// VALLETEC_CDROM_D=/data/disc.iso) assigns the image to the drive letter. The image is one recorded
// session of one track of 2048-byte sectors, starting at sector 0.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace ZENNEDEX.NativeIO
{
    /// <summary>
    /// A drive opened by its letter; reads the disc image the setting assigns to that letter.
    /// </summary>
    public class Cdrom : IDisposable
    {
        /// <summary>
        /// The setting (environment variable) VALLETEC_CDROM_ followed by the drive letter holds the
        /// path of the image file.
        /// </summary>
        public const string ImageSettingPrefix = "VALLETEC_CDROM_";

        private const UInt32 SectorSize = 2048;

        private FileStream m_Image;

        /// <summary>
        /// Opens the image assigned to the drive letter.
        /// </summary>
        public void Open(char letter)
        {
            Close();

            string setting = ImageSettingPrefix + Char.ToUpperInvariant(letter);
            string path = Environment.GetEnvironmentVariable(setting);
            if (String.IsNullOrEmpty(path))
                throw new IOException(String.Format("Drive {0}: has no disc image ({1} is not set)", letter, setting));

            m_Image = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public void Close()
        {
            if (m_Image != null)
            {
                m_Image.Dispose();
                m_Image = null;
            }
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// The size of the disc in bytes.
        /// </summary>
        public long length
        {
            get { return Image.Length; }
        }

        public DISK_GEOMETRY Geometry
        {
            get
            {
                return new DISK_GEOMETRY
                {
                    Cylinders = length / SectorSize,
                    TracksPerCylinder = 1,
                    SectorsPerTrack = 1,
                    BytesPerSector = SectorSize
                };
            }
        }

        /// <summary>
        /// The last (only) session: its first track starts at sector 0.
        /// </summary>
        public CDROM_TOC_SESSION_DATA LastSession
        {
            get
            {
                CDROM_TOC_SESSION_DATA session = new CDROM_TOC_SESSION_DATA
                {
                    FirstCompleteSession = 1,
                    LastCompleteSession = 1
                };
                session.track.TrackNumber = 1;
                session.track.Address = 0;
                return session;
            }
        }

        public DISK_INFORMATION DiskInfo
        {
            get
            {
                return new DISK_INFORMATION
                {
                    FirstTrackNumber = 1,
                    NumberOfSessionsLsb = 1,
                    LastSessionFirstTrackLsb = 1,
                    LastSessionLastTrackLsb = 1
                };
            }
        }

        /// <summary>
        /// The one track is recorded to the end of the image.
        /// </summary>
        public TRACK_INFORMATION2 ReadTrackInformation(UInt16 track)
        {
            if (track != 1)
                throw new IOException("SCSI Error: Invalid track number");

            return new TRACK_INFORMATION2
            {
                TrackNumberLsb = 1,
                SessionNumberLsb = 1,
                LRA_V = true,
                LastRecordedAddress = (UInt32)(length / SectorSize) - 1
            };
        }

        /// <summary>
        /// Reads numSectors sectors from lba into data at offset (transferLength bytes at most).
        /// </summary>
        public void Read(UInt32 lba, UInt16 numSectors, UInt32 transferLength, Byte[] data, Int32 offset, UInt32 timeout)
        {
            int count = (int)Math.Min(transferLength, (UInt32)numSectors * SectorSize);
            long start = (long)lba * SectorSize;
            if (start + count > length)
                throw new IOException("SCSI Error: UDF_ERROR_LOGICAL_BLOCK_ADDRESS_OUT_OF_RANGE");

            Image.Position = start;
            int done = 0;
            while (done < count)
            {
                int read = Image.Read(data, offset + done, count - done);
                if (read <= 0)
                    throw new IOException("SCSI Error: UDF_ERROR_UNRECOVERED_READ_ERROR");
                done += read;
            }
        }

        /// <summary>
        /// Reads into unmanaged memory at data, as the pass-through read does.
        /// </summary>
        public void FastRead(UInt32 lba, UInt16 numSectors, UInt32 transferLength, IntPtr data, Int32 offset, UInt32 timeout)
        {
            byte[] buffer = new byte[Math.Min(transferLength, (UInt32)numSectors * SectorSize)];
            Read(lba, numSectors, (UInt32)buffer.Length, buffer, 0, timeout);
            Marshal.Copy(buffer, 0, data, buffer.Length);
        }

        private FileStream Image
        {
            get
            {
                if (m_Image == null)
                    throw new IOException("The drive is not open");
                return m_Image;
            }
        }
    }
}
