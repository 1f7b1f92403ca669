/*
 * Parses a DTS audio header. The constructor finds the sync word 0x7FFE8001 in the supplied bytes
 * and keeps everything after it in mData. Each property then sets the inherited indicator to a
 * fixed bit offset and reads bits with GetNextBit, most significant bit first. The decoded fields
 * feed the overridden ElementaryParse properties, and ElementaryDescriptors turns the frame size
 * into a six-byte descriptor. Every getter sets indicator itself, so the properties can be read in
 * any order. The video properties all return Reserved.
 */
namespace ValleTec.UDF.BluRay.Remux
{
    /**
     * DTS info parser
     */
	internal class DtsInfo : ElementaryParse
	{


        internal DtsInfo(byte[] data, int offset)
        {
            // The pattern is a sliding 32-bit window over the last four bytes. It starts at all
            // ones, so no window holding fewer than four real bytes can match. On a match, offset
            // is left on the last byte of the sync word.
            uint pattern = 0xffffffff;
            while (offset < data.Length)
            {
                pattern <<= 8;
                pattern &= 0xFFFFFF00;
                pattern += data[offset];
                if (pattern == 0x7FFE8001)
                    break;
                offset++;
            }
            offset++;// we found the sync word move one byte ahead
            // If the sync word is missing, offset ends at data.Length + 1. If the sync word ends
            // on the last byte, offset equals data.Length. Both cases set mData to null.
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

        /// <summary>
        /// Reads the 14 bits that start at bit 14 and adds one, so a field value of 1023 gives
        /// 1024. The largest field value, 16383, gives 16384, which still fits in a ushort.
        /// </summary>
        internal ushort FrameSize
        {
            get
            {
                this.indicator = 14;
                ushort Response = 0;
                for (int loop = 0; loop < 14; loop++)
                {
                    Response <<= 1;
                    Response |= this.GetNextBit();
                }
                Response++;
                return Response;
            }
        }
        /// <summary>
        /// Six-bit code at bit 28, which AudioPresentationType maps to mono, stereo or multi.
        /// </summary>
        private byte Amode
        {
            get
            {
                this.indicator = 28;
                byte Response = 0;
                for (int loop = 0; loop < 6; loop++)
                {
                    Response <<= 1;
                    Response |= this.GetNextBit();
                }
                return Response;
            }
        }
        /// <summary>
        /// Four-bit code at bit 34. SamplingFrequency recognises only the value 13.
        /// </summary>
        private byte SampleFreq
        {
            get
            {
                this.indicator = 34;
                byte Response = 0;
                for (int loop = 0; loop < 4; loop++)
                {
                    Response <<= 1;
                    Response |= this.GetNextBit();
                }
                return Response;
            }
        }
        private bool ExtAudio
        {
            get
            {
                this.indicator = 51;
                if (this.GetNextBit() == 1)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Reading ExtAudio moves indicator to bit 51, and only after that is indicator set to 48,
        /// so the two reads must stay in this order. A result of 0xFF means the flag at bit 51 is
        /// clear.
        /// </summary>
        internal byte ExtAudioId
        {
            get
            {
                if (this.ExtAudio == false)
                {
                    return 0xFF;
                }
                this.indicator = 48;
                byte Response = 0;
                for (int loop = 0; loop < 3; loop++)
                {
                    Response <<= 1;
                    Response |= this.GetNextBit();
                }
                return Response;
            }
        }

        internal override AudioPresentationType AudioPresentationType
        {
            get 
            {
                // Code 0 is mono, 1 through 4 are stereo, and any larger value up to 63 is multi.
                switch (this.Amode)
                {
                    case 0:
                        return AudioPresentationType.mono;
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        return AudioPresentationType.stereo;
                    default:
                        return AudioPresentationType.multi;
                }
            }
        }

        internal override SamplingFrequency SamplingFrequency
        {
            get
            {
                byte x = this.SampleFreq;
                if (x == 13)
                    return SamplingFrequency.kHz48;

                return SamplingFrequency.Reserved;
                
            }
        }

        internal override byte[] ElementaryDescriptors
        {
            get 
            {
                // Tag 5, length 4, then "DTS" and a digit from the header's FrameSize: a frame of
                // 1500 bytes gives '2'. Needs a non-null mData.
                byte[] desc = new byte[6];
                desc[0] = 5;
                desc[1] = 4;
                desc[2] = (byte)'D';
                desc[3] = (byte)'T';
                desc[4] = (byte)'S';
                if (this.FrameSize < 1024)
                {
                    desc[5] = (byte)'1';
                }
                else if (this.FrameSize < 2048)
                {
                    desc[5] = (byte)'2';
                }
                else
                {
                    desc[5] = (byte)'3';
                }
                return desc;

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
    }
}
