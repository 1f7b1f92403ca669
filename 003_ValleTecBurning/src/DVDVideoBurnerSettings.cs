namespace ValleTec.Burning
{
    /// <summary>
    /// InputPath is the folder whose contents become the DVD-Video image.
    /// </summary>
    public class DVDVideoBurnerSettings : DataDiscBurnerSettings
    {
        /// <summary>
        /// Gets or sets the input
        /// </summary>
        public string InputPath;



    }
}
