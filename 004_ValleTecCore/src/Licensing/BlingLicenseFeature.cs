namespace ValleTec.Core
{
    /// <summary>
    /// The features a licence unlocks, by name (e.g. "video720p", "converttab").
    /// </summary>
    public class BlingLicenseFeature
    {
        public string[] FeatureNames { get; set; }
    }
}
