/*
 * Two enums name a DVD copy job's mode and its output size, each numbered from zero.
 */
using ValleTec.Encoding;
using ValleTec.UDF;
using ValleTec.Core;
using ValleTec.UDF.DVD.Properties;

namespace ValleTec.UDF.DVD
{
    public enum DVDCopyJobMode
    {
        Clone = 0,
        MovieOnly = 1,
        Episodic = 2,
        EntireDisc = 3
    }

    public enum DVDCopyJobSize
    {
        DVD_5 = 0,
        DVD_9 = 1,
        HardDrive = 2
    }
}
