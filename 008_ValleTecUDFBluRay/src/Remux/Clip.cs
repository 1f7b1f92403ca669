/*
 * Callback signatures for reporting a new PCR value and a new PTS for a PID.
 */
using ValleTec.UDF.BluRay.Parsers;
using ValleTec.Core;

namespace ValleTec.UDF.BluRay.Remux
{
    internal delegate void PcrChanged(long PCR);
    internal delegate void PtsChanged(long PTS, ushort PID);
}
