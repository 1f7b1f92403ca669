/*
 * Public enums for Blu-ray playlist and clip fields and for copy-job settings. Values are the raw
 * codes stored on disc, so a byte or nibble read from a structure casts directly to the enum;
 * several are marked as 4-bit fields. This CodingType is the one TsMuxeR switches on to pick codec
 * tags, and it differs from the Parsers one by holding the secondary audio codes. UOMask is a
 * flags enum over a ulong, and the last three enums describe how a copy job reads the disc and
 * what it targets.
 */
using System;

namespace ValleTec.UDF.BluRay
{
    /// <summary>
    /// Tells which path a stream entry comes from: PlayItem for the main path, and the three
    /// Subpath values for sub-paths.
    /// </summary>
    public enum StreamType
        {
            Reserved = 0x00,
            PlayItem = 0x01,
            Subpath1 = 0x02,
            Subpath2 = 0x03,
            Subpath3 = 0x04
        }

        public enum VideoFormat : byte
        {
            Reserved = 0x00,
            i480 = 0x01,
            i576 = 0x02,
            p480 = 0x03,
            i1080 = 0x04,
            p720 = 0x05,
            p1080 = 0x06,
            p576 = 0x07
        }

        public enum AspectRatio : byte // 4 bits
        {
            Reserved = 0x00,
            ar4_3 = 0x02,
            ar16_9 = 0x03,
            ar2_21 = 0x04
        }

        /// <summary>
        /// DD_AC3_PLUS and DTS_HD_SECONDARY carry the secondary audio codes 0xA1 and 0xA2, which
        /// the muxer codec mapping sends as A_AC3 and A_DTS.
        /// </summary>
        public enum CodingType : byte
        {
            MPEG_1_VIDEO = 0x01,
            MPEG_2_VIDEO = 0x02,
            MPEG_1_AUDIO = 0x03,
            MPEG_2_AUDIO = 0x04,
            LPCM = 0x80,
            AC3 = 0x81, //Dolby
            DTS = 0x82,
            TRUE_HD = 0x83,
            AC3_PLUS = 0x84, //Equal to DD AC3
            DTS_HD = 0x85,
            DTS_HD_MASTER = 0x86, //Master Audio
            DD_AC3_PLUS = 0xA1, //Secondary audio codes for Dolby AC3 Plus
            DTS_HD_SECONDARY = 0xA2, //Secondary audio codes for DTS HD
            VC_1 = 0xEA,
            H_264 = 0x1b, // MPEG-4 AVC: Used when mux a H264 file in the m2ts
            PG = 0x90, //Presentation Graphics (subtitle)
            IG = 0x91, //Interactive Graphics
            TEXT_SUBTITLE = 0x92 //Text Subtitle
        }

        /// <summary>
        /// Every value fits in the 4 bits noted, the largest being 0x0E.
        /// </summary>
        public enum SampleRate : byte // 4 bits
        {
            Reserved = 0x00,
            ar48 = 0x01,
            ar96 = 0x04,
            ar192 = 0x05,
            ar48_192 = 0x0C,
            ar48_96 = 0x0E
        }

        /// <summary>
        /// Values are codes, not channel counts: Multi is 6 and Combo is 12.
        /// </summary>
        public enum AudioPresentation : byte // 4 bits
        {
            Reserved = 0x00,
            Mono = 0x01,
            DualMono = 0x02,
            Stereo = 0x03,
            Multi = 0x06, //More than 2 audio channels are present
            Combo = 0x0C
        }

        public enum StillMode
        {
            No = 0x00,
            LimitedTime = 0x01,
            UnlimitedTime = 0x02
        }

        /// <summary>
        /// Stored in a whole byte; a value outside 0 to 6 still casts but matches no member.
        /// </summary>
        public enum ApplicationType : byte // 1 byte
        {
            Reserved = 0x00,
            Movie = 0x01,
            SlideShow = 0x02,
            MainPathSlideShow = 0x03,
            SubPathSlideShow = 0x04,
            SubPathIG = 0x05,
            SubPathTextSubtitle = 0x06
        }
        
        public enum CharacterCode : byte // 1 byte - Identify extension character set
        {
            Reserved = 0x00,
            UTF8 = 0x01,
            UTF16 = 0x02,
            Shift_JIS = 0x03,
            KSC_5601_1987 = 0x04,
            GB18030_200 = 0x05,
            GB2312 = 0x06,
            BIG5 = 0x07
        }

        /// <summary>
        /// Each member is a single distinct bit from 0x01 up to 0x1000000, so masks combine with |,
        /// e.g. play | stop is 0x40 | 0x80 = 0xC0, and a bit is tested with &amp;.
        /// </summary>
        [Flags]
        public enum UOMask : ulong
        {
            chapter_search = 0x01,
            time_search = 0x02,
            skip_to_next_point = 0x04,
            skip_back_to_previous_point = 0x08,
            forward_play = 0x010,
            backward_play = 0x20,
            play = 0x40,
            stop = 0x80,
            pause_on = 0x100,
            pause_off = 0x200,
            still_off = 0x400,
            resume = 0x800,
            move_up_selected_button = 0x1000,
            move_down_selected_button = 0x2000,
            move_left_selected_button = 0x4000,
            move_right_selected_button = 0x8000,
            select_button = 0x10000,
            activate_and_activate = 0x20000,
            select_and_activate = 0x40000,
            audio_change = 0x80000,
            PG_textST_change = 0x100000,
            angle_change = 0x200000,
            popup_on = 0x400000,
            popup_off = 0x800000,
            select_menu_language = 0x1000000
        }

        /// <summary>
        /// Chooses between reading the disc as ordinary files or through a UDF image.
        /// </summary>
        public enum BluRayVideoIOMode
        {
            File,
            UDF
        }

        public enum BlurayCopyJobMode
        {
            MovieOnly,
            Episodic,
            EntireDisc
        }

        /// <summary>
        /// No explicit values, so BD50 is 0 and HardDrive is 4.
        /// </summary>
        public enum BlurayCopyJobSize
        {
            BD50,
            BD25,
            DVD9,
            DVD5,
            HardDrive
        }
}
