using System;

namespace ValleTec.Core
{
    /// <summary>
    /// A job made of steps: OnStart of a subclass fills ProgressItems, then the steps run one
    /// after another on the job's thread. The first step that fails ends the job with its error
    /// message; Cancel stops the running step and skips the rest.
    /// </summary>
    public class ProgressItemJob : Job
    {
        private int m_CurrentIndex = -1;
        private double m_CompletedBytes;

        public ProgressItemJob()
            : base()
        {
        }

        /// <summary>
        /// The steps, in the order they run.
        /// </summary>
        public ProgressItem[] ProgressItems { get; set; }

        /// <summary>
        /// The step that runs now, or null.
        /// </summary>
        public ProgressItem CurrentProgressItem
        {
            get
            {
                ProgressItem[] items = ProgressItems;
                int index = m_CurrentIndex;
                if (items == null || index < 0 || index >= items.Length)
                    return null;
                return items[index];
            }
        }

        /// <summary>
        /// The bytes of all steps together.
        /// </summary>
        public double TotalBytes
        {
            get
            {
                double total = 0;
                if (ProgressItems != null)
                {
                    foreach (ProgressItem item in ProgressItems)
                    {
                        if (item != null)
                            total += item.TotalBytes;
                    }
                }
                return total;
            }
        }

        /// <summary>
        /// The bytes of the finished steps plus those done in the running one.
        /// </summary>
        public double CurrentBytes
        {
            get
            {
                ProgressItem current = CurrentProgressItem;
                return m_CompletedBytes + (current != null ? current.CurrentBytes : 0);
            }
        }

        /// <summary>
        /// The part of the whole job done, from 0 to 1.
        /// </summary>
        public double PercentComplete
        {
            get
            {
                double total = TotalBytes;
                if (total <= 0)
                    return 0;
                return Math.Min(1, CurrentBytes / total);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            m_CurrentIndex = -1;
            m_CompletedBytes = 0;
        }

        protected override void OnRunProgressItems()
        {
            base.OnRunProgressItems();
            if (ProgressItems == null)
                return;

            for (int i = 0; i < ProgressItems.Length; i++)
            {
                if (m_ShouldCancel)
                    break;
                ProgressItem item = ProgressItems[i];
                if (item == null)
                    continue;

                m_CurrentIndex = i;
                UpdateTitle(item.Title);
                Logger.WriteLine("Starting step {0} of {1}: {2}", i + 1, ProgressItems.Length, item.Title);

                // Cancel may have come between the check above and the step becoming current.
                if (m_ShouldCancel)
                    break;
                bool success = item.Run(null);
                m_CompletedBytes += item.TotalBytes;

                if (item.ErrorMessage != null)
                {
                    ErrorMessage = item.ErrorMessage;
                    break;
                }
                if (!success)
                    break;
            }
            m_CurrentIndex = -1;
        }

        public override void Cancel()
        {
            base.Cancel();
            ProgressItem current = CurrentProgressItem;
            if (current != null)
                current.OnCancel();
        }
    }
}
