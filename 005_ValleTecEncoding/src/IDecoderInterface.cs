using System;
using ValleTec.Encoder;
using ValleTec.Encoding.MediaPlayer;

namespace ValleTec.Encoding
{
    /// <summary>
    /// A source an encode reads from: one decoder's settings or a chain of them. It loads its
    /// decoders into the engine, decodes frame by frame and reports its position and progress.
    /// </summary>
    public interface IDecoderInterface
    {
        MediaPixelFormat VideoPixelFormat { get; set; }
        int FrameRateNumerator { get; set; }
        int FrameRateDenominator { get; set; }
        Resolution OutputVideoSize { get; set; }
        int OutputAudioChannels { get; set; }
        int OutputAudioSampleRate { get; set; }
        TimeSpan Duration { get; set; }

        bool IsWidescreen { get; }
        bool HasVideo { get; set; }
        bool HasAudio { get; set; }
        bool IsEOF { get; set; }
        double TotalSeekUnits { get; }
        double CurrentSeekUnits { get; }
        SeekUnit MediaSeekUnit { get; set; }

        void ValidateSettings();
        void LoadDecoders(MediaEncoder mixedEncoder);
        bool DecodeFrame(MediaEncoder mixedEncoder);
        bool SetPosition(MediaEncoder mixedEncoder, TimeSpan positionSeconds);
        bool SetPosition(MediaEncoder mixedEncoder, ulong bytes);
        TimeSpan GetDecodedFrameTime(MediaEncoder mixedEncoder);
        long GetCurrentProgressBytes(TimeSpan currentFrameTime);
        long GetTotalProgressBytes();
    }
}
