/*
 * Parses a TrueHD (MLP) stream. The constructor keeps the bytes after the sync word 0xF8726FBA in
 * mData, and SampleRateCode reads the top four bits of the first byte kept. SamplingFrequency and
 * the AC-3 style audio descriptor are both built from that code. ElementaryDescriptors writes the
 * registration descriptor from Constants followed by this audio descriptor. Presentation is always
 * multi and the video properties are always Reserved.
 */
using System.Collections.Generic;

namespace ValleTec.UDF.BluRay.Remux
{
    /**
     * MLP info parser used for true hd
     */
    internal class MlpInfo : ElementaryParse
    {
        internal MlpInfo(byte[] data, int offset)
        {
            // Uses the same four-byte sliding window as the other parsers. With no match, or a
            // match on the last byte, mData is set to null.
            uint pattern = 0xffffffff;
            while (offset < data.Length)
            {
                pattern <<= 8;
                pattern &= 0xFFFFFF00;
                pattern += data[offset];
                if (pattern == 0xF8726FBA)
                    break;
                offset++;
            }
            offset++;// we found the sync word move one byte ahead
            if (offset < data.Length)
            {
                this.mData = new byte[data.Length - offset];
                int pos = 0;
                while (offset < data.Length)
                {
                    this.mData[pos] = data[offset];
                    pos++;
                    offset++;
                }
            }
            else
            {
                this.mData = null;
            }
        }

        internal override AspectRatio AspectRatio
        {
            get { return Remux.AspectRatio.Reserved; }
        }

        internal override FrameRate FrameRate
        {
            get { return Remux.FrameRate.Reserved; }
        }

        internal override VideoFormat VideoFormat
        {
            get { return Remux.VideoFormat.Reserved; }
        }

        /**
         * the data will be in an registration descriptor.
         * so we need to wrap it with one
         */
        internal override byte[] ElementaryDescriptors
        {
            get 
            {
                
                List<byte> result = new List<byte>();
                result.AddRange(Constants.ac3_registration_descriptor);
                result.AddRange(this.AC3AudioDescriptor);
                return result.ToArray();
            }
        }

        internal override AudioPresentationType AudioPresentationType
        {
            get { return Remux.AudioPresentationType.multi; }
        }

        internal override SamplingFrequency SamplingFrequency
        {
            get
            {
                switch (this.SampleRateCode)
                {
                    case 0:
                        return Remux.SamplingFrequency.kHz48;
                    case 1:
                        return Remux.SamplingFrequency.kHz96;
                    case 2:
                        return Remux.SamplingFrequency.kHz192;
                    default:
                        return Remux.SamplingFrequency.Reserved;
                }
            }
        }

        /**
         * Read the Sample rate code
         */
        private byte SampleRateCode
        {
            get
            {
                if (this.mData.Length > 0)
                {
                    // Keeps only the high nibble, so a first byte of 0x1A gives 1, which
                    // SamplingFrequency maps to 96 kHz.
                    return (byte)(this.mData[0] >> 4);
                }
                return 0;
            }
        }

        private byte[] AC3AudioDescriptor
        {
            get
            {
                List<byte> res = new List<byte>();
                int AC3Desc = 0x81;
                int Length = 0;
                int bsmod = 8;
                int BitRateStr = 1152;

                res.Add((byte)AC3Desc);
                res.Add((byte)Length);
                // Puts the sample rate code in the top three bits above bsmod, so code 0 gives 8
                // and code 1 gives 40.
                res.Add((byte)((SampleRateCode << 5) | bsmod));
                // 1152 & 2032 is 1152, shifted right by 4 it is 72, and adding 128 gives 200.
                res.Add((byte)(128 + ((BitRateStr & 2032) >> 4)));
                res.Add((byte)(15));
                // The length byte is patched once the body is in place: five bytes minus the tag
                // and length bytes gives 3.
                Length = res.Count - 2;
                res[1] = (byte)Length;
                return res.ToArray();
            }
        }
    }
}
