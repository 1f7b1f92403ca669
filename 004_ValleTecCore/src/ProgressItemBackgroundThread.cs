/*
 * Wraps one ProgressItem in a BackgroundThread by wiring the DoWork, ProgressChanged and Completed
 * callbacks in the constructor. The work callback runs the item, and each timer tick of the item
 * reports its PercentComplete as thread progress. When the work ends, Completed reads the item's
 * ErrorMessage and IsCanceled to pick the outcome event.
 */
using System;

namespace ValleTec.Core
{
    /// <summary>
    /// Runs one ProgressItem on a background thread and reports it: ProgressItemUpdated on every
    /// tick, then exactly one of ProgressItemError (an error outranks a cancel),
    /// ProgressItemCanceled or ProgressItemSuccess. Events come on the thread that called Run,
    /// as BackgroundThread raises them.
    /// </summary>
    public class ProgressItemBackgroundThread : BackgroundThread
    {
        public event EventHandler<ProgressItemEventArgs> ProgressItemSuccess;
        public event EventHandler<ProgressItemEventArgs> ProgressItemUpdated;
        public event EventHandler<ProgressItemEventArgs> ProgressItemError;
        public event EventHandler<ProgressItemEventArgs> ProgressItemCanceled;

        public ProgressItemBackgroundThread(string name)
            : base(name)
        {
            ThreadReportsProgress = true;
            ThreadSupportsCancellation = true;
            DoWork = ProgressThread_DoWork;
            Completed = ProgressThread_Completed;
            ProgressChanged = ProgressThread_ProgressChanged;
        }

        /// <summary>
        /// The step to run; set before Run.
        /// </summary>
        public ProgressItem ProgressItem { get; set; }

        public override void Cancel()
        {
            // The item is told as well, so that work already inside OnStart sees m_ShouldCancel
            // and can stop early.
            base.Cancel();
            ProgressItem item = ProgressItem;
            if (item != null)
                item.OnCancel();
        }

        private object ProgressThread_DoWork(BackgroundThread sender, object argument)
        {
            ProgressItem item = ProgressItem;
            if (item == null)
                throw new InvalidOperationException("No progress item to run");
            // A cancel that arrives before the work starts is passed on here. ProgressItem.Run
            // does not clear m_ShouldCancel, so OnStart sees the flag and can return at once.
            if (CancellationPending)
                item.OnCancel();
            // The success flag that Run returns is ignored. Completed works out the outcome again
            // from ErrorMessage and IsCanceled on the item that is returned here.
            item.Run(() => ReportProgress(item.PercentComplete));
            return item;
        }

        /// <summary>
        /// The percentage argument is not used; handlers read progress from the item itself.
        /// </summary>
        private void ProgressThread_ProgressChanged(double progressPercentage)
        {
            if (ProgressItemUpdated != null)
                ProgressItemUpdated(this, new ProgressItemEventArgs(ProgressItem));
        }

        private void ProgressThread_Completed(object result, bool canceled, Exception error)
        {
            ProgressItem item = ProgressItem;
            // An exception from the work is copied into ErrorMessage only when the item set no
            // message of its own, so the item's message is kept.
            if (error != null && item != null && item.ErrorMessage == null)
                item.ErrorMessage = error.Message;

            if (error != null || (item != null && item.ErrorMessage != null))
            {
                if (ProgressItemError != null)
                    ProgressItemError(this, new ProgressItemEventArgs(item));
            }
            else if (canceled || item.IsCanceled)
            {
                if (ProgressItemCanceled != null)
                    ProgressItemCanceled(this, new ProgressItemEventArgs(item));
            }
            else
            {
                if (ProgressItemSuccess != null)
                    ProgressItemSuccess(this, new ProgressItemEventArgs(item));
            }
        }
    }
}
