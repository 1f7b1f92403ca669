using System;
using System.IO;
using System.Threading;

namespace ValleTec.Core
{
    /// <summary>
    /// Runs an external program, hands each line it writes to stdout and stderr to
    /// StdOutReceived and StdErrReceived (on reader threads, in the order the program wrote
    /// them on each stream), and keeps its exit code. Run returns when the program has ended and
    /// both streams are read to their end.
    /// </summary>
    public class ProcessCaller
    {
        private System.Diagnostics.Process m_Process;
        private readonly object m_Lock = new object();

        public event DataReceivedHandler StdOutReceived;
        public event DataReceivedHandler StdErrReceived;

        public ProcessCaller()
        {
            Arguments = "";
        }

        public string FileName { get; set; }
        public string Arguments { get; set; }
        public string WorkingDirectory { get; set; }

        /// <summary>
        /// The exit code of the last run. Callers that treat another code as success may rewrite
        /// it.
        /// </summary>
        public int ExitCode { get; set; }

        public bool IsRunning
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Process != null;
                }
            }
        }

        /// <summary>
        /// Starts the program and waits for it to end. Throws when it cannot be started, and
        /// AlreadyRunningException when this caller runs a program already.
        /// </summary>
        public void Run()
        {
            var info = new System.Diagnostics.ProcessStartInfo(FileName, Arguments ?? "");
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.RedirectStandardInput = false;
            if (!string.IsNullOrEmpty(WorkingDirectory))
                info.WorkingDirectory = WorkingDirectory;

            var process = new System.Diagnostics.Process();
            process.StartInfo = info;
            lock (m_Lock)
            {
                if (m_Process != null)
                    throw new AlreadyRunningException();
                m_Process = process;
            }

            try
            {
                process.Start();
                Thread stdout = new Thread(() => ReadLines(process.StandardOutput, false));
                Thread stderr = new Thread(() => ReadLines(process.StandardError, true));
                stdout.IsBackground = true;
                stderr.IsBackground = true;
                stdout.Start();
                stderr.Start();
                process.WaitForExit();
                stdout.Join();
                stderr.Join();
                ExitCode = process.ExitCode;
            }
            finally
            {
                lock (m_Lock)
                {
                    m_Process = null;
                }
                process.Dispose();
            }
        }

        /// <summary>
        /// Ends the running program, if any.
        /// </summary>
        public void Cancel()
        {
            lock (m_Lock)
            {
                if (m_Process == null)
                    return;
                try
                {
                    if (!m_Process.HasExited)
                        m_Process.Kill();
                }
                catch (Exception ex)
                {
                    Logger.WriteLine("Unable to stop the process " + FileName);
                    Logger.WriteLine(ex);
                }
            }
        }

        private void ReadLines(StreamReader reader, bool isStdErr)
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                DataReceivedHandler handler = isStdErr ? StdErrReceived : StdOutReceived;
                if (handler == null)
                    continue;
                try
                {
                    handler(this, new DataReceivedEventArgs(line));
                }
                catch (Exception ex)
                {
                    Logger.WriteLine("Failed to handle the output of " + FileName);
                    Logger.WriteLine(ex);
                }
            }
        }
    }
}
