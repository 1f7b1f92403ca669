/*
 * A Job subclass that adds only a settable IDecoderInterface reference.
 */
using ValleTec.Core;


namespace ValleTec.Encoding
{
    public class DecoderInterfaceJob : Job
    {
        public IDecoderInterface DecoderInterface { get; set; }

    }
}
