/*
 * Runs a stub script with python3 and "--port 0", and takes the server's URL from the first line
 * the script prints. That line must be "listening on " followed by the URL. Dispose stops the
 * process and waits for it to exit.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace ValleTec.Tests.Downloader
{
    /// <summary>
    /// Starts one of the Python stand-in servers of stubs/ on a free port of 127.0.0.1 and stops
    /// it again.
    /// </summary>
    sealed class LocalServer : IDisposable
    {
        private readonly Process m_Process;

        public string URL { get; private set; }

        public LocalServer(string script, string arguments)
        {
            // The script path is quoted so spaces in the repository path survive. The extra
            // arguments are appended unquoted after "--port 0".
            ProcessStartInfo info = new ProcessStartInfo("python3", "\"" + Path.Combine(RepoRoot, script) + "\" --port 0 " + arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            m_Process = Process.Start(info);
            // This blocks until the script prints its first line. A null means the script exited
            // without printing anything.
            string line = m_Process.StandardOutput.ReadLine();
            if (line == null || !line.StartsWith("listening on "))
                throw new InvalidOperationException(script + " did not start: " + line);
            URL = line.Substring("listening on ".Length);
        }

        public static string RepoRoot
        {
            get
            {
                // The search walks up from the test binaries' folder to the first folder that
                // holds stubs.
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!Directory.Exists(Path.Combine(dir, "stubs")))
                    dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
                return dir;
            }
        }

        public void Dispose()
        {
            if (!m_Process.HasExited)
                m_Process.Kill();
            // The wait comes after Kill so the process has ended before its handle is disposed.
            m_Process.WaitForExit();
            m_Process.Dispose();
        }
    }
}
