/*
 * Burn settings plus the path of the image file that IsoBurner writes to disc.
 */
namespace ValleTec.Burning
{
    public class IsoBurnerSettings : BurnSettings
    {
        public string ImagePath = "";
    }
}
