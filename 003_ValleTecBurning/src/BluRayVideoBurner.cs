using SolteLin.Burner;

namespace ValleTec.Burning
{
    /// <summary>
    /// Burns a Blu-ray video folder (BDMV) as a UDF disc or ISO.
    /// </summary>
    public class BluRayVideoBurner : DataDiscBurner
    {
        public void Burn(BluRayVideoBurnerSettings settings)
        {
            BurnFolder(settings, settings.InputPath, ImageType.Udf);
        }
    }
}
