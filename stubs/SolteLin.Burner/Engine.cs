// Stand-in for the burner SDK wrapper (SolteLin.Burner): the engine and its device enumerator.
// The drives are file-backed stand-ins for optical drives, set up by the setting (environment
// variable) SOLTELIN_BURNER_DRIVES: entries separated by ';', each
// "letter,profile,capacityInSectors,backingFile" (profile is a MediaProfile name, e.g.
// "E,DvdPlusRw,2295104,/var/tmp/drive-e.img"). The backing file holds the medium's 2048-byte
// sectors: missing means no medium, empty means a blank medium.
using System;
using System.Collections.Generic;

namespace SolteLin.Burner
{
    public class Engine : IDisposable
    {
        public const string DrivesSetting = "SOLTELIN_BURNER_DRIVES";

        private bool m_Initialized;

        public bool Initialize()
        {
            m_Initialized = true;
            Library.Trace("Engine initialized");
            return true;
        }

        public void Shutdown()
        {
            m_Initialized = false;
            Library.Trace("Engine shut down");
        }

        /// <summary>
        /// The last error raised on this thread by an engine object.
        /// </summary>
        public ErrorInfo Error
        {
            get { return Library.LastError; }
        }

        public DeviceEnumerator CreateDeviceEnumerator()
        {
            if (!m_Initialized) return null;
            return new DeviceEnumerator(ReadDriveSettings());
        }

        public void Dispose()
        {
            m_Initialized = false;
        }

        internal static List<DriveSetting> ReadDriveSettings()
        {
            var drives = new List<DriveSetting>();
            string setting = Environment.GetEnvironmentVariable(DrivesSetting);
            if (string.IsNullOrEmpty(setting)) return drives;
            foreach (string entry in setting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = entry.Split(new[] { ',' }, 4);
                if (parts.Length != 4) continue;
                var drive = new DriveSetting();
                drive.Letter = parts[0].Trim()[0];
                drive.Profile = (MediaProfile)Enum.Parse(typeof(MediaProfile), parts[1].Trim(), true);
                drive.CapacitySectors = long.Parse(parts[2].Trim());
                drive.BackingFile = parts[3].Trim();
                drives.Add(drive);
            }
            return drives;
        }
    }

    internal class DriveSetting
    {
        public char Letter;
        public MediaProfile Profile;
        public long CapacitySectors;
        public string BackingFile;
    }

    public class DeviceEnumerator : IDisposable
    {
        private readonly List<DriveSetting> m_Drives;

        internal DeviceEnumerator(List<DriveSetting> drives)
        {
            m_Drives = drives;
        }

        public int Count
        {
            get { return m_Drives.Count; }
        }

        /// <summary>
        /// Opens the drive at index; null when there is none. An exclusive open fails while another
        /// exclusive open of the same drive is alive.
        /// </summary>
        public Device CreateDevice(int index, bool exclusive = false)
        {
            if (index < 0 || index >= m_Drives.Count) return null;
            return Device.Open(m_Drives[index], exclusive);
        }

        public void Dispose()
        {
        }
    }
}
