using System;
using System.Windows.Threading;

namespace ValleTec.Core
{
    /// <summary>
    /// A step that runs the program ExeName with Arguments. Each line the program writes goes to
    /// OnStdOutReceived or OnStdErrReceived; the step fails when the exit code (m_Process.ExitCode,
    /// which a subclass may rewrite after base.OnStart) is not 0, with m_LastMessage, the last
    /// error line, as its message.
    /// </summary>
    public class ProcessCallerProgressItem : ProgressItem
    {
        protected ProcessCaller m_Process = new ProcessCaller();
        protected string m_LastMessage;
        protected Dispatcher m_Dispatcher;

        /// <summary>
        /// The dispatcher of the thread that made the step, kept for subclasses that update
        /// objects owned by it.
        /// </summary>
        public ProcessCallerProgressItem(Dispatcher dispatcher)
        {
            m_Dispatcher = dispatcher;
            m_Process.StdOutReceived += (sender, e) => OnStdOutReceived(e);
            m_Process.StdErrReceived += (sender, e) => OnStdErrReceived(e);
        }

        public string ExeName { get; set; }
        public string Arguments { get; set; }
        public string WorkingDirectory { get; set; }

        public int ExitCode
        {
            get { return m_Process.ExitCode; }
        }

        /// <summary>
        /// Runs the program and waits for it to end; a canceled step ends the program.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            m_LastMessage = null;
            if (m_ShouldCancel)
                return;

            m_Process.FileName = ExeName;
            m_Process.Arguments = Arguments;
            m_Process.WorkingDirectory = WorkingDirectory;
            m_From = ExeName;

            Logger.WriteLine("Running: \"{0}\" {1}", ExeName, Arguments);
            m_Process.Run();
            Logger.WriteLine("{0} exited with code {1}", ExeName, m_Process.ExitCode);
        }

        public override void OnCancel()
        {
            base.OnCancel();
            m_Process.Cancel();
        }

        /// <summary>
        /// Fails the step when the program's exit code is not 0; otherwise raises Ending.
        /// </summary>
        public override void OnEnding()
        {
            if (m_Process.ExitCode != 0)
            {
                ErrorMessage = string.IsNullOrWhiteSpace(m_LastMessage)
                    ? string.Format("{0} failed with exit code {1}", System.IO.Path.GetFileName(ExeName), m_Process.ExitCode)
                    : m_LastMessage.Trim();
                return;
            }
            base.OnEnding();
        }

        /// <summary>
        /// One line the program wrote to stdout.
        /// </summary>
        protected virtual void OnStdOutReceived(DataReceivedEventArgs e)
        {
        }

        /// <summary>
        /// One line the program wrote to stderr; the last non-blank one is kept as m_LastMessage.
        /// </summary>
        protected virtual void OnStdErrReceived(DataReceivedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(e.Text))
                m_LastMessage = e.Text;
        }
    }
}
