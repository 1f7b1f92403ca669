using System;

namespace ValleTec.Encoding
{
    /// <summary>
    /// Where one item of a DecoderStream sits on the stream's time line, and the state of its
    /// decoder. A class, so state changes made through Info[index] stay in the list.
    /// </summary>
    public class StreamInfo
    {
        public TimeSpan Duration { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public DecoderState State { get; set; }
        public string ErrorMessage { get; set; }
    }
}
