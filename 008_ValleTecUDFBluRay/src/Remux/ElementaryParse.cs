namespace ValleTec.UDF.BluRay.Remux
{
    /// <summary>
    /// Base of the elementary stream header parsers: mData holds the bytes after the sync word
    /// (null when it was not found) and indicator is the bit position GetNextBit reads next, most
    /// significant bit first.
    /// </summary>
    internal abstract class ElementaryParse
    {
        protected byte[] mData;
        protected int indicator;

        /// <summary>
        /// True when the sync word was found and data follows it.
        /// </summary>
        internal bool Valid
        {
            get { return this.mData != null; }
        }

        protected byte GetNextBit()
        {
            byte bit = (byte)((this.mData[this.indicator / 8] >> (7 - (this.indicator % 8))) & 0x1);
            this.indicator++;
            return bit;
        }

        internal abstract AspectRatio AspectRatio { get; }
        internal abstract FrameRate FrameRate { get; }
        internal abstract VideoFormat VideoFormat { get; }
        internal abstract byte[] ElementaryDescriptors { get; }
        internal abstract AudioPresentationType AudioPresentationType { get; }
        internal abstract SamplingFrequency SamplingFrequency { get; }
    }
}
