/*
 * Runs a unit of work on a BackgroundWorker and reports how it ended. Run opens a loading status
 * with Title. The worker thread then calls OnStart and OnRunProgressItems, and any exception is
 * logged and its message kept in ErrorMessage. When the worker finishes, the loading status is
 * closed, OnCompleted runs, and exactly one of JobErroredOut, JobCanceled or JobCompleted is
 * raised.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Threading;

namespace ValleTec.Core
{
    public class Job
    {
        /// <summary>
        /// Volatile because Cancel can set it from another thread while the worker reads it;
        /// subclasses can poll it to stop early.
        /// </summary>
        protected volatile bool m_ShouldCancel;
        public event EventHandler JobCanceled;
        public event EventHandler JobCompleted;
        public event EventHandler JobErroredOut;
        private BackgroundWorker m_ThreadedWorker = new BackgroundWorker();
        /// <summary>
        /// Empty until Run obtains an ID; UpdateTitle and the completion handler use it to address
        /// the same loading status.
        /// </summary>
        private Guid m_LoadingStatusID = Guid.Empty;

        public string Title { get; set; }
        public string ErrorMessage { get; set; }

        public Job()
        {
            Title = Lang.GetText("TEXT_TITLE_PROCESSINGDATA");
            ErrorMessage = null;

            m_ThreadedWorker.DoWork += new DoWorkEventHandler(ThreadedWorker_DoWork);
            m_ThreadedWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ThreadedWorker_RunWorkerCompleted);
        }

        private void ThreadedWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Reset on each run, so a Cancel made before the worker starts is cleared, and a
            // reused Job does not keep the previous outcome.
            m_ShouldCancel = false;
            ErrorMessage = null;

            try
            {
                DateTime start = DateTime.Now;
                OnStart();
                OnRunProgressItems();
                DateTime end = DateTime.Now;

                TimeSpan t = end - start;
            }
            catch (Exception ex)
            {
                // Catching here keeps the exception from reaching BackgroundWorker, so the outcome
                // is signalled only through ErrorMessage.
                ErrorMessage = ex.Message;
                Logger.WriteLine("An exception occurred while trying to execute the current job");
                Logger.WriteLine(ex);
            }
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that called RunWorkerAsync when that thread
        /// has a synchronization context, such as a WPF dispatcher.
        /// </summary>
        private void ThreadedWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingStatus.EndLoadingStatus(m_LoadingStatusID);
            DateTime start = DateTime.Now;
            OnCompleted();

            // An error takes precedence over a cancel, so a job that is canceled and then fails
            // raises only JobErroredOut.
            if (ErrorMessage != null)
            {
                Logger.WriteLine("Error processing Job: " + ErrorMessage);
                if (JobErroredOut != null)
                    JobErroredOut(this, new EventArgs());
            }
            else if (m_ShouldCancel)
            {
                Logger.WriteLine("The user canceled the job");
                if (JobCanceled != null)
                    JobCanceled(this, new EventArgs());
            }
            else
            {
                if (JobCompleted != null)
                    JobCompleted(this, new EventArgs());
            }

            DateTime end = DateTime.Now;
            TimeSpan t = end - start;
        }

        public void Run()
        {
            m_LoadingStatusID = LoadingStatus.BeginLoadingStatus(Title);
            // BackgroundWorker throws InvalidOperationException here if the worker is still busy
            // from an earlier Run.
            m_ThreadedWorker.RunWorkerAsync();
        }

        public void UpdateTitle(string text)
        {
            LoadingStatus.UpdateLoadingStatus(m_LoadingStatusID, text);
        }

        public void RunAndWait()
        {
            Run();

            // The caller stays in this loop until the worker's IsBusy turns false.
            while (m_ThreadedWorker.IsBusy)
                Util.DoEvents();
        }

        public virtual void Cancel()
        {
            m_ShouldCancel = true;
        }

        protected virtual void OnStart() { }
        /// <summary>
        /// Runs on the worker thread after OnStart returns; ProgressItemJob runs here the steps
        /// that OnStart (its subclasses') put in ProgressItems.
        /// </summary>
        protected virtual void OnRunProgressItems() { }
        protected virtual void OnCompleted() { }
    }
}
