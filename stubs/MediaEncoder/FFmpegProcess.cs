// Stand-in for the native media engine of ValleTec.Encoder.MediaEncoder (an FFmpeg-based C++
// engine that is not in the tree): starts Debian's ffmpeg/ffprobe and talks to them through pipes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

namespace ValleTec.Encoder
{
    /// <summary>
    /// One ffmpeg or ffprobe process with its standard error kept for error messages.
    /// </summary>
    internal class FFmpegProcess
    {
        private Process m_Process;
        private readonly StringBuilder m_Errors = new StringBuilder();
        private readonly System.Threading.ManualResetEvent m_Exited = new System.Threading.ManualResetEvent(false);
        private int m_ExitCode;

        public static string FFmpegPath = "ffmpeg";
        public static string FFprobePath = "ffprobe";

        public Process Process
        {
            get { return m_Process; }
        }

        public static string Quote(string arg)
        {
            return "\"" + arg.Replace("\"", "\\\"") + "\"";
        }

        public static string Num(double value)
        {
            return value.ToString("0.######", CultureInfo.InvariantCulture);
        }

        public void Start(string exe, string arguments, bool redirectInput)
        {
            var info = new ProcessStartInfo(exe, arguments);
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            info.RedirectStandardInput = redirectInput;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;

            m_Process = new Process();
            m_Process.StartInfo = info;
            m_Process.ErrorDataReceived += (s, e) =>
            {
                if (e.Data == null)
                    return;
                lock (m_Errors)
                {
                    // Only the tail is kept: it holds the message that explains a failure.
                    if (m_Errors.Length > 8000)
                        m_Errors.Remove(0, m_Errors.Length - 4000);
                    m_Errors.AppendLine(e.Data);
                }
            };
            m_Process.Start();
            m_Process.BeginErrorReadLine();

            // One thread waits for the exit; everyone else waits on its event (Mono's Process
            // does not take two waiters at once).
            var waiter = new System.Threading.Thread(() =>
            {
                try
                {
                    m_Process.WaitForExit();
                    m_ExitCode = m_Process.ExitCode;
                }
                catch (Exception)
                {
                    m_ExitCode = -1;
                }
                m_Exited.Set();
            });
            waiter.IsBackground = true;
            waiter.Start();
        }

        public bool HasExited
        {
            get { return m_Exited.WaitOne(0); }
        }

        public string Errors
        {
            get
            {
                lock (m_Errors)
                    return m_Errors.ToString().Trim();
            }
        }

        public int WaitForExit()
        {
            m_Exited.WaitOne();
            return m_ExitCode;
        }

        public void Kill()
        {
            if (m_Process == null || HasExited)
                return;
            try
            {
                m_Process.Kill();
            }
            catch (Exception)
            {
                // It ended on its own meanwhile.
            }
            m_Exited.WaitOne(5000);
        }

        /// <summary>
        /// Runs ffprobe on the input and returns its flat key=value output, e.g.
        /// streams.stream.0.codec_type -> video.
        /// </summary>
        public static Dictionary<string, string> Probe(string url, out string error)
        {
            var result = new Dictionary<string, string>();
            var probe = new FFmpegProcess();
            probe.Start(FFprobePath, "-v error -show_entries stream=index,id,codec_type,width,height,r_frame_rate,sample_rate,channels:format=duration,size,format_name -of flat " + Quote(url), false);
            string line;
            while ((line = probe.Process.StandardOutput.ReadLine()) != null)
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                    result[line.Substring(0, eq)] = line.Substring(eq + 1).Trim('"');
            }
            int code = probe.WaitForExit();
            error = probe.Errors;
            if (code != 0)
                return null;
            return result;
        }

        /// <summary>
        /// Creates a named pipe for a second raw stream of one ffmpeg process.
        /// </summary>
        public static string MakeFifo()
        {
            string path = Path.Combine(Path.GetTempPath(), "mediaencoder-" + Guid.NewGuid().ToString("N") + ".fifo");
            var mk = new FFmpegProcess();
            mk.Start("mkfifo", Quote(path), false);
            if (mk.WaitForExit() != 0)
                throw new IOException("mkfifo failed: " + mk.Errors);
            return path;
        }
    }
}
