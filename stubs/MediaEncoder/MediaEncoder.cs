// Stand-in for the native media engine ValleTec.Encoder.MediaEncoder (an FFmpeg-based C++ engine
// whose native part is not in the tree; 001's Module1.cs is its decompiled plumbing). It does the
// real decoding and encoding with Debian's ffmpeg/ffprobe through pipes, and keeps the decoded
// frames in memory as raw bytes.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ValleTec.Encoder
{
    /// <summary>
    /// Decoders and encoders keyed by their settings' GuidID. DecodeFrame makes the next frame of
    /// a decoder the current frame; EncodeFrame hands the current frame to an encoder.
    /// </summary>
    public partial class MediaEncoder : IDisposable
    {
        private readonly Dictionary<string, EngineDecoder> m_Decoders = new Dictionary<string, EngineDecoder>();
        private readonly Dictionary<string, EngineEncoder> m_Encoders = new Dictionary<string, EngineEncoder>();
        private MediaFrame m_CurrentFrame;
        private IntPtr m_FrameBuffer = IntPtr.Zero;
        private int m_FrameBufferSize;
        private bool m_Disposed;

        public MediaEncoder()
        {
            LastError = "";
        }

        public string LastError { get; private set; }

        /// <summary>
        /// Set by the streaming service: its encodes feed a live client.
        /// </summary>
        public bool MediaStreamer { get; set; }

        /// <summary>
        /// When set, Dispose leaves the processes alone (the caller is about to exit).
        /// </summary>
        public bool SkipCleanup { get; set; }

        private EngineDecoder GetDecoder(string guid)
        {
            EngineDecoder decoder = null;
            // The decoder chain opens and closes decoders on threads of its own.
            lock (m_Decoders)
            {
                if (guid != null)
                    m_Decoders.TryGetValue(guid, out decoder);
            }
            if (decoder == null)
            {
                LastError = "No decoder " + guid;
                return null;
            }
            return decoder;
        }

        private EngineEncoder GetEncoder(string guid)
        {
            EngineEncoder encoder;
            if (guid == null || !m_Encoders.TryGetValue(guid, out encoder))
            {
                LastError = "No encoder " + guid;
                return null;
            }
            return encoder;
        }

        /// <summary>
        /// Opens the settings' input and starts decoding it.
        /// </summary>
        public bool AddDecoder(DecoderSettings settings)
        {
            lock (m_Decoders)
            {
                if (m_Decoders.ContainsKey(settings.GuidID))
                {
                    LastError = "The decoder was already added.";
                    return false;
                }
            }
            var decoder = new EngineDecoder(settings);
            if (!decoder.Open())
            {
                LastError = decoder.LastError;
                decoder.Dispose();
                return false;
            }
            lock (m_Decoders)
                m_Decoders[settings.GuidID] = decoder;
            return true;
        }

        public bool RemoveDecoder(string guid)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder == null)
                return false;
            lock (m_Decoders)
                m_Decoders.Remove(guid);
            decoder.Dispose();
            return true;
        }

        public bool AddEncoder(EncoderSettings settings)
        {
            if (m_Encoders.ContainsKey(settings.GuidID))
            {
                LastError = "The encoder was already added.";
                return false;
            }
            m_Encoders[settings.GuidID] = new EngineEncoder(settings);
            return true;
        }

        public bool WriteHeader(string guid)
        {
            EngineEncoder encoder = GetEncoder(guid);
            if (encoder == null)
                return false;
            if (!encoder.WriteHeader())
            {
                LastError = encoder.LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Makes the decoder's next frame, in time order, the current frame.
        /// </summary>
        public bool DecodeFrame(string guid)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder == null)
                return false;
            MediaFrame frame;
            if (!decoder.Next(out frame))
            {
                LastError = decoder.IsEOF ? "End of file" : decoder.LastError;
                return false;
            }
            m_CurrentFrame = frame;
            return true;
        }

        public bool IsDecoderEOF(string guid)
        {
            EngineDecoder decoder = GetDecoder(guid);
            return decoder != null && decoder.IsEOF;
        }

        public bool HasAudio(string guid)
        {
            EngineDecoder decoder = GetDecoder(guid);
            return decoder != null && decoder.HasAudio;
        }

        /// <summary>
        /// Encodes the current frame; the encoder's ffmpeg starts with the first frame, from the
        /// formats of the decoders in this engine.
        /// </summary>
        public bool EncodeFrame(string guid)
        {
            EngineEncoder encoder = GetEncoder(guid);
            if (encoder == null)
                return false;
            if (!encoder.HeaderWritten)
            {
                LastError = "The header was not written.";
                return false;
            }
            if (m_CurrentFrame == null)
            {
                LastError = "There is no frame to encode.";
                return false;
            }
            if (!encoder.Started && !StartEncoder(encoder))
                return false;
            if (!encoder.EncodeFrame(m_CurrentFrame))
            {
                LastError = encoder.LastError;
                return false;
            }
            return true;
        }

        private bool StartEncoder(EngineEncoder encoder)
        {
            EngineDecoder video = null, audio = null;
            lock (m_Decoders)
            {
                foreach (EngineDecoder decoder in m_Decoders.Values)
                {
                    if (video == null && decoder.HasVideo)
                        video = decoder;
                    if (audio == null && decoder.HasAudio)
                        audio = decoder;
                }
            }
            if (!encoder.Start(video, audio))
            {
                LastError = encoder.LastError;
                return false;
            }
            return true;
        }

        public bool WriteTrailer(string guid)
        {
            EngineEncoder encoder = GetEncoder(guid);
            if (encoder == null)
                return false;
            if (!encoder.WriteTrailer())
            {
                LastError = encoder.LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Restarts the decoder at a time in seconds (after its start cap, when it has one);
        /// frames then carry times from there.
        /// </summary>
        public bool DecoderSetPosition(string guid, double seconds)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder == null)
                return false;
            if (!decoder.Start(seconds + decoder.CapSeconds, 0))
            {
                LastError = decoder.LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Restarts the decoder at a byte offset of its input; the time is estimated from the
        /// offset's share of the input size.
        /// </summary>
        public bool DecoderSetPosition(string guid, long bytes)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder == null)
                return false;
            double seconds = decoder.InputSize > 0 ? decoder.DurationSeconds * bytes / decoder.InputSize : 0;
            if (!decoder.Start(seconds, bytes))
            {
                LastError = decoder.LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gives the current frame's raw bytes in engine memory (valid until the next call or
        /// Dispose), its size and its time.
        /// </summary>
        public bool DecoderGetAVFrame(ref IntPtr data, ref int size, ref double frameTime, ref double currentTime, ref long userDefined)
        {
            if (m_CurrentFrame == null || m_CurrentFrame.Data == null)
            {
                LastError = "There is no current frame.";
                return false;
            }
            byte[] bytes = m_CurrentFrame.Data;
            if (m_FrameBufferSize < bytes.Length)
            {
                FreeFrameBuffer();
                m_FrameBuffer = Marshal.AllocHGlobal(bytes.Length);
                m_FrameBufferSize = bytes.Length;
            }
            Marshal.Copy(bytes, 0, m_FrameBuffer, bytes.Length);
            data = m_FrameBuffer;
            size = bytes.Length;
            frameTime = m_CurrentFrame.Seconds;
            currentTime = m_CurrentFrame.Seconds;
            userDefined = 0;
            return true;
        }

        private void FreeFrameBuffer()
        {
            if (m_FrameBuffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(m_FrameBuffer);
                m_FrameBuffer = IntPtr.Zero;
                m_FrameBufferSize = 0;
            }
        }

        /// <summary>
        /// Seconds of the current frame.
        /// </summary>
        public double GetCurrentFrameTime()
        {
            return m_CurrentFrame != null ? m_CurrentFrame.Seconds : -1;
        }

        /// <summary>
        /// Seconds of the last frame the decoder gave; -1 before its first.
        /// </summary>
        public double GetCurrentFrameTime(string guid)
        {
            EngineDecoder decoder = GetDecoder(guid);
            if (decoder == null || decoder.LastFrame == null)
                return -1;
            return decoder.LastFrame.Seconds;
        }

        public FrameType GetCurrentFrameType()
        {
            return m_CurrentFrame != null ? m_CurrentFrame.Type : FrameType.None;
        }

        public void Dispose()
        {
            if (m_Disposed)
                return;
            m_Disposed = true;
            var decoders = new List<EngineDecoder>();
            lock (m_Decoders)
            {
                decoders.AddRange(m_Decoders.Values);
                m_Decoders.Clear();
            }
            if (!SkipCleanup)
            {
                foreach (EngineEncoder encoder in m_Encoders.Values)
                    encoder.Dispose();
                foreach (EngineDecoder decoder in decoders)
                    decoder.Dispose();
            }
            m_Encoders.Clear();
            FreeFrameBuffer();
        }
    }
}
