namespace ValleTec.Encoding
{
    /// <summary>
    /// Tracks the state of video and audio timestamps for a stream, in PTS units (microseconds)
    /// and seconds.
    /// </summary>
    public struct VideoStreamTimeStampInfo
    {
        public ulong VideoTimeStampOffset;
        public ulong VideoLastTimeStamp;
        public long VideoPTSIncrement;
        public double VideoSecondsIncrement;
        public double CurrentVideoSecondsOffset;

        public ulong AudioTimeStampOffset;
        public ulong AudioLastTimeStamp;
        public ulong AudioPTSIncrement;
        public double CurrentAudioSecondsOffset;
    }
}
