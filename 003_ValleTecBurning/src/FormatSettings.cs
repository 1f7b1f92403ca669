/*
 * Holds format options, defaulting to a quick, non-forced format.
 */
namespace ValleTec.Burning
{
    public class FormatSettings
    {

        public bool Force = false;
        public bool Quick = true;
    }
}
