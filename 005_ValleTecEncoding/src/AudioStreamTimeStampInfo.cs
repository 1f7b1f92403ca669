/*
 * Holds four audio timing values as a plain mutable struct with public fields.
 */
namespace ValleTec.Encoding
{
    public struct AudioStreamTimeStampInfo
    {
        public ulong AudioStreamTimeStampOffset;
        public ulong AudioStreamLastTimeStamp;
        public double CurrentAudioSecondsOffset;
        public ulong AudioPTSIncrement;
    }
}
