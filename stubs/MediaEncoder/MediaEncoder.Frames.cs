// Stand-in for the native media engine ValleTec.Encoder.MediaEncoder: the frame-level members
// (stored frames, blank frames, timestamps and decoder PTS offsets) that the decoder settings call.
// They work on the in-memory decoded frames.
using System;
using System.Collections.Generic;

namespace ValleTec.Encoder
{
    public partial class MediaEncoder
    {
        private readonly Dictionary<string, MediaFrame> m_StoredFrames = new Dictionary<string, MediaFrame>();
        private readonly FrameQueue m_PrimaryVideoQueue = new FrameQueue();

        /// <summary>
        /// Stored frames the decoders hand out before they decode new ones.
        /// </summary>
        public FrameQueue PrimaryVideoQueue
        {
            get { return m_PrimaryVideoQueue; }
        }

        /// <summary>
        /// Keeps a copy of the current frame under a new ID. Unless keepCurrent is set the current
        /// frame slot is emptied; copyData stores its own copy of the bytes.
        /// </summary>
        public FrameInfo StoreCurrentFrame(bool keepCurrent, bool copyData)
        {
            if (m_CurrentFrame == null)
            {
                LastError = "There is no current frame to store.";
                return null;
            }
            MediaFrame frame = copyData ? m_CurrentFrame.Clone() : m_CurrentFrame;
            var info = new FrameInfo();
            info.ID = Guid.NewGuid().ToString();
            info.TimeStamp = frame.Seconds;
            info.AudioDataSize = frame.Type == FrameType.AudioFrame && frame.Data != null ? frame.Data.Length : 0;
            info.NewStream = frame.NewStream;
            info.DecoderGuid = frame.DecoderGuid;
            m_StoredFrames[info.ID] = frame;
            if (!keepCurrent)
                m_CurrentFrame = null;
            return info;
        }

        /// <summary>
        /// Makes a stored frame the current frame; remove drops it from the store.
        /// </summary>
        public bool LoadStoredFrame(string id, bool remove)
        {
            MediaFrame frame;
            if (id == null || !m_StoredFrames.TryGetValue(id, out frame))
            {
                LastError = "No stored frame " + id;
                return false;
            }
            if (remove)
                m_StoredFrames.Remove(id);
            m_CurrentFrame = frame;
            return true;
        }

        /// <summary>
        /// Makes a black frame of the decoder's video size the current frame.
        /// </summary>
        public bool CreateBlankVideoFrameInCurrentFrame(string guid, ulong pts, double seconds, bool newStream)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder == null)
                return false;
            if (!decoder.HasVideo)
            {
                LastError = "The decoder has no video.";
                return false;
            }
            var frame = new MediaFrame();
            frame.Type = FrameType.VideoFrame;
            frame.Width = decoder.Width;
            frame.Height = decoder.Height;
            frame.PixelFormat = decoder.PixelFormat;
            frame.Data = new byte[MediaFrame.VideoFrameSize(frame.Width, frame.Height, frame.PixelFormat)];
            if (frame.PixelFormat != MediaPixelFormat.RGB24)
            {
                // Black in YUV: luma 16, both chroma planes at their middle value 128.
                int luma = frame.Width * frame.Height;
                for (int i = 0; i < frame.Data.Length; i++)
                    frame.Data[i] = (byte)(i < luma ? 16 : 128);
            }
            frame.DecoderGuid = guid;
            frame.NewStream = newStream;
            frame.PTS = pts;
            frame.Seconds = seconds;
            frame.NextPTS = pts + decoder.VideoPTSIncrement;
            frame.NextSeconds = seconds + (double)decoder.RateDenominator / decoder.RateNumerator;
            m_CurrentFrame = frame;
            return true;
        }

        /// <summary>
        /// Makes a silent frame of the decoder's audio format, duration seconds long, the current
        /// frame.
        /// </summary>
        public bool CreateBlankAudioFrameInCurrentFrame(string guid, ulong pts, double seconds, double duration, bool newStream)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder == null)
                return false;
            if (!decoder.HasAudio)
            {
                LastError = "The decoder has no audio.";
                return false;
            }
            int samples = (int)(duration * decoder.SampleRate);
            if (samples <= 0)
            {
                LastError = "The audio cap is too small.";
                return false;
            }
            var frame = new MediaFrame();
            frame.Type = FrameType.AudioFrame;
            frame.SampleRate = decoder.SampleRate;
            frame.Channels = decoder.Channels;
            frame.Data = new byte[samples * decoder.Channels * 2];
            frame.DecoderGuid = guid;
            frame.NewStream = newStream;
            frame.PTS = pts;
            frame.Seconds = seconds;
            frame.NextPTS = pts + (ulong)(samples * 1000000L / decoder.SampleRate);
            frame.NextSeconds = seconds + (double)samples / decoder.SampleRate;
            m_CurrentFrame = frame;
            return true;
        }

        public ulong GetCurrentFramePTS()
        {
            return m_CurrentFrame != null ? m_CurrentFrame.PTS : 0;
        }

        public ulong GetCurrentFrameNextPTS()
        {
            return m_CurrentFrame != null ? m_CurrentFrame.NextPTS : 0;
        }

        public void SetCurrentFrameAllTimestamps(ulong pts, double seconds, ulong nextPTS, double nextSeconds)
        {
            if (m_CurrentFrame == null)
                return;
            m_CurrentFrame.PTS = pts;
            m_CurrentFrame.Seconds = seconds;
            m_CurrentFrame.NextPTS = nextPTS;
            m_CurrentFrame.NextSeconds = nextSeconds;
        }

        /// <summary>
        /// Microseconds between two video frames of the decoder.
        /// </summary>
        public ulong GetVideoDecoderPTSIncrement(string guid)
        {
            EngineDecoder decoder = GetDecoder(guid);
            return decoder != null && decoder.HasVideo ? decoder.VideoPTSIncrement : 0;
        }

        /// <summary>
        /// PTS offsets (microseconds) added to the times of the decoder's next frames.
        /// </summary>
        public long GetDecoderVideoPTSOffset(string guid)
        {
            EngineDecoder decoder = GetDecoder(guid);
            return decoder != null ? decoder.VideoPTSOffset : 0;
        }

        public long GetDecoderAudioPTSOffset(string guid)
        {
            EngineDecoder decoder = GetDecoder(guid);
            return decoder != null ? decoder.AudioPTSOffset : 0;
        }

        public long GetDecoderSubtitlePTSOffset(string guid)
        {
            EngineDecoder decoder = GetDecoder(guid);
            return decoder != null ? decoder.SubtitlePTSOffset : 0;
        }

        public void SetDecoderVideoPTSOffset(string guid, long offset)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder != null)
                decoder.VideoPTSOffset = offset;
        }

        public void SetDecoderAudioPTSOffset(string guid, long offset)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder != null)
                decoder.AudioPTSOffset = offset;
        }

        public void SetDecoderSubtitlePTSOffset(string guid, long offset)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder != null)
                decoder.SubtitlePTSOffset = offset;
        }

        public void SetDecoderVideoStartCapOffset(string guid, long offset)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder != null)
                decoder.VideoStartCapOffset = offset;
        }

        public void SetDecoderAudioStartCapOffset(string guid, long offset)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder != null)
                decoder.AudioStartCapOffset = offset;
        }

        public void SetDecoderVideoNextPTSOffset(string guid, long offset)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder != null)
                decoder.VideoNextPTSOffset = offset;
        }

        public void SetDecoderAudioNextPTSOffset(string guid, long offset)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder != null)
                decoder.AudioNextPTSOffset = offset;
        }

        public void SetDecoderSubtitleNextPTSOffset(string guid, long offset)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder != null)
                decoder.SubtitleNextPTSOffset = offset;
        }

        /// <summary>
        /// Clears the decoder's pending next-PTS corrections.
        /// </summary>
        public void ResetDecoderPTSCorrection(string guid)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder == null)
                return;
            decoder.VideoNextPTSOffset = 0;
            decoder.AudioNextPTSOffset = 0;
            decoder.SubtitleNextPTSOffset = 0;
        }
    }
}
