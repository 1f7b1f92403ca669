/*
 * Burn settings plus the image file path, empty by default.
 */
namespace ValleTec.Burning
{
    public class ImageBurnerSettings : BurnSettings
    {
        public ImageBurnerSettings()
        {

        }


        public string ImagePath = "";

    }
}
