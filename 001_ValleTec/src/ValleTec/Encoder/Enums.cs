namespace ValleTec.Encoder
{
    /// <summary>
    /// Pixel layout of decoded video frames. NULL leaves the engine's default (planar YUV 4:2:0);
    /// RGB24 gives packed 24-bit pixels in the B, G, R byte order bitmaps use.
    /// </summary>
    public enum MediaPixelFormat
    {
        NULL,
        YUV420P,
        RGB24
    }

    /// <summary>
    /// What the engine's current frame holds.
    /// </summary>
    public enum FrameType
    {
        None,
        VideoFrame,
        AudioFrame,
        WillBecomeAudio
    }

    /// <summary>
    /// How one clip passes into the next.
    /// </summary>
    public enum TransitionType
    {
        None,
        Cut
    }

    /// <summary>
    /// What ApplyTransition did with the current frame: failed, blended it, or blended the last
    /// frame of the transition.
    /// </summary>
    public enum TransitionReturn
    {
        Fail,
        OK,
        OKTransitionDone
    }

    /// <summary>
    /// Whether MixAudio mixed the audio FIFO into the current audio frame.
    /// </summary>
    public enum MixAudioReturn
    {
        Fail,
        OK
    }

    public enum ManagedOverlayAnimationIn
    {
        AnimIn_None
    }

    public enum ManagedOverlayAnimationOut
    {
        AnimOut_None
    }
}
