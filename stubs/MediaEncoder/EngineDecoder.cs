// Stand-in for the native media engine of ValleTec.Encoder.MediaEncoder: one decoder. An ffmpeg
// process decodes the input and writes raw video (stdout) and raw audio (a named pipe, or stdout
// when there is no video); reader threads turn the bytes into in-memory frames with their times.
// A still picture is repeated for the settings' Duration; CreateBlankAudio gives an input without
// audio a silent track of its length.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace ValleTec.Encoder
{
    internal class EngineDecoder : IDisposable
    {
        private const int VIDEO_QUEUE_LIMIT = 8;
        private const int AUDIO_QUEUE_LIMIT = 64;
        private const int AUDIO_SAMPLES_PER_FRAME = 1024;
        private const int PIPE_PROBE_BYTES = 4 * 1024 * 1024;

        private readonly object m_Lock = new object();
        private readonly Queue<MediaFrame> m_VideoQueue = new Queue<MediaFrame>();
        private readonly Queue<MediaFrame> m_AudioQueue = new Queue<MediaFrame>();
        private bool m_VideoEnded;
        private bool m_AudioEnded;
        private bool m_AudioOpened;
        private int m_Generation;
        private long m_FramesOut;

        private string m_Url;
        private bool m_Pipe;
        private byte[] m_PipePrefix;
        private bool m_Opened;
        private StreamServer m_Server;
        private FFmpegProcess m_Process;
        private string m_Fifo;
        private string m_VideoMap = "0:v:0";
        private string m_AudioMap = "0:a:0";
        private string m_SubtitleMap;
        private double m_BaseSeconds;
        private bool m_Still;
        private bool m_BlankAudio;
        private int m_AudioPadBytes;
        private int m_AudioSkipBytes;
        private double m_AudioShiftSeconds;

        public EngineDecoder(DecoderSettings settings)
        {
            Settings = settings;
        }

        public DecoderSettings Settings { get; private set; }
        public string LastError { get; private set; }
        public bool IsEOF { get; private set; }
        public bool HasVideo { get; private set; }
        public bool HasAudio { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public MediaPixelFormat PixelFormat { get; private set; }
        public int RateNumerator { get; private set; }
        public int RateDenominator { get; private set; }
        public int SampleRate { get; private set; }
        public int Channels { get; private set; }
        public double DurationSeconds { get; private set; }
        public long InputSize { get; private set; }
        public MediaFrame LastFrame { get; set; }

        public long VideoPTSOffset;
        public long AudioPTSOffset;
        public long SubtitlePTSOffset;
        public long VideoStartCapOffset;
        public long AudioStartCapOffset;
        public long VideoNextPTSOffset;
        public long AudioNextPTSOffset;
        public long SubtitleNextPTSOffset;

        /// <summary>
        /// Seconds taken off the times of the frames handed out (the start cap: the point the
        /// decoder started at becomes time zero) and added to positions set on it.
        /// </summary>
        public double CapSeconds;

        /// <summary>
        /// The time in the input that decoding last started at.
        /// </summary>
        public double StartSeconds
        {
            get { return m_BaseSeconds; }
        }

        /// <summary>
        /// Microseconds from one video frame to the next.
        /// </summary>
        public ulong VideoPTSIncrement
        {
            get { return (ulong)(1000000.0 * RateDenominator / RateNumerator); }
        }

        public bool Open()
        {
            string protocol = Settings.ProtocolName ?? "file";
            Dictionary<string, string> probe = null;
            string error;

            if (protocol == "file")
            {
                string path = Settings.InputFile;
                if (string.IsNullOrEmpty(path))
                {
                    LastError = "No input file was given to the decoder.";
                    return false;
                }
                path = path.Replace('\\', Path.DirectorySeparatorChar);
                if (!File.Exists(path))
                {
                    LastError = "Could not open the input file " + path;
                    return false;
                }
                m_Url = path;
            }
            else
            {
                if (!Settings.Open())
                {
                    LastError = "Could not open the decoder input stream.";
                    return false;
                }
                m_Opened = true;
                if (protocol == "streamnoseek" || !Settings.CanSeek)
                {
                    m_Pipe = true;
                    m_Url = "pipe:0";
                }
                else
                {
                    m_Server = new StreamServer(Settings);
                    m_Url = m_Server.Url;
                }
            }

            if (m_Pipe)
                probe = ProbePipePrefix(out error);
            else
                probe = FFmpegProcess.Probe(m_Url, out error);
            if (probe == null)
            {
                LastError = "Could not read the input: " + error;
                return false;
            }

            // A stream chosen by its container ID (ffprobe's id) wins over one chosen by index.
            int videoIndex = -1, audioIndex = -1, subtitleIndex = -1;
            bool audioByID = false, subtitleByID = false;
            for (int i = 0; probe.ContainsKey("streams.stream." + i + ".codec_type"); i++)
            {
                string type = probe["streams.stream." + i + ".codec_type"];
                string id;
                probe.TryGetValue("streams.stream." + i + ".id", out id);
                if (type == "video" && videoIndex < 0)
                    videoIndex = i;
                if (type == "audio" && !audioByID && (audioIndex < 0 || i == Settings.AudioStreamIndex || IsStreamID(id, Settings.AudioStreamID)))
                {
                    audioIndex = i;
                    audioByID = IsStreamID(id, Settings.AudioStreamID);
                }
                if (type == "subtitle" && !subtitleByID && (i == Settings.SubtitleStreamIndex || IsStreamID(id, Settings.SubtitleStreamID)))
                {
                    subtitleIndex = i;
                    subtitleByID = IsStreamID(id, Settings.SubtitleStreamID);
                }
            }
            HasVideo = !Settings.IgnoreVideo && videoIndex >= 0;
            HasAudio = !Settings.IgnoreAudio && (audioIndex >= 0 || Settings.CreateBlankAudio);
            m_BlankAudio = HasAudio && audioIndex < 0;
            if (!HasVideo && !HasAudio)
            {
                LastError = "The input has no stream to decode.";
                return false;
            }
            m_VideoMap = "0:" + videoIndex;
            m_AudioMap = m_BlankAudio ? "1:a" : "0:" + audioIndex;
            m_SubtitleMap = Settings.BakeSubtitle && subtitleIndex >= 0 ? "0:" + subtitleIndex : null;

            DurationSeconds = ProbeDouble(probe, "format.duration");
            string formatName;
            m_Still = HasVideo && probe.TryGetValue("format.format_name", out formatName) && (formatName == "image2" || formatName.EndsWith("_pipe"));
            if (m_Still)
                DurationSeconds = Settings.Duration.TotalSeconds;
            InputSize = (long)ProbeDouble(probe, "format.size");

            if (HasVideo)
            {
                string v = "streams.stream." + videoIndex + ".";
                Width = Settings.OutputVideoSize != null && Settings.OutputVideoSize.Width > 0 ? Settings.OutputVideoSize.Width : (int)ProbeDouble(probe, v + "width");
                Height = Settings.OutputVideoSize != null && Settings.OutputVideoSize.Height > 0 ? Settings.OutputVideoSize.Height : (int)ProbeDouble(probe, v + "height");
                if (Width <= 0 || Height <= 0)
                {
                    LastError = "The video size of the input is unknown.";
                    return false;
                }
                // The engine reports the size it decodes to when the caller left it open.
                if (Settings.OutputVideoSize == null || Settings.OutputVideoSize.Width <= 0 || Settings.OutputVideoSize.Height <= 0)
                    Settings.OutputVideoSize = new Resolution(Width, Height);

                PixelFormat = Settings.VideoPixelFormat == MediaPixelFormat.RGB24 ? MediaPixelFormat.RGB24 : MediaPixelFormat.YUV420P;

                RateNumerator = Settings.FrameRateNumerator;
                RateDenominator = Settings.FrameRateDenominator;
                if (RateNumerator <= 0 || RateDenominator <= 0)
                {
                    RateNumerator = 30000;
                    RateDenominator = 1001;
                    string rate;
                    if (probe.TryGetValue(v + "r_frame_rate", out rate))
                    {
                        string[] parts = rate.Split('/');
                        int n, d;
                        if (parts.Length == 2 && int.TryParse(parts[0], out n) && int.TryParse(parts[1], out d) && n > 0 && d > 0)
                        {
                            RateNumerator = n;
                            RateDenominator = d;
                        }
                    }
                }
            }

            if (HasAudio)
            {
                string a = "streams.stream." + audioIndex + ".";
                SampleRate = Settings.OutputAudioSampleRate > 0 ? Settings.OutputAudioSampleRate : (int)ProbeDouble(probe, a + "sample_rate");
                Channels = Settings.OutputAudioChannels > 0 ? Settings.OutputAudioChannels : (int)ProbeDouble(probe, a + "channels");
                if (SampleRate <= 0)
                    SampleRate = 44100;
                if (Channels <= 0)
                    Channels = 2;
            }

            double start = Settings.TrimStartTime.HasValue ? Settings.TrimStartTime.Value.TotalSeconds : 0;
            return Start(start, Settings.TrimStartByte);
        }

        private static double ProbeDouble(Dictionary<string, string> probe, string key)
        {
            string s;
            double d;
            if (probe.TryGetValue(key, out s) && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return d;
            return 0;
        }

        /// <summary>
        /// Whether ffprobe's id of a stream ("0x81"; "N/A" where the container has none) is the
        /// container ID the settings chose (-1: none chosen).
        /// </summary>
        private static bool IsStreamID(string probed, int id)
        {
            return id >= 0 && probed != null && probed.StartsWith("0x") && Convert.ToInt32(probed, 16) == id;
        }

        /// <summary>
        /// A stream that cannot seek is probed on its first bytes, which are then fed to the
        /// decoder ahead of the rest.
        /// </summary>
        private Dictionary<string, string> ProbePipePrefix(out string error)
        {
            var prefix = new MemoryStream();
            byte[] buf = new byte[65536];
            while (prefix.Length < PIPE_PROBE_BYTES)
            {
                int read = Settings.Read(buf, buf.Length);
                if (read <= 0)
                    break;
                prefix.Write(buf, 0, read);
            }
            m_PipePrefix = prefix.ToArray();

            string path = Path.Combine(Path.GetTempPath(), "mediaencoder-" + Guid.NewGuid().ToString("N") + ".probe");
            File.WriteAllBytes(path, m_PipePrefix);
            try
            {
                return FFmpegProcess.Probe(path, out error);
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// (Re)starts decoding at a time in seconds, or at a byte offset of the input.
        /// </summary>
        public bool Start(double startSeconds, long startByte)
        {
            StopProcess();

            int generation;
            lock (m_Lock)
            {
                m_Generation++;
                generation = m_Generation;
                m_VideoQueue.Clear();
                m_AudioQueue.Clear();
                m_VideoEnded = !HasVideo;
                m_AudioEnded = !HasAudio;
                m_AudioOpened = false;
                m_FramesOut = 0;
                m_AudioPadBytes = 0;
                m_AudioSkipBytes = 0;
                m_AudioShiftSeconds = 0;
                IsEOF = false;
            }
            m_BaseSeconds = Math.Max(0, startSeconds);

            if (m_Pipe && (startSeconds > 0 || startByte > 0))
            {
                LastError = "The input stream cannot seek.";
                return false;
            }

            var args = new StringBuilder("-hide_banner -nostats -v error -y");
            if (Settings.ThreadCount > 0)
                args.Append(" -threads ").Append(Settings.ThreadCount);
            if (Settings.MaxAnalyze > 0)
                args.Append(" -analyzeduration ").Append(Settings.MaxAnalyze);
            // Time stamps that jump by more than the threshold (seconds), as where clips join,
            // are made to run on.
            if (Settings.DiscontinuousThreshold > 0)
                args.Append(" -dts_delta_threshold ").Append(Settings.DiscontinuousThreshold);
            if (startByte > 0)
                args.Append(" -skip_initial_bytes ").Append(startByte);
            if (startSeconds > 0 && !m_Still)
                args.Append(" -ss ").Append(FFmpegProcess.Num(startSeconds));
            double stopSeconds = Settings.TrimStopTime.HasValue && Settings.TrimStopTime.Value.TotalSeconds > 0 ? Settings.TrimStopTime.Value.TotalSeconds : 0;
            if (m_Still)
            {
                // A picture is one frame: it is repeated up to its duration, from the start.
                stopSeconds = stopSeconds > 0 ? Math.Min(stopSeconds, DurationSeconds) : DurationSeconds;
                args.Append(" -loop 1 -framerate ").Append(RateNumerator).Append('/').Append(RateDenominator);
            }
            if (stopSeconds > 0)
                args.Append(" -t ").Append(FFmpegProcess.Num(Math.Max(0, stopSeconds - m_BaseSeconds)));
            args.Append(" -i ").Append(FFmpegProcess.Quote(m_Url));
            if (m_BlankAudio)
            {
                double end = stopSeconds > 0 ? stopSeconds : DurationSeconds;
                args.Append(" -f lavfi -t ").Append(FFmpegProcess.Num(Math.Max(0, end - m_BaseSeconds)));
                args.Append(" -i anullsrc=r=").Append(SampleRate).Append(":cl=mono");
            }
            args.Append(" -sn -dn");

            if (HasVideo)
            {
                string filter = "scale=" + Width + ":" + Height;
                if (Settings.DeInterlace)
                    filter = "yadif," + filter;
                // A baked subtitle is drawn onto the picture before it is deinterlaced and scaled.
                if (m_SubtitleMap != null)
                    filter = "[" + m_SubtitleMap + "]overlay," + filter;
                args.Append(" -filter_complex ").Append(FFmpegProcess.Quote("[" + m_VideoMap + "]" + filter + "[v]"));
                args.Append(" -map [v]");
                args.Append(" -pix_fmt ").Append(MediaFrame.PixelFormatName(PixelFormat));
                args.Append(" -vsync cfr -r ").Append(RateNumerator).Append('/').Append(RateDenominator);
                args.Append(" -f rawvideo pipe:1");
            }
            if (HasAudio)
            {
                if (HasVideo)
                    m_Fifo = FFmpegProcess.MakeFifo();
                args.Append(" -map ").Append(m_AudioMap);
                args.Append(" -ac ").Append(Channels).Append(" -ar ").Append(SampleRate);
                args.Append(" -af ");
                if (Settings.AudioVolume != 1.0f)
                    args.Append("volume=").Append(FFmpegProcess.Num(Settings.AudioVolume)).Append(',');
                args.Append("aresample=async=1 -f s16le ");
                args.Append(HasVideo ? FFmpegProcess.Quote(m_Fifo) : "pipe:1");
            }

            m_Process = new FFmpegProcess();
            try
            {
                m_Process.Start(FFmpegProcess.FFmpegPath, args.ToString(), m_Pipe);
            }
            catch (Exception ex)
            {
                LastError = "Could not start ffmpeg: " + ex.Message;
                return false;
            }
            FFmpegProcess process = m_Process;

            if (m_Pipe)
                StartThread(() => FeedPipe(process));
            string fifo = m_Fifo;
            if (HasVideo)
                StartThread(() => ReadVideo(process, generation, fifo));
            if (HasAudio)
                StartThread(() => ReadAudio(process, generation, fifo));
            return true;
        }

        private static void StartThread(ThreadStart start)
        {
            var t = new Thread(start);
            t.IsBackground = true;
            t.Start();
        }

        private void FeedPipe(FFmpegProcess process)
        {
            Stream input = process.Process.StandardInput.BaseStream;
            try
            {
                input.Write(m_PipePrefix, 0, m_PipePrefix.Length);
                byte[] buf = new byte[65536];
                while (true)
                {
                    int read = Settings.Read(buf, buf.Length);
                    if (read <= 0)
                        break;
                    input.Write(buf, 0, read);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                try
                {
                    input.Close();
                }
                catch (IOException)
                {
                }
            }
        }

        private static int ReadFull(Stream s, byte[] buf)
        {
            int total = 0;
            while (total < buf.Length)
            {
                int read = s.Read(buf, total, buf.Length - total);
                if (read <= 0)
                    break;
                total += read;
            }
            return total;
        }

        private void ReadVideo(FFmpegProcess process, int generation, string fifo)
        {
            Stream output = process.Process.StandardOutput.BaseStream;
            int size = MediaFrame.VideoFrameSize(Width, Height, PixelFormat);
            long index = 0;
            double step = (double)RateDenominator / RateNumerator;
            try
            {
                while (true)
                {
                    byte[] data = new byte[size];
                    if (ReadFull(output, data) < size)
                        break;
                    var frame = new MediaFrame();
                    frame.Type = FrameType.VideoFrame;
                    frame.Data = data;
                    frame.Width = Width;
                    frame.Height = Height;
                    frame.PixelFormat = PixelFormat;
                    frame.Seconds = m_BaseSeconds + index * step;
                    frame.NextSeconds = m_BaseSeconds + (index + 1) * step;
                    frame.DecoderGuid = Settings.GuidID;
                    frame.NewStream = index == 0;
                    index++;
                    if (!Enqueue(frame, true, generation))
                        return;
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            EndStream(true, generation);

            // A process that failed before it opened the audio pipe would leave the audio reader
            // waiting on it for ever.
            process.WaitForExit();
            ReleaseFifo(generation, fifo);
        }

        private void ReadAudio(FFmpegProcess process, int generation, string fifo)
        {
            Stream input = null;
            long samples = 0;
            int bytesPerSample = 2 * Channels;
            try
            {
                input = fifo != null ? new FileStream(fifo, FileMode.Open, FileAccess.Read) : process.Process.StandardOutput.BaseStream;
                lock (m_Lock)
                    m_AudioOpened = true;
                while (true)
                {
                    byte[] buf = new byte[AUDIO_SAMPLES_PER_FRAME * bytesPerSample];
                    int read = ReadFull(input, buf);
                    read -= read % bytesPerSample;
                    if (read <= 0)
                        break;
                    if (read < buf.Length)
                        Array.Resize(ref buf, read);
                    var frame = new MediaFrame();
                    frame.Type = FrameType.AudioFrame;
                    frame.Data = buf;
                    frame.SampleRate = SampleRate;
                    frame.Channels = Channels;
                    frame.Seconds = m_BaseSeconds + (double)samples / SampleRate;
                    samples += read / bytesPerSample;
                    frame.NextSeconds = m_BaseSeconds + (double)samples / SampleRate;
                    frame.DecoderGuid = Settings.GuidID;
                    if (!Enqueue(frame, false, generation))
                        return;
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                if (input != null && fifo != null)
                    input.Close();
            }
            EndStream(false, generation);
        }

        /// <summary>
        /// Opens the audio pipe for writing once, so a reader still waiting in open() returns.
        /// </summary>
        private void ReleaseFifo(int generation, string fifo)
        {
            lock (m_Lock)
            {
                if (fifo == null || (generation == m_Generation && m_AudioOpened))
                    return;
            }
            StartThread(() =>
            {
                try
                {
                    using (new FileStream(fifo, FileMode.Open, FileAccess.Write))
                    {
                    }
                }
                catch (IOException)
                {
                }
            });
        }

        /// <summary>
        /// A reader waits while its queue is full and the other queue still holds frames, so the
        /// consumer can always take the earlier frame and neither pipe stalls the other.
        /// </summary>
        private bool Enqueue(MediaFrame frame, bool video, int generation)
        {
            lock (m_Lock)
            {
                Queue<MediaFrame> own = video ? m_VideoQueue : m_AudioQueue;
                Queue<MediaFrame> other = video ? m_AudioQueue : m_VideoQueue;
                int limit = video ? VIDEO_QUEUE_LIMIT : AUDIO_QUEUE_LIMIT;
                while (generation == m_Generation && own.Count >= limit && other.Count > 0)
                    Monitor.Wait(m_Lock, 200);
                if (generation != m_Generation)
                    return false;
                own.Enqueue(frame);
                Monitor.PulseAll(m_Lock);
                return true;
            }
        }

        private void EndStream(bool video, int generation)
        {
            lock (m_Lock)
            {
                if (generation != m_Generation)
                    return;
                if (video)
                    m_VideoEnded = true;
                else
                    m_AudioEnded = true;
                Monitor.PulseAll(m_Lock);
            }
        }

        /// <summary>
        /// Takes the next frame in time order, video or audio. False at the end of the input (then
        /// IsEOF is set) or when decoding failed.
        /// </summary>
        public bool Next(out MediaFrame frame)
        {
            frame = null;
            if (m_Process == null)
            {
                LastError = "The decoder is not running.";
                return false;
            }
            lock (m_Lock)
            {
                while (!((m_VideoQueue.Count > 0 || m_VideoEnded) && (m_AudioQueue.Count > 0 || m_AudioEnded)))
                    Monitor.Wait(m_Lock, 200);

                MediaFrame v = m_VideoQueue.Count > 0 ? m_VideoQueue.Peek() : null;
                MediaFrame a = m_AudioQueue.Count > 0 ? m_AudioQueue.Peek() : null;
                if (v != null && (a == null || v.Seconds <= a.Seconds))
                    frame = m_VideoQueue.Dequeue();
                else if (a != null)
                    frame = m_AudioQueue.Dequeue();
                Monitor.PulseAll(m_Lock);
            }

            if (frame != null)
            {
                if (frame.Type == FrameType.AudioFrame && !AdjustAudio(frame))
                    return Next(out frame);
                // Times are set on the way out, so cap and PTS offsets set meanwhile apply.
                long offset = frame.Type == FrameType.AudioFrame ? AudioPTSOffset : VideoPTSOffset;
                frame.Seconds -= CapSeconds;
                frame.NextSeconds -= CapSeconds;
                frame.PTS = (ulong)Math.Max(0, (long)(frame.Seconds * 1000000.0) + offset);
                frame.NextPTS = (ulong)Math.Max(0, (long)(frame.NextSeconds * 1000000.0) + offset);
                m_FramesOut++;
                LastFrame = frame;
                return true;
            }

            int code = m_Process.WaitForExit();
            if (code != 0)
            {
                LastError = m_Process.Errors;
                // Decoding that failed before its first frame is an error, not the end of input.
                if (m_FramesOut == 0)
                    return false;
            }
            IsEOF = true;
            return false;
        }

        /// <summary>
        /// Adds silence before the next audio (positive microseconds) or drops audio from its
        /// front (negative); the later audio moves by as much.
        /// </summary>
        public void ShiftAudio(long microseconds)
        {
            int bytes = (int)(Math.Abs(microseconds) * SampleRate / 1000000) * 2 * Channels;
            if (microseconds > 0)
                m_AudioPadBytes += bytes;
            else
                m_AudioSkipBytes += bytes;
        }

        /// <summary>
        /// Applies the pending padding and dropping to an audio frame leaving the decoder; false
        /// when all of it was dropped.
        /// </summary>
        private bool AdjustAudio(MediaFrame frame)
        {
            int bytesPerSecond = SampleRate * 2 * Channels;
            if (m_AudioSkipBytes > 0)
            {
                int skip = Math.Min(m_AudioSkipBytes, frame.Data.Length);
                m_AudioSkipBytes -= skip;
                m_AudioShiftSeconds -= (double)skip / bytesPerSecond;
                if (skip == frame.Data.Length)
                    return false;
                byte[] rest = new byte[frame.Data.Length - skip];
                Buffer.BlockCopy(frame.Data, skip, rest, 0, rest.Length);
                frame.Data = rest;
                frame.Seconds += (double)skip / bytesPerSecond;
            }
            frame.Seconds += m_AudioShiftSeconds;
            frame.NextSeconds += m_AudioShiftSeconds;
            if (m_AudioPadBytes > 0)
            {
                byte[] padded = new byte[m_AudioPadBytes + frame.Data.Length];
                Buffer.BlockCopy(frame.Data, 0, padded, m_AudioPadBytes, frame.Data.Length);
                frame.Data = padded;
                double seconds = (double)m_AudioPadBytes / bytesPerSecond;
                frame.NextSeconds += seconds;
                m_AudioShiftSeconds += seconds;
                m_AudioPadBytes = 0;
            }
            return true;
        }

        private void StopProcess()
        {
            lock (m_Lock)
            {
                m_Generation++;
                Monitor.PulseAll(m_Lock);
            }
            if (m_Process != null)
            {
                m_Process.Kill();
                m_Process = null;
            }
            if (m_Fifo != null)
            {
                bool opened;
                lock (m_Lock)
                    opened = m_AudioOpened;
                if (!opened)
                    ReleaseFifo(-1, m_Fifo);
                try
                {
                    File.Delete(m_Fifo);
                }
                catch (IOException)
                {
                }
                m_Fifo = null;
            }
        }

        public void Dispose()
        {
            StopProcess();
            if (m_Server != null)
            {
                m_Server.Dispose();
                m_Server = null;
            }
            if (m_Opened)
            {
                m_Opened = false;
                Settings.Close();
            }
        }
    }
}
