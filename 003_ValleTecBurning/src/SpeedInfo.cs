namespace ValleTec.Burning
{
    /// <summary>
    /// One write speed of Burner.EnumerateWriteSpeeds.
    /// </summary>
    public class SpeedInfo
    {
        public int TransferRateKB { get; set; }

        /// <summary>
        /// The 1x rate of the disc type, in KB/s.
        /// </summary>
        public double TransferRate1xKB { get; set; }

        public override string ToString()
        {
            // For example, 7056 KB/s on a CD (1x = 176.4) gives "40x".
            return string.Format("{0:0.#}x", TransferRateKB / TransferRate1xKB);
        }
    }
}
