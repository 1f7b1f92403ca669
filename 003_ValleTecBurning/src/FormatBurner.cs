/*
 * A burner subclass whose constructor disables ISO output; it adds nothing else.
 */
using SolteLin.Burner;
using ValleTec.Core;

namespace ValleTec.Burning
{
    public class FormatBurner : Burner
    {

        public FormatBurner()
        {
            this.CanBurnISO = false;
        }
        
       

    }
}
