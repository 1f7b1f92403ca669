/*
 * Settings for reading a disc into an image file, optionally with subchannel data.
 */
namespace ValleTec.Burning
{
    using SolteLin.Burner;

    public class ImageCreatorSettings : BurnSettings
    {
        public string ImagePath = "";
        public bool ReadSubChannel = false;
    }
}
