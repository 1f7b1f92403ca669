/*
 * Decodes an MPEG-2 video sequence header into the width, height, aspect and frame-rate codes that
 * ElementaryParse exposes. The constructor copies the bytes after start code 0x000001B3 into
 * mData. From the same starting offset it also builds a nested Mpeg2Ext, which finds the sequence
 * extension and supplies the progressive flag. VideoFormat combines the height with that flag,
 * AspectRatio combines the aspect code with the height, and the registration descriptor packs
 * VideoFormat, FrameRate and AspectRatio into its last two bytes. Each header getter sets
 * indicator to its own bit offset, and the audio properties return Reserved.
 */
using System;
using ValleTec.Core;

namespace ValleTec.UDF.BluRay.Remux
{
    /**
     * Encapsulates the mpeg2 info.It also parses the Mpeg2Ext
     * and extracts the information about whether the content is progressive or not.
     */
    internal class Mpeg2Info : ElementaryParse
    {
        /**
         * the Mpeg2Ext which contains the is-progressive info
         */
        private Mpeg2Ext mpgext;

       
        internal Mpeg2Info(byte[] data, int offset)
        {
        
            uint pattern = 0xffffffff;
            // The starting offset is kept so that the extension search scans from the same point,
            // not from after the sequence header.
            int stringOffset = offset;
            while (offset < data.Length)
            {
                pattern <<= 8;
                pattern &= 0xFFFFFF00;
                pattern += data[offset];
                if (pattern == 0x000001B3)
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
                // mpgext is assigned only here, so when no sequence header is found it stays null.
                // VideoFormat reads Progressive for 480, 576 and 1080 lines, so it depends on a
                // header having been found.
                this.mpgext = new Mpeg2Ext(data,stringOffset);
            }
            else
            {
                this.mData = null;
            }
        }

        internal override AspectRatio AspectRatio
        {
            get 
            {
                // Code 1 is decided by height: 1080, 1088 or 720 lines give 16:9. For example, a
                // 1088-line stream with code 1 reports 16:9, while a 576-line one reports 4:3.
                switch (this.Aspect)
                {
                    case 0x1:
                        if (this.Vertical == 1080 || this.Vertical == 1088 || this.Vertical == 720)
                        {
                            return AspectRatio.a16_9;
                        }
                        else
                        {
                            return AspectRatio.a4_3;
                        }
                    case 0x2:
                        return AspectRatio.a4_3;
                    case 0x3:
                        return AspectRatio.a16_9;
                    default:
                        return AspectRatio.Reserved;
                }
            }
        }

        internal override FrameRate FrameRate
        {
            get
            {
                // Code 0, code 5 and codes 8 to 15 all give Reserved.
                switch (this.FrameRateCode)
                {
                    case 1:return FrameRate.f23_976;
                    case 2: return FrameRate.f24;
                    case 3: return FrameRate.f25;
                    case 4: return FrameRate.f29_97;
                    case 6: return FrameRate.f50;
                    case 7: return FrameRate.f59_94;
                    default: return FrameRate.Reserved;
                }
            }
        }

        /**
         * figure out the video format(interlaced/progressive, resolution) etc using the mpeg header data
         * that has been supplied.
         */
        internal override VideoFormat VideoFormat
        {
            get 
            {
                if (this.Vertical == 1080 || this.Vertical == 1088)//1088 also need to be considered as 1080 are the fixed section, and remaining sections are unusable.
                {
                    if (this.Progressive)
                    {
                        return VideoFormat.p1080;
                    }
                    else
                    {
                        return VideoFormat.i1080;
                    }
                }
                else if (this.Vertical == 576)
                {
                    if (this.Progressive)
                    {
                        return VideoFormat.p576;
                    }
                    else
                    {
                        return VideoFormat.i576;
                    }
                
                }
                else if (this.Vertical == 720)
                {
                    // 720-line video is always reported as progressive, and the extension flag is
                    // not read.
                    return VideoFormat.p720;
                
                }
                else if (this.Vertical == 480)
                {
                    if (this.Progressive)
                    {
                        return VideoFormat.p480;
                    }
                    else
                    {
                        return VideoFormat.i480;
                    }
                }
                else
                {
                    return VideoFormat.Reserved;
                }
            }
        }

        internal override byte[] ElementaryDescriptors
        {
            get { return this.Mpeg2VideoRegistrationDescriptor; }
        }

        internal override AudioPresentationType AudioPresentationType
        {
            get { return Remux.AudioPresentationType.Reserved; }
        }

        internal override SamplingFrequency SamplingFrequency
        {
            get { return Remux.SamplingFrequency.Reserved; }
        }

        private byte[] Mpeg2VideoRegistrationDescriptor
        {
            // Ten bytes: tag 5, length 8 for the eight bytes that follow, ASCII HDMV, 0xFF and
            // 0x02. Then come VideoFormat and FrameRate as the high and low nibbles, and
            // AspectRatio above a fixed 0xF nibble. The enum values are packed as they stand, so
            // renumbering those enums changes the bytes written.
            get { return new byte[] { 5, 8, (byte)'H', (byte)'D', (byte)'M', (byte)'V', 0xFF, 0x02, (byte)(((byte)this.VideoFormat << 4) | (byte)this.FrameRate), (byte)(((byte)this.AspectRatio << 4) | 0xF) }; }
        }

        /**
         * the horizontal resolution
         */
        private UInt16 Horizontal
        {
            get 
            {
                // Twelve bits from bit 0, so the result is at most 4095.
                this.indicator = 0;
                UInt16 response = 0;
                for (int loop = 0; loop < 12; loop++)
                {
                    response <<= 1;
                    response |= this.GetNextBit();
                }
                return response;
            }
        }

        /**
         * vertical resolution
         */
        private ushort Vertical
        {
            get
            {
                // Twelve bits from bit 12. VideoFormat and AspectRatio compare this with exact
                // heights, so a value such as 1090 gives Reserved or 4:3.
                this.indicator = 12;
                ushort response = 0;
                for (int loop = 0; loop < 12; loop++)
                {
                    response <<= 1;
                    response |= this.GetNextBit();
                }
                return response;
            }
        }

        /**
         * aspect ratio
         */
        private byte Aspect
        {
            get
            {
                // Four-bit code at bit 24, just after the two size fields.
                this.indicator = 24;
                byte response = 0;
                for (int loop = 0; loop < 4; loop++)
                {
                    response <<= 1;
                    response |= this.GetNextBit();
                }
                return response;
            }
        }

        /**
         * frame rate
         */
        private byte FrameRateCode
        {
            get
            {
                // Four-bit code at bit 28, the low nibble of the byte that also holds Aspect.
                this.indicator = 28;
                byte response = 0;
                for (int loop = 0; loop < 4; loop++)
                {
                    response <<= 1;
                    response |= this.GetNextBit();
                }
                return response;
            }
        }

        /**
         * is this video progressive or not.
         */
        private bool Progressive
        {
            get
            {
                // Valid is checked first and && stops there, so when Valid is false the result is
                // false and the flag bit is never read.
                if (this.mpgext.Valid && this.mpgext.Progressive)
                    return true;
                return false;
            }
        }

        /**
         * Encapsulates the Mpeg2Ext
         */
        private class Mpeg2Ext : ElementaryParse
        {
            /// <summary>
            /// Looks for start code 0x000001B5 followed by a byte whose high nibble is 1. The loop
            /// stops one byte early so that data[offset + 1] stays in range. With no match, offset
            /// ends at data.Length and mData is null.
            /// </summary>
            internal Mpeg2Ext(byte[] data, int offset)
            {
                uint pattern = 0xffffffff;
                while (offset < (data.Length - 1))
                {
                    pattern <<= 8;
                    pattern &= 0xFFFFFF00;
                    pattern += data[offset];
                    if (pattern == 0x000001B5 && (data[offset + 1] & 0xf0) == 0x10)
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

            /**
             * we mostly need the Progressive method. so other methods are not implemented
             */

            const string OperationNotImplemented = "TEXT_BLURAY_REMUXER_ERROR_OPERATIONNOTIMPLEMENTED";

            internal override AspectRatio AspectRatio
            {
                get
                {
                    // Every property except Progressive throws, with message text looked up
                    // through Lang.GetText. Code that reads the base properties of an Mpeg2Ext
                    // therefore gets an exception.
                    throw new Exception(Lang.GetText(OperationNotImplemented));
                }
            }

            internal override AudioPresentationType AudioPresentationType
            {
                get
                {
                    throw new Exception(Lang.GetText(OperationNotImplemented));
                }
            }

            internal override byte[] ElementaryDescriptors
            {
                get
                {
                    throw new Exception(Lang.GetText(OperationNotImplemented));
                }
            }

            internal override FrameRate FrameRate
            {
                get
                {
                    throw new Exception(Lang.GetText(OperationNotImplemented));
                }
            }

            internal override SamplingFrequency SamplingFrequency
            {
                get
                {
                    throw new Exception(Lang.GetText(OperationNotImplemented));
                }
            }

            internal override VideoFormat VideoFormat
            {
                get
                {
                    throw new Exception(Lang.GetText(OperationNotImplemented));
                }
            }

            /**
             * check whether this content is progressive or not.
             */
            internal bool Progressive
            {
                get
                {
                    /**
                     * extension_start_code_id == 4(indicating picture coding extension)   +  0
                     * 
                     *  7 Bits reserved + 1 bit is progressive...
                     */
                    this.indicator = 12;
                    // Reads the single bit at offset 12 of the bytes after the start code, and a 1
                    // reports progressive.
                    if (this.GetNextBit() == 1)
                        return true;
                    return false;
                }
            }
        }
    }
}
