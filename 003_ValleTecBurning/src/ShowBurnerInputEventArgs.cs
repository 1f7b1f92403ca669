/*
 * Event data carrying a burner and the AutoBurnRW flag, plus a cancel flag that starts false and
 * has a public setter.
 */
using System;

namespace ValleTec.Burning
{
    public class ShowBurnerInputEventArgs : EventArgs
    {
        public ShowBurnerInputEventArgs(Burner burner, bool autoBurnRW)
        {
            this.IsCanceling = false;

            this.CyvevioBurner = burner;
            this.AutoBurnRW = autoBurnRW;
        }


        public Burner CyvevioBurner { get;set;}

        public bool IsCanceling { get; set; }

        public bool AutoBurnRW { get; set; }

    }
}
