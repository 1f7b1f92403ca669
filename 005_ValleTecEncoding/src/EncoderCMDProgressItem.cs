using System;
using System.IO;
using System.Text;
using System.Windows.Threading;
using ValleTec.Core;

namespace ValleTec.Encoding
{
    /// <summary>
    /// The step that runs EncoderCMD.exe (beside the application) with Settings as its XML
    /// argument. Its "{total} {current}" stdout lines are the progress; an "[ERROR]:" line on
    /// stderr fails the step with its text.
    /// </summary>
    public class EncoderCMDProgressItem : ProcessCallerProgressItem
    {
        private const string ERROR_PREFIX = "[ERROR]:";

        private string m_Error;

        public EncoderCMDProgressItem(Dispatcher dispatcher)
            : base(dispatcher)
        {
            ExeName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EncoderCMD.exe");
        }

        public EncoderCMDSettings Settings { get; set; }

        public override void OnStart()
        {
            m_Error = null;
            m_To = Settings.OutputPath;
            Arguments = QuoteArgument(EncoderCMDSettings.SerializeToXML(Settings));
            base.OnStart();
        }

        /// <summary>
        /// Quotes one argument by the Windows command line rules, which Mono follows too: a quote
        /// is escaped by a backslash, and backslashes before a quote are doubled.
        /// </summary>
        private static string QuoteArgument(string arg)
        {
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in arg)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    sb.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    sb.Append('\\', backslashes);
                }
                backslashes = 0;
                sb.Append(c);
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        /// <summary>
        /// A progress line: total bytes, a space, current bytes.
        /// </summary>
        protected override void OnStdOutReceived(DataReceivedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(e.Text))
                return;
            string[] parts = e.Text.Trim().Split(' ');
            long total, current;
            if (parts.Length == 2 && long.TryParse(parts[0], out total) && long.TryParse(parts[1], out current))
            {
                m_TotalBytes = total;
                m_CurrentBytes = current;
            }
        }

        protected override void OnStdErrReceived(DataReceivedEventArgs e)
        {
            base.OnStdErrReceived(e);
            if (e.Text != null && e.Text.StartsWith(ERROR_PREFIX))
            {
                m_Error = e.Text.Substring(ERROR_PREFIX.Length).Trim();
                Logger.WriteLine("EncoderCMD error: {0}", m_Error);
            }
        }

        /// <summary>
        /// EncoderCMD reports a failed conversion by its [ERROR]: line; that fails the step even
        /// when the exit code is 0.
        /// </summary>
        public override void OnEnding()
        {
            if (m_Error != null)
            {
                ErrorMessage = m_Error;
                return;
            }
            base.OnEnding();
        }
    }
}
