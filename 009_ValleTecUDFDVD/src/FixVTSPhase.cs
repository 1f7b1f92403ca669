/*
 * Phases of a VTS fix run: idle, VOB, IFO processing, IFO writing, done, aborted.
 */
using System.Windows.Threading;
using ValleTec.Core;

namespace ValleTec.UDF.DVD
{
    enum FixVTSPhase
    {
        Processing_Idle, 
        Processing_VOB,  
        Processing_IFO,  
        Writing_IFO,     
        Processing_Done, 
        Processing_Aborted
    }
}
