using System;
using System.IO;
using System.Text;

namespace ValleTec.Core
{
    /// <summary>
    /// Writes the program's log. Each program writes to log\&lt;program name&gt;.log beside its
    /// executable; every line carries the time it was written. A failed write is dropped, so
    /// logging never stops the work it reports on.
    /// </summary>
    public static class Logger
    {
        private static readonly object m_Lock = new object();
        private static string m_LogPath;

        /// <summary>
        /// Gets or sets the log file. Defaults to log\&lt;entry assembly&gt;.log in the program folder.
        /// </summary>
        public static string LogPath
        {
            get
            {
                if (m_LogPath == null)
                {
                    var entry = System.Reflection.Assembly.GetEntryAssembly();
                    string name = entry != null ? entry.GetName().Name : "ValleTec";
                    m_LogPath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log"), name + ".log");
                }
                return m_LogPath;
            }
            set { m_LogPath = value; }
        }

        /// <summary>
        /// Writes one line.
        /// </summary>
        public static void WriteLine(string text)
        {
            Write(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}", DateTime.Now, text));
        }

        /// <summary>
        /// Writes one line built with String.Format.
        /// </summary>
        public static void WriteLine(string format, params object[] args)
        {
            string text;
            try
            {
                text = string.Format(format, args);
            }
            catch (FormatException)
            {
                text = format;
            }
            WriteLine(text);
        }

        /// <summary>
        /// Writes an object; an exception is written with its type, message, inner exceptions and
        /// stack trace.
        /// </summary>
        public static void WriteLine(object value)
        {
            WriteLine(value == null ? "null" : value.ToString());
        }

        /// <summary>
        /// Opens a titled block of lines.
        /// </summary>
        public static void WriteHeader(string title)
        {
            WriteLine("======== Begin " + title + " ========");
        }

        /// <summary>
        /// Closes the block opened by WriteHeader.
        /// </summary>
        public static void WriteFooter(string title)
        {
            WriteLine("======== End " + title + " ========");
        }

        /// <summary>
        /// Copies the whole of another log file into this log. A missing file is noted.
        /// </summary>
        public static void AppendLog(string path)
        {
            try
            {
                if (!File.Exists(path))
                {
                    WriteLine("Log file not found: " + path);
                    return;
                }
                Write(File.ReadAllText(path).TrimEnd('\r', '\n'));
            }
            catch (Exception ex)
            {
                WriteLine("Unable to append log file " + path + ": " + ex.Message);
            }
        }

        private static void Write(string text)
        {
            lock (m_Lock)
            {
                try
                {
                    string folder = Path.GetDirectoryName(LogPath);
                    if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                        Directory.CreateDirectory(folder);
                    File.AppendAllText(LogPath, text + Environment.NewLine, Encoding.UTF8);
                }
                catch
                {
                }
            }
        }
    }
}
