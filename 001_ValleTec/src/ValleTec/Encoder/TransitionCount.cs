/*
 * Exposes one mutable static count, starting at 113, shared by all code.
 */
using System.Text;


namespace ValleTec.Encoder
{
    public class TransitionCount
    {
        public static int Count = 113;
    }


}
