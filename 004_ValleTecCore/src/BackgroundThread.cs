using System;
using System.Threading;

namespace ValleTec.Core
{
    /// <summary>
    /// Runs DoWork on a named background thread. Completed and ProgressChanged are raised through
    /// the synchronization context of the thread that called Run (the UI thread in a WPF
    /// program), or on the worker thread when that thread has none. IsBusy is false again by the
    /// time Completed runs, so Completed may call Run for the next piece of work.
    /// </summary>
    public class BackgroundThread
    {
        private readonly string m_Name;
        private Thread m_Thread;
        private SynchronizationContext m_Context;
        private volatile bool m_IsBusy;
        private volatile bool m_CancellationPending;

        public BackgroundThread(string name)
        {
            m_Name = name;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public bool ThreadReportsProgress { get; set; }
        public bool ThreadSupportsCancellation { get; set; }

        public BackgroundThreadDoWork DoWork { get; set; }
        public BackgroundThreadCompleted Completed { get; set; }
        public BackgroundThreadProgressChanged ProgressChanged { get; set; }

        public bool IsBusy
        {
            get { return m_IsBusy; }
        }

        /// <summary>
        /// Set by Cancel; DoWork polls it to stop early.
        /// </summary>
        public bool CancellationPending
        {
            get { return m_CancellationPending; }
        }

        public void Run()
        {
            Run(null);
        }

        /// <summary>
        /// Starts DoWork with argument; throws AlreadyRunningException while the work of an
        /// earlier Run is not done.
        /// </summary>
        public void Run(object argument)
        {
            if (m_IsBusy)
                throw new AlreadyRunningException();
            m_IsBusy = true;
            m_CancellationPending = false;
            m_Context = SynchronizationContext.Current;
            m_Thread = new Thread(() => ThreadProc(argument));
            m_Thread.Name = m_Name;
            m_Thread.IsBackground = true;
            m_Thread.Start();
        }

        /// <summary>
        /// Asks the work to stop.
        /// </summary>
        public virtual void Cancel()
        {
            if (!ThreadSupportsCancellation)
                throw new InvalidOperationException("The thread " + m_Name + " does not support cancellation");
            m_CancellationPending = true;
        }

        /// <summary>
        /// Raises ProgressChanged with the part done.
        /// </summary>
        public void ReportProgress(double progressPercentage)
        {
            if (!ThreadReportsProgress)
                throw new InvalidOperationException("The thread " + m_Name + " does not report progress");
            BackgroundThreadProgressChanged handler = ProgressChanged;
            if (handler != null)
                Raise(() => handler(progressPercentage));
        }

        /// <summary>
        /// Blocks until the worker thread has ended.
        /// </summary>
        public void WaitUntilDone()
        {
            Thread thread = m_Thread;
            if (thread != null && thread != Thread.CurrentThread)
                thread.Join();
        }

        private void ThreadProc(object argument)
        {
            object result = null;
            Exception error = null;
            try
            {
                if (DoWork != null)
                    result = DoWork(this, argument);
            }
            catch (Exception ex)
            {
                Logger.WriteLine("An exception occurred in the thread {0}", m_Name);
                Logger.WriteLine(ex);
                error = ex;
            }

            bool canceled = m_CancellationPending;
            m_IsBusy = false;
            BackgroundThreadCompleted handler = Completed;
            if (handler != null)
                Raise(() => handler(result, canceled, error));
        }

        private void Raise(Action action)
        {
            if (m_Context != null)
                m_Context.Post(state => action(), null);
            else
                action();
        }
    }
}
