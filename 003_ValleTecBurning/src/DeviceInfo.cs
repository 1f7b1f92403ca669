namespace ValleTec.Burning
{
    /// <summary>
    /// One entry of Burner.EnumerateDevices: a drive, or one of the two image-file targets
    /// (Index 1024 and 2048).
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// The index SelectDevice takes.
        /// </summary>
        public int Index { get; set; }
        public string Title { get; set; }
        public char DriveLetter { get; set; }
        public bool IsWriter { get; set; }
        public bool IsCDWriter { get; set; }
        public bool IsDVDWriter { get; set; }
        public bool IsBDWriter { get; set; }

        public override string ToString()
        {
            return Title;
        }
    }
}
