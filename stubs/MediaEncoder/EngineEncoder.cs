// Stand-in for the native media engine of ValleTec.Encoder.MediaEncoder: one encoder. Raw frames
// go through pipes (video on stdin, audio on a named pipe) into an ffmpeg process that writes the
// settings' container with their codecs, size, frame rate and bit rates; the output is handed to
// the settings' Write callback.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace ValleTec.Encoder
{
    internal class EngineEncoder : IDisposable
    {
        /// <summary>
        /// Containers whose muxer goes back to fill in headers or indexes: to a sink that can seek
        /// they are written whole to a temp file first.
        /// </summary>
        private static readonly string[] SEEKING_FORMATS = { "mp4", "ipod", "psp", "mov", "3gp", "3g2", "ismv", "wav", "flac", "avi", "asf", "matroska" };

        /// <summary>
        /// Encoders the engine was built with that Debian's ffmpeg names otherwise.
        /// </summary>
        private static readonly Dictionary<string, string> CODEC_ALIASES = new Dictionary<string, string>
        {
            { "libfaac", "aac" },
            { "mp1", "mp2" },
        };

        private FFmpegProcess m_Process;
        private BlockingCollection<byte[]> m_VideoInput;
        private BlockingCollection<byte[]> m_AudioInput;
        private Thread m_VideoWriter;
        private Thread m_AudioWriter;
        private Thread m_OutputPump;
        private string m_Fifo;
        private string m_TempFile;
        private bool m_Opened;
        private bool m_Failed;

        public EngineEncoder(EncoderSettings settings)
        {
            Settings = settings;
        }

        public EncoderSettings Settings { get; private set; }
        public string LastError { get; private set; }
        public bool HeaderWritten { get; private set; }
        public bool Started { get { return m_Process != null; } }

        private bool WantsVideo
        {
            get { return !string.IsNullOrEmpty(Settings.VideoCodecName); }
        }

        private bool WantsAudio
        {
            get { return !string.IsNullOrEmpty(Settings.AudioCodecName); }
        }

        private static string Codec(string name)
        {
            string alias;
            return CODEC_ALIASES.TryGetValue(name, out alias) ? alias : name;
        }

        public bool WriteHeader()
        {
            if (string.IsNullOrEmpty(Settings.OutputFormat))
            {
                LastError = "No output format was given to the encoder.";
                return false;
            }
            if (!WantsVideo && !WantsAudio)
            {
                LastError = "The encoder has neither a video nor an audio codec.";
                return false;
            }
            if (!Settings.Open())
            {
                LastError = "Could not open the encoder output.";
                return false;
            }
            m_Opened = true;
            HeaderWritten = true;
            return true;
        }

        /// <summary>
        /// Starts ffmpeg once the first frame shows what the inputs are: raw video of the
        /// decoders' size and rate, raw audio of their rate and channels.
        /// </summary>
        public bool Start(EngineDecoder videoSource, EngineDecoder audioSource)
        {
            bool video = WantsVideo && videoSource != null;
            bool audio = WantsAudio && audioSource != null;
            if (!video && !audio)
            {
                LastError = "The decoders give no stream this encoder takes.";
                return false;
            }

            string format = Settings.OutputFormat;
            bool live = !Settings.CanSeek || Settings.ProtocolName == "streamnoseek" || Array.IndexOf(SEEKING_FORMATS, format) < 0;

            var args = new StringBuilder("-hide_banner -nostats -v error -y");
            if (video)
            {
                args.Append(" -probesize 32 -analyzeduration 0 -thread_queue_size 64 -f rawvideo -pix_fmt ").Append(MediaFrame.PixelFormatName(videoSource.PixelFormat));
                args.Append(" -s ").Append(videoSource.Width).Append('x').Append(videoSource.Height);
                args.Append(" -framerate ").Append(videoSource.RateNumerator).Append('/').Append(videoSource.RateDenominator);
                args.Append(" -i pipe:0");
            }
            if (audio)
            {
                if (video)
                    m_Fifo = FFmpegProcess.MakeFifo();
                if (Settings.AudioSync != 0)
                    args.Append(" -itsoffset ").Append(FFmpegProcess.Num(Settings.AudioSync));
                args.Append(" -probesize 32 -analyzeduration 0 -thread_queue_size 64 -f s16le -ar ").Append(audioSource.SampleRate).Append(" -ac ").Append(audioSource.Channels);
                args.Append(" -i ").Append(video ? FFmpegProcess.Quote(m_Fifo) : "pipe:0");
            }

            if (video)
            {
                args.Append(" -map 0:v");
                args.Append(" -c:v ").Append(Codec(Settings.VideoCodecName));
                if (Settings.VideoSize != null && Settings.VideoSize.Width > 0 && Settings.VideoSize.Height > 0)
                    args.Append(" -vf scale=").Append(Settings.VideoSize.Width).Append(':').Append(Settings.VideoSize.Height);
                if (Settings.VideoFrameRateNumerator > 0 && Settings.VideoFrameRateDenominator > 0)
                    args.Append(" -r ").Append(Settings.VideoFrameRateNumerator).Append('/').Append(Settings.VideoFrameRateDenominator);
                args.Append(" -pix_fmt yuv420p");
                if (Settings.VideoBitRate > 0)
                    args.Append(" -b:v ").Append(Settings.VideoBitRate);
                if (Settings.VideoBitRateMax > 0)
                    args.Append(" -maxrate ").Append(Settings.VideoBitRateMax).Append(" -bufsize ").Append(Settings.VideoBitRateMax * 2);
                if (Settings.VideoGopSize > 0)
                    args.Append(" -g ").Append(Settings.VideoGopSize);
                if (!string.IsNullOrWhiteSpace(Settings.VideoFourceCC))
                    args.Append(" -vtag ").Append(Settings.VideoFourceCC);
                AppendOptions(args, Settings.VideoParamaters, ":v");
            }
            if (audio)
            {
                args.Append(" -map ").Append(video ? "1:a" : "0:a");
                args.Append(" -c:a ").Append(Codec(Settings.AudioCodecName));
                if (Settings.AudioBitRate > 0 && !Settings.AudioCodecName.StartsWith("pcm_") && Settings.AudioCodecName != "flac")
                    args.Append(" -b:a ").Append(Settings.AudioBitRate);
                if (Settings.AudioSampleRate > 0)
                    args.Append(" -ar ").Append(Settings.AudioSampleRate);
                if (Settings.AudioChannels > 0)
                    args.Append(" -ac ").Append(Settings.AudioChannels);
                AppendOptions(args, Settings.AudioParamaters, ":a");
            }
            if (Settings.EncoderThreads > 0)
                args.Append(" -threads ").Append(Settings.EncoderThreads);
            if (Settings.MaxDelay.HasValue)
                args.Append(" -max_delay ").Append((long)(Settings.MaxDelay.Value * 1000000));
            if (Settings.MetaData != null)
            {
                foreach (var item in Settings.MetaData)
                    args.Append(" -metadata ").Append(FFmpegProcess.Quote(item.Key + "=" + item.Value));
            }
            if (live && (format == "mp4" || format == "ipod" || format == "mov" || format == "psp"))
                args.Append(" -movflags frag_keyframe+empty_moov");
            args.Append(" -f ").Append(format);
            if (live)
            {
                args.Append(" pipe:1");
            }
            else
            {
                m_TempFile = Path.Combine(Path.GetTempPath(), "mediaencoder-" + Guid.NewGuid().ToString("N") + ".out");
                args.Append(' ').Append(FFmpegProcess.Quote(m_TempFile));
            }

            m_Process = new FFmpegProcess();
            try
            {
                m_Process.Start(FFmpegProcess.FFmpegPath, args.ToString(), true);
            }
            catch (Exception ex)
            {
                m_Process = null;
                LastError = "Could not start ffmpeg: " + ex.Message;
                return false;
            }

            FFmpegProcess process = m_Process;
            if (video)
            {
                m_VideoInput = new BlockingCollection<byte[]>(16);
                m_VideoWriter = StartThread(() => WriteInput(m_VideoInput, process.Process.StandardInput.BaseStream));
            }
            if (audio)
            {
                m_AudioInput = new BlockingCollection<byte[]>(256);
                string fifo = m_Fifo;
                m_AudioWriter = StartThread(() => WriteInput(m_AudioInput, fifo != null ? (Stream)null : process.Process.StandardInput.BaseStream, fifo));
            }
            m_OutputPump = StartThread(() => PumpOutput(process, live));
            return true;
        }

        private static void AppendOptions(StringBuilder args, Dictionary<string, string> options, string stream)
        {
            if (options == null)
                return;
            foreach (var item in options)
                args.Append(" -").Append(item.Key).Append(stream).Append(' ').Append(FFmpegProcess.Quote(item.Value));
        }

        private static Thread StartThread(ThreadStart start)
        {
            var t = new Thread(start);
            t.IsBackground = true;
            t.Start();
            return t;
        }

        private void WriteInput(BlockingCollection<byte[]> input, Stream target, string fifo = null)
        {
            try
            {
                if (fifo != null)
                    target = new FileStream(fifo, FileMode.Open, FileAccess.Write);
                foreach (byte[] data in input.GetConsumingEnumerable())
                    target.Write(data, 0, data.Length);
            }
            catch (Exception)
            {
                // ffmpeg went away: its error is read from its standard error.
                m_Failed = true;
                while (input.TryTake(out _))
                {
                }
            }
            finally
            {
                try
                {
                    if (target != null)
                        target.Close();
                }
                catch (IOException)
                {
                }
            }
        }

        private void PumpOutput(FFmpegProcess process, bool live)
        {
            Stream output = process.Process.StandardOutput.BaseStream;
            byte[] buf = new byte[65536];
            try
            {
                int read;
                while ((read = output.Read(buf, 0, buf.Length)) > 0)
                {
                    if (live && Settings.Write(buf, read) < 0)
                        m_Failed = true;
                }
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Hands the current frame to the encoder: video to the video pipe, audio to the audio
        /// pipe; a frame of a kind this encoder does not take is dropped.
        /// </summary>
        public bool EncodeFrame(MediaFrame frame)
        {
            if (m_Failed || (m_Process != null && m_Process.HasExited))
            {
                LastError = "The encoder stopped: " + m_Process.Errors;
                return false;
            }
            BlockingCollection<byte[]> target = frame.Type == FrameType.VideoFrame ? m_VideoInput : frame.Type == FrameType.AudioFrame ? m_AudioInput : null;
            if (target == null || frame.Data == null)
                return true;
            try
            {
                target.Add(frame.Data);
            }
            catch (InvalidOperationException)
            {
                LastError = "The encoder input is closed.";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Ends the inputs, waits for ffmpeg to finish the file and delivers what is left of it.
        /// </summary>
        public bool WriteTrailer()
        {
            bool result = true;
            if (m_Process != null)
            {
                if (m_VideoInput != null)
                    m_VideoInput.CompleteAdding();
                if (m_AudioInput != null)
                    m_AudioInput.CompleteAdding();
                if (m_VideoWriter != null)
                    m_VideoWriter.Join();
                if (m_AudioWriter != null)
                    m_AudioWriter.Join();
                int code = m_Process.WaitForExit();
                m_OutputPump.Join();
                if (code != 0)
                {
                    LastError = "The encoder failed: " + m_Process.Errors;
                    result = false;
                }
                else if (m_TempFile != null)
                {
                    result = CopyTempFile();
                }
                m_Process = null;
            }
            Cleanup();
            return result;
        }

        private bool CopyTempFile()
        {
            Settings.Seek(0, EncoderSettings.FFSEEK_SET);
            byte[] buf = new byte[65536];
            using (var input = new FileStream(m_TempFile, FileMode.Open, FileAccess.Read))
            {
                int read;
                while ((read = input.Read(buf, 0, buf.Length)) > 0)
                {
                    if (Settings.Write(buf, read) < 0)
                    {
                        LastError = "Could not write the encoder output.";
                        return false;
                    }
                }
            }
            return true;
        }

        private void Cleanup()
        {
            if (m_Process != null)
            {
                if (m_VideoInput != null)
                    m_VideoInput.CompleteAdding();
                if (m_AudioInput != null)
                    m_AudioInput.CompleteAdding();
                m_Process.Kill();
                m_Process = null;
            }
            if (m_Fifo != null)
            {
                try
                {
                    File.Delete(m_Fifo);
                }
                catch (IOException)
                {
                }
                m_Fifo = null;
            }
            if (m_TempFile != null)
            {
                try
                {
                    File.Delete(m_TempFile);
                }
                catch (IOException)
                {
                }
                m_TempFile = null;
            }
            if (m_Opened)
            {
                m_Opened = false;
                Settings.Close();
            }
        }

        public void Dispose()
        {
            Cleanup();
        }
    }
}
