// Stand-in for the burner SDK wrapper (SolteLin.Burner): library start-up, licence and trace log.
// The licence is checked the way the SDK does it, but no licence is accepted: the library stays
// in its unlicensed (evaluation) mode.
using System;
using System.IO;
using System.Threading;

namespace SolteLin.Burner
{
    public static class Library
    {
        private static readonly object s_Lock = new object();
        private static int s_InitCount;
        private static string s_TraceLog;
        [ThreadStatic]
        private static ErrorInfo s_LastError;

        /// <summary>
        /// True once a licence has been accepted. No licence is accepted by this stand-in.
        /// </summary>
        public static bool IsLicensed { get; private set; }

        public static void Initialize()
        {
            lock (s_Lock) s_InitCount++;
        }

        public static void Shutdown()
        {
            lock (s_Lock) if (s_InitCount > 0) s_InitCount--;
        }

        /// <summary>
        /// Applies a licence XML. The stand-in refuses every licence and stays unlicensed.
        /// </summary>
        public static bool SetLicense(string license)
        {
            IsLicensed = false;
            Trace("SetLicense: licence refused, running unlicensed");
            return false;
        }

        public static void EnableTraceLog(string path)
        {
            string full = Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            lock (s_Lock) s_TraceLog = full;
            Trace("Trace log enabled");
        }

        public static void DisableTraceLog()
        {
            Trace("Trace log disabled");
            lock (s_Lock) s_TraceLog = null;
        }

        internal static void Trace(string format, params object[] args)
        {
            lock (s_Lock)
            {
                if (s_TraceLog == null) return;
                try
                {
                    File.AppendAllText(s_TraceLog, string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}{3}",
                        DateTime.Now, Thread.CurrentThread.ManagedThreadId,
                        args.Length == 0 ? format : string.Format(format, args), Environment.NewLine));
                }
                catch (IOException) { }
            }
        }

        /// <summary>
        /// The last error raised on this thread by any engine object.
        /// </summary>
        internal static ErrorInfo LastError
        {
            get { return s_LastError ?? ErrorInfo.None; }
            set
            {
                s_LastError = value;
                Trace("Error {0}", value);
            }
        }
    }
}
