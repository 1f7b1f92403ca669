/*
 * Holds erase options, defaulting to a quick, non-forced erase.
 */
namespace ValleTec.Burning
{
    public class EraseSettings
    {

        public bool Force = false;
        public bool Quick = true;
    }
}
