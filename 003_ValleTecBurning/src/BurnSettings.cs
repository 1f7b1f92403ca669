using SolteLin.Burner;

namespace ValleTec.Burning
{
    /// <summary>
    /// Settings shared by every burn.
    /// </summary>
    public class BurnSettings
    {
        /// <summary>
        /// Opens the tray after a successful burn.
        /// </summary>
        public bool Eject = true;
        /// <summary>
        /// Goes through the burn without writing to the disc.
        /// </summary>
        public bool Simulate = false;
        public WriteMethod WriteMethod = WriteMethod.Tao;
        /// <summary>
        /// Write speed in KB/s, one of Burner.EnumerateWriteSpeeds.
        /// </summary>
        public int WriteSpeedKB = 0;
        /// <summary>
        /// Closes the disc so no later session can be added.
        /// </summary>
        public bool CloseDisc = true;
    }
}
