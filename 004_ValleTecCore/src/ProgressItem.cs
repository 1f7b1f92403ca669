using System;
using System.Threading;

namespace ValleTec.Core
{
    /// <summary>
    /// One step of a job. The runner (ProgressItemJob or ProgressItemBackgroundThread) calls
    /// OnStart, which does the work and returns when it is done, while OnTick is called every
    /// TICK_INTERVAL ms on a timer; then OnEnding (only when the step neither failed nor was
    /// canceled) and OnEnd. An exception thrown by the work, or an ErrorMessage it sets, fails the
    /// step. Progress is m_CurrentBytes of m_TotalBytes.
    /// </summary>
    public class ProgressItem
    {
        /// <summary>
        /// Milliseconds between two OnTick calls while the step runs.
        /// </summary>
        public const int TICK_INTERVAL = 250;

        protected string m_Title = "";
        protected string m_From = "";
        protected string m_To = "";
        protected string m_Status = "";
        protected double m_TotalBytes;
        protected double m_CurrentBytes;
        protected volatile bool m_ShouldCancel;
        private double m_Percent;

        /// <summary>
        /// Raised by OnEnding, after the work of the step succeeded.
        /// </summary>
        public event EventHandler Ending;

        public ProgressItem()
        {
            ErrorMessage = null;
        }

        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }

        /// <summary>
        /// What the step reads from, for display.
        /// </summary>
        public string From
        {
            get { return m_From; }
            set { m_From = value; }
        }

        /// <summary>
        /// What the step writes to, for display.
        /// </summary>
        public string To
        {
            get { return m_To; }
            set { m_To = value; }
        }

        /// <summary>
        /// The latest status text of the step.
        /// </summary>
        public string Status
        {
            get { return m_Status; }
        }

        /// <summary>
        /// Null while the step has not failed.
        /// </summary>
        public string ErrorMessage { get; set; }

        public double TotalBytes
        {
            get { return m_TotalBytes; }
            set { m_TotalBytes = value; }
        }

        public double CurrentBytes
        {
            get { return m_CurrentBytes; }
        }

        /// <summary>
        /// Whether the step was asked to stop.
        /// </summary>
        public bool IsCanceled
        {
            get { return m_ShouldCancel; }
        }

        /// <summary>
        /// The part done, from 0 to 1: m_CurrentBytes / m_TotalBytes, or the last UpdatePercent
        /// value when the step has no byte total.
        /// </summary>
        public double PercentComplete
        {
            get
            {
                if (m_TotalBytes > 0)
                    return Math.Max(0, Math.Min(1, m_CurrentBytes / m_TotalBytes));
                return m_Percent;
            }
        }

        /// <summary>
        /// Sets the progress as a part done, from 0 to 1; the current bytes follow from the total.
        /// </summary>
        protected void UpdatePercent(double percent)
        {
            m_Percent = Math.Max(0, Math.Min(1, percent));
            m_CurrentBytes = m_Percent * m_TotalBytes;
        }

        /// <summary>
        /// Does the work of the step.
        /// </summary>
        public virtual void OnStart()
        {
        }

        /// <summary>
        /// Called on a timer while OnStart runs, to poll progress.
        /// </summary>
        public virtual void OnTick()
        {
        }

        /// <summary>
        /// Asks the work to stop; OnStart sees m_ShouldCancel.
        /// </summary>
        public virtual void OnCancel()
        {
            m_ShouldCancel = true;
        }

        /// <summary>
        /// Called after the work succeeded; raises Ending.
        /// </summary>
        public virtual void OnEnding()
        {
            if (Ending != null)
                Ending(this, new EventArgs());
        }

        /// <summary>
        /// Called last, whatever the outcome.
        /// </summary>
        public virtual void OnEnd()
        {
        }

        /// <summary>
        /// Runs the step through OnStart, OnTick, OnEnding and OnEnd as the class summary says.
        /// tick is called after each OnTick. Returns true when the step succeeded.
        /// </summary>
        internal bool Run(Action tick)
        {
            ErrorMessage = null;
            m_CurrentBytes = 0;
            m_Percent = 0;
            object tickLock = new object();
            bool running = true;
            using (Timer timer = new Timer(state =>
            {
                lock (tickLock)
                {
                    if (!running)
                        return;
                    try
                    {
                        OnTick();
                        if (tick != null)
                            tick();
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLine("Progress update failed for {0}", Title);
                        Logger.WriteLine(ex);
                    }
                }
            }, null, TICK_INTERVAL, TICK_INTERVAL))
            {
                try
                {
                    OnStart();
                }
                catch (Exception ex)
                {
                    Logger.WriteLine("An exception occurred in the progress item {0}", Title);
                    Logger.WriteLine(ex);
                    ErrorMessage = ex.Message;
                }
                lock (tickLock)
                {
                    running = false;
                }
            }

            if (ErrorMessage == null && !m_ShouldCancel)
            {
                try
                {
                    OnEnding();
                }
                catch (Exception ex)
                {
                    Logger.WriteLine("An exception occurred while ending the progress item {0}", Title);
                    Logger.WriteLine(ex);
                    ErrorMessage = ex.Message;
                }
            }

            try
            {
                OnEnd();
            }
            catch (Exception ex)
            {
                Logger.WriteLine(ex);
                if (ErrorMessage == null)
                    ErrorMessage = ex.Message;
            }

            return ErrorMessage == null && !m_ShouldCancel;
        }
    }
}
