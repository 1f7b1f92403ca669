/*
 * Describes one decoder input for a MediaEncoder and drives it through that encoder: it registers
 * itself, decodes and seeks, and reports progress and widescreen status. Every call into the
 * encoder is keyed by GuidID, which the constructor sets to a new GUID, so several decoders can
 * share one encoder and its PrimaryVideoQueue. DecodeFrame hands back frames already queued for
 * this decoder before it decodes new ones. fillGap pads a start gap with blank frames,
 * re-timestamps them and shifts the decoder's PTS offsets, then zeroes its own counters.
 */
using System;
using ValleTec.Core;
using ValleTec.Encoder;
using ValleTec.Encoding.MediaPlayer;

namespace ValleTec.Encoding
{
    public class ManagedDecoderSettings : DecoderSettings, IDecoderInterface
    {
        /// <summary>
        /// Progress is measured in pseudo-bytes: seconds times this constant, so 10 seconds gives
        /// 1,310,720. Current and total progress use the same factor, so their ratio equals the
        /// ratio of the two times.
        /// </summary>
        private const int FAKE_BITRATE = 131072;

        public Encoder.TransitionType Transition { get; set; }
        public TimeSpan TransitionDuration { get; set; }
        public bool InTransition { get; set; }

        /// <summary>
        /// Judged from OutputVideoSize, not the display size, so the result depends on
        /// ValidateSettings having copied the display size into an output size that is still 0x0.
        /// </summary>
        public virtual bool IsWidescreen
        {
            get
            {
                return ValleTec.Core.VideoInfo.IsResolutionWidescreen(
                    new System.Windows.Size((double)OutputVideoSize.Width,
                                            (double)OutputVideoSize.Height));
            }
        }

        public virtual double TotalSeekUnits { get; set; }
        public virtual double CurrentSeekUnits { get; set; }
        public virtual SeekUnit MediaSeekUnit { get; set; }

        public bool IsEOF { get; set; }

        public double AudioMixRatio { get; set; }

        /// <summary>
        /// HasAudio and HasVideo hold no state of their own; they are inverted views of IgnoreAudio
        /// and IgnoreVideo.
        /// </summary>
        public bool HasAudio
        {
            get
            {
                return !IgnoreAudio;
            }
            set
            {
                IgnoreAudio = !value;
            }
        }
        public bool HasVideo
        {
            get
            {
                return !IgnoreVideo;
            }
            set
            {
                IgnoreVideo = !value;
            }
        }
        /// <summary>
        /// These count the frames fillGap has put on the shared PrimaryVideoQueue during one gap
        /// fill; the total tells the re-timestamp loop how many entries at the queue's tail to
        /// rewrite.
        /// </summary>
        private int m_NumberOfFramesQueuedForDiscontinuity;
        private int m_NumberOfVideoFramesQueuedForDiscontinuity;
        private int m_NumberOfAudioFramesQueuedForDiscontinuity;
        /// <summary>
        /// Added into the audio length fillGap uses for its offset shift, and zeroed together with
        /// the frame counters.
        /// </summary>
        private long m_TotalPTSDurationOfQueuedAudio; //We need to track this value for updating subtitle position

        /// <summary>
        /// Added to the last good PTS values to get the first timestamp fillGap writes, and
        /// subtracted again when only the start cap offsets are set.
        /// </summary>
        private ulong m_VideoPTSOffset;
        private ulong m_AudioPTSOffset;

        /// <summary>
        /// Output size starts at 0x0, which is the case ValidateSettings replaces with the display
        /// size. The frame rate defaults to 30000/1001, about 29.97 fps.
        /// </summary>
        public ManagedDecoderSettings()
        {
            GuidID = Guid.NewGuid().ToString();
            ProtocolName = "file";

            OutputAudioChannels = 0;
            OutputAudioSampleRate = 0;
            OutputVideoSize = new Resolution(0, 0);

            FrameRateNumerator = 30000;
            FrameRateDenominator = 1001;
            
            Duration = TimeSpan.FromSeconds(0);

            TotalSeekUnits = 0.0;
            MediaSeekUnit = SeekUnit.Time;

            Transition = TransitionType.Cut;
            InTransition = false;

            IsEOF = false;

            AudioMixRatio = 0.95;
        }

        /// <summary>
        /// Fills in a gap between when video starts and audio starts, or if the audio is too long video will
        /// have black frame created to fill that
        /// </summary>
        private void fillGap(MediaEncoder mixedEncoder, long lastGoodVideoPTS, long lastGoodAudioPTS, long newVideoPTS, long newAudioPTS)
        {
            FrameInfo frameInfo = null;
            bool resultValue = false;

            // Each stream's gap runs from its last good PTS to its new PTS; the video gap is also
            // kept as maxPTSDiff for the audio adjustment below.
            long maxPTSDiff = newVideoPTS - lastGoodVideoPTS;

            long badVideoPTSDiff = maxPTSDiff;
            long badAudioPTSDiff = newAudioPTS - lastGoodAudioPTS;

            // One video frame's duration in PTS units, as reported by the encoder for this
            // decoder.
            long ptsIncrement = (long)mixedEncoder.GetVideoDecoderPTSIncrement(GuidID);

            //Fill Start Missing Video
            if (badVideoPTSDiff > badAudioPTSDiff)
            {
                // Only the part of the video gap beyond the audio gap is filled, rounded up to
                // whole frames. Example: video gap 100000, audio gap 40000, increment 33367: 60000
                // / 33367 is 1 with remainder 26633, so 2 frames, and badVideoPTSDiff becomes
                // 66734.
                long numVideoFrames = (badVideoPTSDiff - badAudioPTSDiff) / ptsIncrement;
                if (((badVideoPTSDiff - badAudioPTSDiff) % ptsIncrement) > 0)
                {
                    numVideoFrames++; //Always round up
                }

                badVideoPTSDiff = (long)(numVideoFrames * ptsIncrement);

                Logger.WriteLine("Start Cap.  Video Frames being added: {0}", numVideoFrames);

                // Each blank frame is created in the encoder's current frame, stored, tagged with
                // this decoder's GuidID so DecodeFrame returns it only to this decoder, enqueued,
                // and counted; any failure throws with the encoder's LastError appended.
                for (int i = 0; i < numVideoFrames; i++)
                {
                    //We need to create a blank video frame
                    if (!mixedEncoder.CreateBlankVideoFrameInCurrentFrame(GuidID, 0, 0.0, true))
                    {
                        throw new Exception(Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOCREATECAPVIDEO") + mixedEncoder.LastError);
                    }

                    frameInfo = mixedEncoder.StoreCurrentFrame(false, true);
                    if (frameInfo == null)
                    {
                        throw new Exception(Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOSTORECAPVIDEO") + mixedEncoder.LastError);
                    }

                    frameInfo.DecoderGuid = GuidID;

                    mixedEncoder.PrimaryVideoQueue.Enqueue(frameInfo);

                    m_NumberOfFramesQueuedForDiscontinuity++;
                    m_NumberOfVideoFramesQueuedForDiscontinuity++;
                }
            }
            else
            {
                // When the video gap is not larger than the audio gap, no video is added and the
                // audio formula below reduces to the audio gap minus the video gap.
                badVideoPTSDiff = 0;
            }

            long badPTSDiff = 0;
            //We need to do some alterations if there is a purposeful video gap, 
            //otherwise frame times will jump randomly during this process.
            badAudioPTSDiff = badVideoPTSDiff - maxPTSDiff + badAudioPTSDiff;

            if (badAudioPTSDiff > 0)
            {
                //Fill Start Missing Audio
                while ((badPTSDiff + 1000000) < badAudioPTSDiff)
                {
                    if (!mixedEncoder.CreateBlankAudioFrameInCurrentFrame(GuidID, 0, (double)0, 1, true))
                    {
                        throw new Exception(Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOCREATECAPAUDIO") + mixedEncoder.LastError);
                    }

                    ulong pts = mixedEncoder.GetCurrentFramePTS();
                    ulong nextPTS = mixedEncoder.GetCurrentFrameNextPTS();

                    frameInfo = mixedEncoder.StoreCurrentFrame(false, true);
                    if (frameInfo == null)
                    {
                        throw new Exception(Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOSTORECAPAUDIO") + mixedEncoder.LastError);
                    }

                    frameInfo.DecoderGuid = GuidID;

                    // Audio frames go on the same PrimaryVideoQueue as video; the re-timestamp
                    // loop tells them apart by frame type.
                    mixedEncoder.PrimaryVideoQueue.Enqueue(frameInfo);

                    badPTSDiff += 1000000;

                    m_NumberOfFramesQueuedForDiscontinuity++;
                    m_NumberOfAudioFramesQueuedForDiscontinuity++;
                }

                long remainingPTSDiff = badAudioPTSDiff - badPTSDiff;

                //We need some padding audio
                if (badPTSDiff < badAudioPTSDiff)
                {
                    // The remainder becomes one blank audio frame of that many seconds, e.g.
                    // 500,000 gives 0.5.
                    double paddingDuration = (double)remainingPTSDiff / 1000000.00;

                    if (mixedEncoder.CreateBlankAudioFrameInCurrentFrame(GuidID, 0, (double)0, paddingDuration, true))
                    {
                        ulong pts = mixedEncoder.GetCurrentFramePTS();
                        ulong nextPTS = mixedEncoder.GetCurrentFrameNextPTS();

                        frameInfo = mixedEncoder.StoreCurrentFrame(false, true);
                        if (frameInfo == null)
                        {
                            throw new Exception(Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOSTORECAPAUDIO") + mixedEncoder.LastError);
                        }

                        frameInfo.DecoderGuid = GuidID;

                        mixedEncoder.PrimaryVideoQueue.Enqueue(frameInfo);

                        m_NumberOfFramesQueuedForDiscontinuity++;
                        m_NumberOfAudioFramesQueuedForDiscontinuity++;

                        badPTSDiff += remainingPTSDiff;
                    }
                    else
                    {
                        // If the encoder rejects the padding only because it is too small, the gap
                        // is left unpadded and badPTSDiff is not increased; any other failure
                        // throws.
                        if (mixedEncoder.LastError != Lang.GetText("TEXT_MIXEDENCODER_ERROR_AUDIOSIZECAPTOOSMALL"))
                        {
                            throw new Exception(Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOCREATECAPAUDIO") + mixedEncoder.LastError);
                        }
                    }
                }
            }

            Logger.WriteLine("Start Cap.  Audio seconds being added: {0}.  In PTS time: {1}", badPTSDiff / 1000000.00, badPTSDiff);

            //Now re-timestamp everything in the current queue to match the offsets

            long badVideoLength = (long)(lastGoodVideoPTS + (m_NumberOfVideoFramesQueuedForDiscontinuity * ptsIncrement)) - newVideoPTS;
            // badVideoLength and badAudioLength measure where each stream now ends, after padding,
            // relative to its new PTS. In the example, with the last good video PTS at 0: 2 ×
            // 33367 - 100000 = -33266. These values are later added to the decoder offsets.
            long badAudioLength = (long)(lastGoodAudioPTS + badPTSDiff + m_TotalPTSDurationOfQueuedAudio) - newAudioPTS;

            // The first rewritten video frame starts at the last good PTS plus the stored offset,
            // and each following frame advances by one increment; audio starts from its own base
            // and advances by each frame's length.
            long baseVideoPTS = lastGoodVideoPTS + (long)m_VideoPTSOffset;
            ulong nextVideoPTS = (ulong)(baseVideoPTS + ptsIncrement);

            long baseAudioPTS = lastGoodAudioPTS + (long)m_AudioPTSOffset;
            ulong nextAudioPTS = (ulong)(baseAudioPTS);

            // Only the tail entries counted during this fill are rewritten; earlier queue entries
            // keep their timestamps.
            for (int i = mixedEncoder.PrimaryVideoQueue.Count - m_NumberOfFramesQueuedForDiscontinuity;
                i < mixedEncoder.PrimaryVideoQueue.Count; i++)
            {
                frameInfo = mixedEncoder.PrimaryVideoQueue[i];
                //Load the stored frame

                resultValue = mixedEncoder.LoadStoredFrame(frameInfo.ID, false);

                // A frame that cannot be reloaded is skipped without advancing the running PTS, so
                // the next frame of that type takes its slot.
                if (resultValue == false)
                {
                    Logger.WriteLine("During Start Cap we were unable to load a stored frame to update timestamps.");
                    continue;
                }

                FrameType type = mixedEncoder.GetCurrentFrameType();

                if (type == FrameType.VideoFrame)
                {
                    double pts = (double)baseVideoPTS / 1000000.00;
                    double nextPTS = (double)nextVideoPTS / 1000000.00;

                    mixedEncoder.SetCurrentFrameAllTimestamps(
                        (ulong)baseVideoPTS, pts, nextVideoPTS, nextPTS);

                    baseVideoPTS = (long)nextVideoPTS;
                    nextVideoPTS = (ulong)(baseVideoPTS + ptsIncrement);
                }
                else if (type == FrameType.AudioFrame)
                {
                    // Each audio frame keeps its own duration, so one-second frames and the
                    // shorter padding frame advance the base by different amounts.
                    ulong audioLength = mixedEncoder.GetCurrentFrameNextPTS() - mixedEncoder.GetCurrentFramePTS();

                    nextAudioPTS = (ulong)(baseAudioPTS + (long)audioLength);

                    double pts = (double)baseAudioPTS / 1000000.00;
                    double nextPTS = (float)nextAudioPTS / 1000000.0f;

                    mixedEncoder.SetCurrentFrameAllTimestamps(
                        (ulong)baseAudioPTS, pts, nextAudioPTS, nextPTS);

                    baseAudioPTS += (long)audioLength;
                }
            }

            //Reset all the buffer regulators
            m_NumberOfFramesQueuedForDiscontinuity = 0;
            // Zeroing the counters makes the next gap fill count only the frames it adds itself.
            m_NumberOfVideoFramesQueuedForDiscontinuity = 0;
            m_NumberOfAudioFramesQueuedForDiscontinuity = 0;
            m_TotalPTSDurationOfQueuedAudio = 0;

            double trimStartSeconds = 0;

            // TrimStartTime is nullable; when it is unset, trimming counts as starting at zero
            // seconds.
            if (TrimStartTime != null)
            {
                trimStartSeconds = TrimStartTime.Value.TotalSeconds;
            }

            //Fix the offsets
            if (TrimStartByte <= 0 && trimStartSeconds == 0) //Don't update the offsets if we are starting in the middle of the file
            {
                // Starting from the file's beginning, the encoder's current video, audio and
                // subtitle offsets are shifted by the lengths computed above, and the start cap
                // offsets take the same values.
                long newVideoOffset = mixedEncoder.GetDecoderVideoPTSOffset(GuidID);
                long newAudioOffset = mixedEncoder.GetDecoderAudioPTSOffset(GuidID);
                long newSubtitleOffset = mixedEncoder.GetDecoderSubtitlePTSOffset(GuidID);

                newVideoOffset += badVideoLength;
                newAudioOffset += badAudioLength;
                newSubtitleOffset += badVideoLength;

                Logger.WriteLine("New Video offset: {0}", newVideoOffset);
                Logger.WriteLine("New Audio offset: {0}", newAudioOffset);

                mixedEncoder.SetDecoderVideoPTSOffset(GuidID, newVideoOffset);
                mixedEncoder.SetDecoderSubtitlePTSOffset(GuidID, newVideoOffset);
                mixedEncoder.SetDecoderAudioPTSOffset(GuidID, newAudioOffset);

                mixedEncoder.SetDecoderVideoStartCapOffset(GuidID, newVideoOffset);
                mixedEncoder.SetDecoderAudioStartCapOffset(GuidID, newAudioOffset);
            }
            else
            {
                // When starting mid-file, the PTS offsets are left unchanged and only the start
                // cap offsets move, to the running PTS after the last rewritten frame minus the
                // stored offset.
                Logger.WriteLine("New Video start cap offset: {0}", baseVideoPTS);
                Logger.WriteLine("New Audio start cap offset: {0}", baseAudioPTS);

                mixedEncoder.SetDecoderVideoStartCapOffset(GuidID, baseVideoPTS - (long)m_VideoPTSOffset);
                mixedEncoder.SetDecoderAudioStartCapOffset(GuidID, baseAudioPTS - (long)m_AudioPTSOffset);
            }
            //We don't want a gap at the end, so we reset this when we have detected a gap
            mixedEncoder.SetDecoderVideoNextPTSOffset(GuidID, 0);
            mixedEncoder.SetDecoderAudioNextPTSOffset(GuidID, 0);
            // The subtitle next-PTS offset is cleared together with video and audio.
            mixedEncoder.SetDecoderSubtitleNextPTSOffset(GuidID, 0);

            //Reset the PTS check values so we don't clobber lastDemuxerPTS and spawn the whole process again

            mixedEncoder.ResetDecoderPTSCorrection(GuidID);
        }

        public virtual long GetCurrentProgressBytes(TimeSpan currentFrameTime)
        {
            // A frame time of 2.5 seconds gives 327,680.
            return (long)(currentFrameTime.TotalSeconds * FAKE_BITRATE);
        }

        public virtual long GetTotalProgressBytes()
        {
            // With the constructor's zero Duration, the total is 0 until a caller sets a duration.
            return (long)(Duration.TotalSeconds * FAKE_BITRATE);
        }

        public void LogInfo()
        {
            Logger.WriteHeader("Decoder Settings");

            Logger.WriteLine("Input Source: {0}", GuidID);
            Logger.WriteLine("");

            Logger.WriteLine("Ignore Video: {0}", IgnoreVideo);
            Logger.WriteLine("Deinterlace: {0}", DeInterlace);
            Logger.WriteLine("Fast Decode: {0}", FastDecode);
            Logger.WriteLine("Stretch Video: {0}", StretchVideo);
            Logger.WriteLine("Display Resolution: {0}x{1}", DisplayVideoSize.Width, DisplayVideoSize.Height);
            Logger.WriteLine("Output Resolution: {0}x{1}", OutputVideoSize.Width, OutputVideoSize.Height);
            Logger.WriteLine("Frame Rate:{0}/{1}", FrameRateDenominator, FrameRateNumerator);
            Logger.WriteLine("");

            Logger.WriteLine("Ignore Audio: {0}", IgnoreAudio);
            Logger.WriteLine("Audio ID: {0}", AudioStreamID);
            Logger.WriteLine("Audio Index: {0}", AudioStreamIndex);
            Logger.WriteLine("Output Audio Channels: {0}", OutputAudioChannels);
            Logger.WriteLine("");

            Logger.WriteFooter("Decoder Settings");
        }

        public void ValidateSettings()
        {
            // Only a size whose width and height are both zero or less counts as unset; a size
            // with a single zero dimension is kept as it is.
            if (OutputVideoSize.Width <= 0 && OutputVideoSize.Height <= 0)
            {
                OutputVideoSize = new Resolution(DisplayVideoSize.Width, DisplayVideoSize.Height);
            }
        }

        public TimeSpan GetDecodedFrameTime(MediaEncoder mixedEncoder)
        {
            double result = mixedEncoder.GetCurrentFrameTime(GuidID);

            // A negative time from the encoder is reported as zero.
            if (result >= 0)
                return TimeSpan.FromSeconds(result);

            else
                return TimeSpan.Zero;
        }

        public bool DecodeFrame(MediaEncoder mixedEncoder)
        {
            // Frames queued by fillGap are served first, in queue order, one per call and only
            // those tagged with this GuidID; the frame is loaded into the encoder's current frame
            // and removed from the queue, and no new frame is decoded.
            if (mixedEncoder.PrimaryVideoQueue.Count > 0)
            {
                for (int i = 0; i < mixedEncoder.PrimaryVideoQueue.Count; i++)
                {
                    if (mixedEncoder.PrimaryVideoQueue[i].DecoderGuid != GuidID)
                        continue;

                    FrameInfo p = mixedEncoder.PrimaryVideoQueue[i];

                    if (mixedEncoder.LoadStoredFrame(p.ID, true) == false)
                        throw new Exception(Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOLOADAUDIOINTOFRAME"));

                    mixedEncoder.PrimaryVideoQueue.RemoveAt(i);
                    return true;
                }
            }

            bool result = mixedEncoder.DecodeFrame(GuidID);

            // IsEOF is set only when the encoder confirms end of file; other decode failures
            // return false and leave IsEOF unchanged.
            if (result == false)
            {
                if (mixedEncoder.IsDecoderEOF(GuidID))
                {
                    IsEOF = true; //I know we should have an EOS but we track our own EOF to prepare for 
                                  //disk flushes
                }
            }

            return result;
        }

        public void LoadDecoders(MediaEncoder mixedEncoder)
        {
            // The encoder receives this settings object itself; a failure throws with the
            // encoder's LastError.
            bool result = mixedEncoder.AddDecoder(this);

            if (result == false)
                throw new Exception(string.Format(Lang.GetText("TEXT_ENCODING_ERROR_DECODEROPEN"), mixedEncoder.LastError, ""));
        }

        public bool SetPosition(MediaEncoder mixedEncoder, TimeSpan positionSeconds)
        {
            // Returns the encoder's own success result for a seek by time in seconds.
            return mixedEncoder.DecoderSetPosition(GuidID, positionSeconds.TotalSeconds);
        }

        public bool SetPosition(MediaEncoder mixedEncoder, ulong bytes)
        {
            // The byte offset is cast to long, and the encoder's result is ignored, so this
            // overload returns true regardless of the outcome.
            mixedEncoder.DecoderSetPosition(GuidID, (long)bytes);
            return true;
        }

        #region IDecoderInterface

        /// <summary>
        /// These explicit interface members forward to the base class properties, so code using
        /// IDecoderInterface reads and writes the same values as code using the class directly.
        /// </summary>
        MediaPixelFormat IDecoderInterface.VideoPixelFormat
        {
            get
            {
                return base.VideoPixelFormat;
            }
            set
            {
                base.VideoPixelFormat = value;
            }
        }

        int IDecoderInterface.FrameRateDenominator
        {
            get
            {
                return base.FrameRateDenominator;
            }
            set
            {
                base.FrameRateDenominator = value;
            }
        }

        int IDecoderInterface.FrameRateNumerator
        {
            get
            {
                return base.FrameRateNumerator;
            }
            set
            {
                base.FrameRateNumerator = value;
            }
        }

        ValleTec.Encoder.Resolution IDecoderInterface.OutputVideoSize
        {
            get
            {
                return base.OutputVideoSize;
            }
            set
            {
                base.OutputVideoSize = value;
            }
        }

        int IDecoderInterface.OutputAudioChannels
        {
            get
            {
                return base.OutputAudioChannels;
            }
            set
            {
                base.OutputAudioChannels = value;
            }
        }

        int IDecoderInterface.OutputAudioSampleRate
        {
            get
            {
                return base.OutputAudioSampleRate;
            }
            set
            {
                base.OutputAudioSampleRate = value;
            }
        }

        TimeSpan IDecoderInterface.Duration
        {
            get
            {
                return base.Duration;
            }
            set
            {
                base.Duration = value;
            }
        }

        #endregion
    }
}
