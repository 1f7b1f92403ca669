/*
 * Declares four serializable enums; Formats and AudioCodecs attach a StringValue attribute to each
 * member carrying its text form, while DecoderState and EncoderCMDOutput are plain member lists
 * with no attached strings.
 */
using System;
using ValleTec.Core;

namespace ValleTec.Encoding
{
    /// <summary>
    /// File formats to be passed as command line arguments
    /// </summary>
    [Serializable]
    public enum Formats
    {
        [StringValue("asf")]
        WindowsMedia,

        [StringValue("flv")]
        FlashVideo,

        [StringValue("vob")]
        VOB,

        [StringValue("dvd")]
        DVD,

        [StringValue("avi")]
        AVI,

        [StringValue("ipod")]
        iPod,

        [StringValue("psp")]
        PSP,

        [StringValue("mp4")]
        MP4,

        [StringValue("matroska")]
        Matroska,

        [StringValue("mov")]
        Quicktime,

        [StringValue("mpeg")]
        Mpeg,

        [StringValue("mpegts")]
        M2TS,

        [StringValue("ntsc")]
        NTSC,

        [StringValue("webm")]
        WebM,

        [StringValue("mp3")]
        MP3AudioOnly,

        [StringValue("ogg")]
        OggVideo,

        [StringValue("wav")]
        WavAudioOnly,

        /// <summary>
        /// Shares the "mp4" string with MP4, so the attached string alone cannot tell these two
        /// members apart.
        /// </summary>
        [StringValue("mp4")]
        M4aAudioOnly,

        [StringValue("flac")]
        FLACAudioOnly,

        [StringValue("h264")]
        H264,

        /// <summary>
        /// Shares the "mpegts" string with M2TS, so these two members map to the same text.
        /// </summary>
        [StringValue("mpegts")]
        HTTPLiveStreaming
    }

    /// <summary>
    /// Audio codecs to be passed as command line arguments
    /// </summary>
    [Serializable]
    public enum AudioCodecs
    {
        [StringValue("")]
        NONE,

        /// <summary>
        /// Each codec member carries the name of the encoder library or codec that is passed on.
        /// </summary>
        [StringValue("libfaac")]
        AAC,

        [StringValue("mp1")]
        MPEG1,

        [StringValue("mp2")]
        MPEG2,

        [StringValue("libmp3lame")]
        MP3,

        [StringValue("ac3_fixed")]
        AC3,

        [StringValue("wmav2")]
        WindowsMediaAudio,

        [StringValue("libvorbis")]
        OggVorbis,

        [StringValue("pcm_s16le")]
        PCM_S16LE,

        [StringValue("flac")]
        FLAC
    }

    [Serializable]
    public enum DecoderState
    {
        /// <summary>
        /// States run in the declared order, so the underlying values are Open 0 through Error 4.
        /// </summary>
        Open,
        Opening,
        Closed,
        Closing,
        Error
    }

    [Serializable]
    public enum EncoderCMDOutput
    {
        h264,
        iOS,
        android,
        blackberry,
        xbox,
        mpeg4,
        divx,
        mp3,
        wav,
        m4a,
        flac
    }
}
