namespace ValleTec.Burning
{
    /// <summary>
    /// The callbacks a Burner raises while it works.
    /// </summary>
    public class BurnerCallback
    {
        public delegate void Status(string message);

        public delegate void Progress(int percentCompleted);

        public delegate void FormatProgress(double percentCompleted);

        public delegate void EraseProgress(double percentCompleted);

        /// <summary>
        /// Returns false to stop the running operation.
        /// </summary>
        public delegate bool Continue();

        public delegate void TrackProgress(int nTrack, int percentCompleted);
    }
}
