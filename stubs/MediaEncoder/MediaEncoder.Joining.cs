// Stand-in for the native media engine ValleTec.Encoder.MediaEncoder: the frame-level members that
// 005's DecoderChain joins clips with (the secondary and transition frame queues, the audio FIFO
// and mixing, start caps, audio padding at a clip change and transitions). They work on the
// in-memory decoded frames; every transition type is one plain cross-fade of the two clips.
using System;

namespace ValleTec.Encoder
{
    public partial class MediaEncoder
    {
        private readonly FrameQueue m_SecondaryAudioQueue = new FrameQueue();
        private readonly FrameQueue m_TransitionVideoQueue = new FrameQueue();
        private string m_TransitionGuid;
        private int m_TransitionFrames;
        private int m_TransitionFrame;

        /// <summary>
        /// Stored frames of the background audio, waiting to be mixed or muxed in.
        /// </summary>
        public FrameQueue SecondaryAudioQueue
        {
            get { return m_SecondaryAudioQueue; }
        }

        /// <summary>
        /// Stored video frames of the outgoing clip of a transition; ApplyTransition takes them
        /// before it decodes new ones.
        /// </summary>
        public FrameQueue TransitionVideoQueue
        {
            get { return m_TransitionVideoQueue; }
        }

        public bool DeleteStoredFrame(string id)
        {
            return id != null && m_StoredFrames.Remove(id);
        }

        public int GetCurrentFrameDataSize()
        {
            return m_CurrentFrame != null && m_CurrentFrame.Data != null ? m_CurrentFrame.Data.Length : 0;
        }

        public double GetCurrentFrameNextSeconds()
        {
            return m_CurrentFrame != null ? m_CurrentFrame.NextSeconds : -1;
        }

        /// <summary>
        /// Sets the current frame's PTS only; its next PTS stays as decoded.
        /// </summary>
        public void SetCurrentFramePTS(ulong pts)
        {
            if (m_CurrentFrame != null)
                m_CurrentFrame.PTS = pts;
        }

        /// <summary>
        /// Sets the current frame's time only; its next time stays as decoded.
        /// </summary>
        public void SetCurrentFrameSeconds(double seconds)
        {
            if (m_CurrentFrame != null)
                m_CurrentFrame.Seconds = seconds;
        }

        public void SetCurrentFrameNewStream(bool newStream)
        {
            if (m_CurrentFrame != null)
                m_CurrentFrame.NewStream = newStream;
        }

        /// <summary>
        /// Changes what the current frame counts as; a frame that is neither video nor audio is
        /// not encoded.
        /// </summary>
        public void SetCurrentFrameToNewFrameType(FrameType type)
        {
            if (m_CurrentFrame != null)
                m_CurrentFrame.Type = type;
        }

        /// <summary>
        /// Microseconds, the engine's PTS unit.
        /// </summary>
        public ulong ConvertVideoSecondsToPTS(double seconds)
        {
            return (ulong)Math.Max(0, Math.Round(seconds * 1000000.0));
        }

        /// <summary>
        /// Makes the point the decoder started at (its trim start) time zero of the frames it gives
        /// from now on.
        /// </summary>
        public bool AddDecoderStartCap(string guid)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder == null)
                return false;
            decoder.CapSeconds = decoder.StartSeconds;
            return true;
        }

        /// <summary>
        /// Puts pts microseconds of silence before the decoder's next audio.
        /// </summary>
        public bool AddDecoderAudio(string guid, long pts)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder == null)
                return false;
            decoder.ShiftAudio(pts);
            return true;
        }

        /// <summary>
        /// Drops pts microseconds from the front of the decoder's next audio.
        /// </summary>
        public bool RemoveDecoderAudio(string guid, long pts)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder == null)
                return false;
            decoder.ShiftAudio(-pts);
            return true;
        }

        private bool CurrentIsAudio()
        {
            if (m_CurrentFrame == null || m_CurrentFrame.Type != FrameType.AudioFrame || m_CurrentFrame.Data == null)
            {
                LastError = "The current frame is not audio.";
                return false;
            }
            return true;
        }

        public bool WriteCurrentFrameToFifo(FifoWrapper fifo)
        {
            if (!CurrentIsAudio())
                return false;
            fifo.Write(m_CurrentFrame.Data, 0, m_CurrentFrame.Data.Length);
            return true;
        }

        /// <summary>
        /// Keeps the first bytes of the current audio frame (whole samples) and writes the rest to
        /// the FIFO; the frame's next time moves to its new end.
        /// </summary>
        public bool WritePartOfCurrentFrameToFifo(FifoWrapper fifo, int bytes)
        {
            if (!CurrentIsAudio())
                return false;
            MediaFrame frame = m_CurrentFrame;
            int sampleBytes = 2 * frame.Channels;
            bytes = Math.Max(0, Math.Min(frame.Data.Length, bytes - bytes % sampleBytes));
            fifo.Write(frame.Data, bytes, frame.Data.Length - bytes);
            Array.Resize(ref frame.Data, bytes);
            double seconds = (double)(bytes / sampleBytes) / frame.SampleRate;
            frame.NextSeconds = frame.Seconds + seconds;
            frame.NextPTS = frame.PTS + ConvertVideoSecondsToPTS(seconds);
            return true;
        }

        /// <summary>
        /// Makes the FIFO's audio (all of it) an audio frame of the decoder's format in the
        /// current frame.
        /// </summary>
        public bool CreateAudioFrameFifoInCurrentFrame(string guid, FifoWrapper fifo, ulong pts, bool newStream)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder == null)
                return false;
            if (!decoder.HasAudio)
            {
                LastError = "The decoder has no audio.";
                return false;
            }
            int sampleBytes = 2 * decoder.Channels;
            var frame = new MediaFrame();
            frame.Type = FrameType.AudioFrame;
            frame.SampleRate = decoder.SampleRate;
            frame.Channels = decoder.Channels;
            frame.Data = new byte[fifo.FifoSize() - fifo.FifoSize() % sampleBytes];
            fifo.Read(frame.Data, frame.Data.Length);
            double seconds = (double)(frame.Data.Length / sampleBytes) / frame.SampleRate;
            frame.DecoderGuid = guid;
            frame.NewStream = newStream;
            frame.PTS = pts;
            frame.Seconds = pts / 1000000.0;
            frame.NextPTS = pts + ConvertVideoSecondsToPTS(seconds);
            frame.NextSeconds = frame.Seconds + seconds;
            m_CurrentFrame = frame;
            return true;
        }

        /// <summary>
        /// Mixes the FIFO's next audio into the current audio frame, sample by sample:
        /// current * currentWeight + FIFO * fifoWeight. Where the FIFO runs short the frame's own
        /// samples stay as they are.
        /// </summary>
        public MixAudioReturn MixAudio(FifoWrapper fifo, double currentWeight, double fifoWeight)
        {
            if (!CurrentIsAudio())
                return MixAudioReturn.Fail;
            byte[] data = m_CurrentFrame.Data;
            int sampleBytes = 2 * m_CurrentFrame.Channels;
            int size = Math.Min(data.Length, fifo.FifoSize());
            size -= size % sampleBytes;
            byte[] other = new byte[size];
            fifo.Read(other, size);
            for (int i = 0; i + 1 < size; i += 2)
            {
                double mixed = (short)(data[i] | data[i + 1] << 8) * currentWeight + (short)(other[i] | other[i + 1] << 8) * fifoWeight;
                short sample = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(mixed)));
                data[i] = (byte)sample;
                data[i + 1] = (byte)(sample >> 8);
            }
            return MixAudioReturn.OK;
        }

        /// <summary>
        /// Starts a transition out of the decoder's clip, over seconds of video.
        /// </summary>
        public bool BeginTransition(string guid, TransitionType type, double seconds)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder == null)
                return false;
            m_TransitionGuid = guid;
            m_TransitionFrames = decoder.HasVideo ? (int)Math.Round(seconds * decoder.RateNumerator / decoder.RateDenominator) : 0;
            m_TransitionFrame = 0;
            return true;
        }

        /// <summary>
        /// Blends the outgoing clip's next video frame (a stored one of TransitionVideoQueue, else
        /// decoded from the decoder; its audio on the way goes to the FIFO) into the current video
        /// frame of the incoming clip, which weighs more with every frame. Done at the last frame
        /// of the transition or when the outgoing clip has no more video.
        /// </summary>
        public TransitionReturn ApplyTransition(string guid, FifoWrapper fifo)
        {
            if (m_TransitionGuid == null)
            {
                LastError = "No transition was begun.";
                return TransitionReturn.Fail;
            }
            if (m_CurrentFrame == null || m_CurrentFrame.Type != FrameType.VideoFrame)
            {
                LastError = "The current frame is not video.";
                return TransitionReturn.Fail;
            }
            MediaFrame outgoing = null;
            if (m_TransitionVideoQueue.Count > 0)
            {
                FrameInfo info = m_TransitionVideoQueue.Dequeue();
                if (m_StoredFrames.TryGetValue(info.ID, out outgoing))
                    m_StoredFrames.Remove(info.ID);
            }
            else
            {
                EngineDecoder decoder = GetDecoder(guid);
                if (decoder == null)
                    return TransitionReturn.Fail;
                MediaFrame frame;
                while (decoder.Next(out frame))
                {
                    if (frame.Type == FrameType.VideoFrame)
                    {
                        outgoing = frame;
                        break;
                    }
                    if (frame.Type == FrameType.AudioFrame)
                        fifo.Write(frame.Data, 0, frame.Data.Length);
                }
                if (outgoing == null && !decoder.IsEOF)
                {
                    LastError = decoder.LastError;
                    return TransitionReturn.Fail;
                }
            }
            m_TransitionFrame++;
            if (outgoing != null && outgoing.Data.Length == m_CurrentFrame.Data.Length)
            {
                double weight = Math.Min(1.0, (double)m_TransitionFrame / (m_TransitionFrames + 1));
                byte[] data = m_CurrentFrame.Data;
                for (int i = 0; i < data.Length; i++)
                    data[i] = (byte)Math.Round(outgoing.Data[i] + (data[i] - outgoing.Data[i]) * weight);
            }
            return outgoing == null || m_TransitionFrame >= m_TransitionFrames ? TransitionReturn.OKTransitionDone : TransitionReturn.OK;
        }

        public void EndTransition()
        {
            m_TransitionGuid = null;
            m_TransitionFrames = 0;
            m_TransitionFrame = 0;
        }
    }
}
