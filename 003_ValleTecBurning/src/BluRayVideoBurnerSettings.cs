namespace ValleTec.Burning
{
    /// <summary>
    /// InputPath is the folder (BDMV, CERTIFICATE) whose contents become the Blu-ray video disc.
    /// </summary>
    public class BluRayVideoBurnerSettings : DataDiscBurnerSettings
    {
        /// <summary>
        /// Gets or sets the input
        /// </summary>
        public string InputPath;
    }
}
