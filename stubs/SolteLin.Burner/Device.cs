// Stand-in for the burner SDK wrapper (SolteLin.Burner): one optical drive, backed by a file that
// holds the medium's 2048-byte sectors (see Engine.cs for the setting that sets the drives up).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace SolteLin.Burner
{
    public class Device : IDisposable
    {
        internal const int SectorSize = 2048;
        private const int CacheBlocks = 1024;

        private static readonly HashSet<string> s_ExclusiveFiles = new HashSet<string>();

        private readonly DriveSetting m_Setting;
        private readonly bool m_Exclusive;
        private bool m_TrayOpen;
        private bool m_Disposed;
        private ErrorInfo m_Error = ErrorInfo.None;
        private int m_WriteSpeedKB;

        // Raw session/track writing through the output buffer
        private bool m_InSession;
        private bool m_InTrack;
        private long m_WriteAddress;
        private IntPtr m_OutputBuffer = IntPtr.Zero;
        private int m_LockedBlocks;

        public event EventHandler<DeviceEraseEventArgs> OnErase;
        public event EventHandler<DeviceFormatEventArgs> OnFormat;

        private Device(DriveSetting setting, bool exclusive)
        {
            m_Setting = setting;
            m_Exclusive = exclusive;
            m_WriteSpeedKB = MaxWriteSpeedKB;
            CDFeatures = new CDFeatures();
            DVDFeatures = new DVDFeatures();
            BDFeatures = new BDFeatures();
        }

        internal static Device Open(DriveSetting setting, bool exclusive)
        {
            string key = Path.GetFullPath(setting.BackingFile);
            lock (s_ExclusiveFiles)
            {
                if (s_ExclusiveFiles.Contains(key))
                {
                    Library.LastError = new ErrorInfo(ErrorFacility.Device, (int)DeviceError.InvalidDeviceHandle, "Device is opened exclusively by another owner");
                    return null;
                }
                if (exclusive) s_ExclusiveFiles.Add(key);
            }
            Library.Trace("Device {0}: opened ({1}, {2} sectors, {3})", setting.Letter, setting.Profile, setting.CapacitySectors, key);
            return new Device(setting, exclusive);
        }

        #region Identity and features

        public char DriveLetter
        {
            get { return m_Setting.Letter; }
        }

        public string Description
        {
            get { return "File-backed writer " + Path.GetFileName(m_Setting.BackingFile); }
        }

        public CDFeatures CDFeatures { get; private set; }
        public DVDFeatures DVDFeatures { get; private set; }
        public BDFeatures BDFeatures { get; private set; }

        public ErrorInfo Error
        {
            get { return m_Error; }
        }

        #endregion

        #region Medium

        internal string BackingFile
        {
            get { return m_Setting.BackingFile; }
        }

        public MediaReady MediaState
        {
            get { return (!m_TrayOpen && File.Exists(m_Setting.BackingFile)) ? MediaReady.Present : MediaReady.NotPresent; }
        }

        public MediaProfile MediaProfile
        {
            get { return MediaState == MediaReady.Present ? m_Setting.Profile : MediaProfile.Unknown; }
        }

        public bool MediaIsBlank
        {
            get { return MediaState == MediaReady.Present && new FileInfo(m_Setting.BackingFile).Length == 0; }
        }

        public bool MediaIsCD
        {
            get { return IsCDProfile(MediaProfile); }
        }

        public bool MediaIsDVD
        {
            get { return IsDVDProfile(MediaProfile); }
        }

        public bool MediaIsBD
        {
            get { return IsBDProfile(MediaProfile); }
        }

        public bool MediaIsReWritable
        {
            get
            {
                switch (MediaProfile)
                {
                    case MediaProfile.CdRw:
                    case MediaProfile.DvdRamRw:
                    case MediaProfile.DvdMinusRwRo:
                    case MediaProfile.DvdMinusRwSeq:
                    case MediaProfile.DvdPlusRw:
                    case MediaProfile.DvdPlusRwDL:
                    case MediaProfile.BdRe:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Capacity of the medium in sectors.
        /// </summary>
        public long MediaCapacity
        {
            get { return MediaState == MediaReady.Present ? m_Setting.CapacitySectors : 0; }
        }

        /// <summary>
        /// Sectors not yet written.
        /// </summary>
        public long MediaFreeSpace
        {
            get { return MediaState == MediaReady.Present ? Math.Max(0, m_Setting.CapacitySectors - UsedSectors) : 0; }
        }

        internal long UsedSectors
        {
            get { return File.Exists(m_Setting.BackingFile) ? (new FileInfo(m_Setting.BackingFile).Length + SectorSize - 1) / SectorSize : 0; }
        }

        /// <summary>
        /// The sector where a new session starts: after the written part of the medium.
        /// </summary>
        public long NewSessionStartAddress
        {
            get { return m_InSession ? m_WriteAddress : UsedSectors; }
            set { m_WriteAddress = value; }
        }

        public BgFormatStatus BgFormatStatus
        {
            get { return MediaIsBlank ? BgFormatStatus.BF_STATUS_NOT_FORMATTED : BgFormatStatus.BF_STATUS_COMPLETED; }
        }

        public DiscInfo ReadDiscInfo()
        {
            if (!CheckMedium()) return null;
            var info = new DiscInfo();
            info.LastTrack = 1;
            info.DiscStatus = MediaIsBlank ? DiscStatus.Empty : DiscStatus.Complete;
            return info;
        }

        public void Refresh()
        {
            Library.Trace("Device {0}: refresh, {1}, {2} of {3} sectors used", DriveLetter, MediaState, UsedSectors, m_Setting.CapacitySectors);
        }

        /// <summary>
        /// Opens (true) or closes (false) the tray. An open tray holds no medium.
        /// </summary>
        public bool Eject(bool open)
        {
            m_TrayOpen = open;
            Library.Trace("Device {0}: tray {1}", DriveLetter, open ? "opened" : "closed");
            return true;
        }

        #endregion

        #region Speeds and cache

        public int MaxWriteSpeedKB
        {
            get
            {
                List<SpeedDescriptor> speeds = GetWriteSpeeds();
                return speeds.Count > 0 ? speeds[0].TransferRateKB : 0;
            }
        }

        public int WriteSpeedKB
        {
            get { return m_WriteSpeedKB; }
            set { m_WriteSpeedKB = value; }
        }

        public int WriteTransferRate
        {
            get { return m_WriteSpeedKB; }
        }

        /// <summary>
        /// The write speeds the drive offers for the loaded medium, fastest first.
        /// </summary>
        public List<SpeedDescriptor> GetWriteSpeeds()
        {
            double oneX;
            double[] factors;
            MediaProfile profile = m_Setting.Profile;
            if (IsBDProfile(profile)) { oneX = 4496; factors = new double[] { 6, 4, 2 }; }
            else if (IsDVDProfile(profile)) { oneX = 1385; factors = new double[] { 16, 8, 4, 2.4 }; }
            else { oneX = 176.4; factors = new double[] { 48, 32, 24, 16, 8, 4 }; }

            var speeds = new List<SpeedDescriptor>();
            foreach (double factor in factors)
                speeds.Add(new SpeedDescriptor((int)Math.Round(factor * oneX)));
            return speeds;
        }

        public int InternalCacheCapacity
        {
            get { return CacheBlocks * SectorSize; }
        }

        public int InternalCacheUsedSpace
        {
            get { return m_LockedBlocks * SectorSize; }
        }

        #endregion

        #region Erase and format

        public bool Erase(EraseType type)
        {
            if (!CheckMedium()) return false;
            if (!MediaIsReWritable) return Fail(DeviceError.MediaNotSupported, "Medium is not rewritable");
            Library.Trace("Device {0}: erase {1}", DriveLetter, type);
            Empty(type == EraseType.ERASE_TYPE_COMPLETE, p => { if (OnErase != null) OnErase(this, new DeviceEraseEventArgs(p)); });
            return true;
        }

        public bool Format(FormatType type)
        {
            return Format(type, 0, type == FormatType.FORMAT_TYPE_FULL);
        }

        public bool Format(FormatType type, int parameter, bool full)
        {
            if (!CheckMedium()) return false;
            if (!MediaIsReWritable || MediaIsCD) return Fail(DeviceError.MediaInvalidFormatType, "Medium cannot be formatted");
            Library.Trace("Device {0}: format {1}, full {2}", DriveLetter, type, full);
            Empty(full, p => { if (OnFormat != null) OnFormat(this, new DeviceFormatEventArgs(p)); });
            return true;
        }

        public bool FormatBD(BDFormatType type, BDFormatSubType subType)
        {
            if (!CheckMedium()) return false;
            if (MediaProfile != MediaProfile.BdRe) return Fail(DeviceError.NotBDFormattable, "Medium is not a BD-RE");
            Library.Trace("Device {0}: BD format {1} {2}", DriveLetter, type, subType);
            Empty(subType == BDFormatSubType.BD_FORMAT_SUBTYPE_FULL, p => { if (OnFormat != null) OnFormat(this, new DeviceFormatEventArgs(p)); });
            return true;
        }

        /// <summary>
        /// Empties the medium. A full pass overwrites the written sectors with zeros first.
        /// </summary>
        private void Empty(bool full, Action<double> progress)
        {
            progress(0);
            using (var file = new FileStream(m_Setting.BackingFile, FileMode.Open, FileAccess.Write))
            {
                if (full && file.Length > 0)
                {
                    byte[] zeros = new byte[CacheBlocks * SectorSize];
                    long length = file.Length;
                    for (long pos = 0; pos < length; pos += zeros.Length)
                    {
                        file.Write(zeros, 0, (int)Math.Min(zeros.Length, length - pos));
                        progress(100.0 * Math.Min(length, pos + zeros.Length) / length);
                    }
                }
                file.SetLength(0);
            }
            progress(100);
        }

        #endregion

        #region Sessions, tracks and the output buffer

        public bool StartDVDSession(bool testWrite, WriteMethod method, bool multiSession)
        {
            return StartSession();
        }

        public bool StartBDSession()
        {
            return StartSession();
        }

        public bool StartDVDTrack(int blocks)
        {
            return StartTrack(blocks);
        }

        public bool StartBDTrack(int blocks)
        {
            return StartTrack(blocks);
        }

        public bool EndDVDTrack(bool sync)
        {
            return EndTrack();
        }

        public bool EndBDTrack(bool sync)
        {
            return EndTrack();
        }

        public bool EndDVDSession(bool close)
        {
            return EndSession();
        }

        public bool EndBDSession(bool close, bool finalize)
        {
            return EndSession();
        }

        private bool StartSession()
        {
            if (!CheckMedium()) return false;
            m_InSession = true;
            m_WriteAddress = UsedSectors;
            return true;
        }

        private bool StartTrack(int blocks)
        {
            if (!m_InSession) return Fail(DeviceError.NoActiveSession, "No session is open");
            if (m_WriteAddress + blocks > m_Setting.CapacitySectors) return Fail(DeviceError.LBAOutOfRange, "Track does not fit on the medium");
            m_InTrack = true;
            if (m_OutputBuffer == IntPtr.Zero) m_OutputBuffer = Marshal.AllocHGlobal(CacheBlocks * SectorSize);
            return true;
        }

        private bool EndTrack()
        {
            m_InTrack = false;
            m_LockedBlocks = 0;
            return true;
        }

        private bool EndSession()
        {
            m_InSession = false;
            return true;
        }

        /// <summary>
        /// Locks room for up to blocks blocks in the drive's output buffer. The room comes back as
        /// one region here (address1/blocks1); blocks1 may be fewer than asked when the buffer is
        /// smaller.
        /// </summary>
        public bool LockOutputBuffer(int blocks, out long address1, out int blocks1, out long address2, out int blocks2)
        {
            address1 = 0; blocks1 = 0; address2 = 0; blocks2 = 0;
            if (!m_InTrack) return Fail(DeviceError.NoActiveSession, "No track is open");
            m_LockedBlocks = Math.Min(blocks, CacheBlocks);
            address1 = m_OutputBuffer.ToInt64();
            blocks1 = m_LockedBlocks;
            return true;
        }

        /// <summary>
        /// Writes the first blocks locked blocks from the output buffer to the medium.
        /// </summary>
        public bool UnlockOutputBuffer(int blocks)
        {
            if (!m_InTrack) return Fail(DeviceError.NoActiveSession, "No track is open");
            if (blocks > m_LockedBlocks) return Fail(DeviceError.InvalidParameters, "More blocks committed than locked");
            byte[] data = new byte[blocks * SectorSize];
            Marshal.Copy(m_OutputBuffer, data, 0, data.Length);
            using (var file = new FileStream(m_Setting.BackingFile, FileMode.Open, FileAccess.Write))
            {
                file.Seek(m_WriteAddress * SectorSize, SeekOrigin.Begin);
                file.Write(data, 0, data.Length);
            }
            m_WriteAddress += blocks;
            m_LockedBlocks = 0;
            return true;
        }

        public void ClearOutputBuffer()
        {
            m_LockedBlocks = 0;
        }

        #endregion

        #region Engine-internal reading and writing

        /// <summary>
        /// Checks that a medium is loaded; sets the device error when it is not.
        /// </summary>
        internal bool CheckMedium()
        {
            if (MediaState == MediaReady.Present) return true;
            return Fail(m_TrayOpen ? DeviceError.MediumError_MediumNotPresentTrayOpen : DeviceError.MediumError_MediumNotPresentTrayClosed, "No medium in the drive");
        }

        /// <summary>
        /// Copies source to its end into target in 1 MiB blocks, reporting (position, length) and
        /// stopping when shouldContinue says so. Returns false when interrupted.
        /// </summary>
        internal static bool Copy(Stream source, Stream target, long length, Action<long, long> progress, Func<bool> shouldContinue)
        {
            byte[] buffer = new byte[1 << 20];
            long position = 0;
            int read;
            progress(0, length);
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                if (!shouldContinue()) return false;
                target.Write(buffer, 0, read);
                position += read;
                progress(position, length);
            }
            return true;
        }

        /// <summary>
        /// Writes length bytes from source to the medium from sector 0 (or, appending, after the
        /// written part), reporting (position, all) and stopping when shouldContinue says so.
        /// Returns false when interrupted.
        /// </summary>
        internal bool WriteMedium(Stream source, long length, bool append, bool simulate, Action<long, long> progress, Func<bool> shouldContinue)
        {
            byte[] buffer = new byte[CacheBlocks * SectorSize];
            using (Stream target = simulate ? Stream.Null : new FileStream(m_Setting.BackingFile, FileMode.Open, FileAccess.Write))
            {
                if (!simulate)
                {
                    long start = append ? UsedSectors * SectorSize : 0;
                    target.SetLength(start);
                    target.Seek(start, SeekOrigin.Begin);
                }
                long position = 0;
                progress(0, length);
                int read;
                while (position < length && (read = source.Read(buffer, 0, (int)Math.Min(buffer.Length, length - position))) > 0)
                {
                    if (!shouldContinue()) return false;
                    target.Write(buffer, 0, read);
                    position += read;
                    progress(position, length);
                }
                // Pad the last sector
                if (!simulate && position % SectorSize != 0)
                    target.Write(new byte[SectorSize - position % SectorSize], 0, (int)(SectorSize - position % SectorSize));
            }
            Library.Trace("Device {0}: wrote {1} bytes{2}", DriveLetter, length, simulate ? " (simulated)" : "");
            return true;
        }

        internal bool Fail(DeviceError error, string message)
        {
            m_Error = new ErrorInfo(ErrorFacility.Device, (int)error, message);
            Library.LastError = m_Error;
            return false;
        }

        internal static bool IsCDProfile(MediaProfile profile)
        {
            return profile == MediaProfile.CdRom || profile == MediaProfile.CdR || profile == MediaProfile.CdRw;
        }

        internal static bool IsDVDProfile(MediaProfile profile)
        {
            return (int)profile >= 0x10 && (int)profile <= 0x2B;
        }

        internal static bool IsBDProfile(MediaProfile profile)
        {
            return profile == MediaProfile.BdRom || profile == MediaProfile.BdRSrm || profile == MediaProfile.BdRRrm
                || profile == MediaProfile.BdRe || profile == MediaProfile.BdRSrmPow;
        }

        #endregion

        public void Dispose()
        {
            if (m_Disposed) return;
            m_Disposed = true;
            if (m_OutputBuffer != IntPtr.Zero) Marshal.FreeHGlobal(m_OutputBuffer);
            m_OutputBuffer = IntPtr.Zero;
            if (m_Exclusive)
                lock (s_ExclusiveFiles) s_ExclusiveFiles.Remove(Path.GetFullPath(m_Setting.BackingFile));
        }
    }

    /// <summary>
    /// What the drive can write. The file-backed drive writes every CD, DVD and BD format.
    /// </summary>
    public class CDFeatures
    {
        public bool CanWriteCDR { get { return true; } }
        public bool CanWriteCDRW { get { return true; } }
        public bool CanWriteSao { get { return true; } }
        public bool CanWriteTao { get { return true; } }
    }

    public class DVDFeatures
    {
        public bool CanWriteDVDMinusR { get { return true; } }
        public bool CanWriteDVDMinusRDL { get { return true; } }
        public bool CanWriteDVDMinusRW { get { return true; } }
        public bool CanWriteDVDPlusR { get { return true; } }
        public bool CanWriteDVDPlusRDL { get { return true; } }
        public bool CanWriteDVDPlusRW { get { return true; } }
        public bool CanWriteDVDRam { get { return true; } }
    }

    public class BDFeatures
    {
        public bool CanWriteBDR { get { return true; } }
        public bool CanWriteBDRE { get { return true; } }
    }

    public class SpeedDescriptor
    {
        public SpeedDescriptor(int transferRateKB)
        {
            TransferRateKB = transferRateKB;
        }

        public int TransferRateKB { get; private set; }
    }

    public class DiscInfo
    {
        public int LastTrack { get; set; }
        public DiscStatus DiscStatus { get; set; }
    }
}
