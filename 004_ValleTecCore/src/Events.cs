/*
 * Tracks nested loading operations and raises BeginStatus when the first one starts, ChangeStatus
 * while others start, end or update, and EndStatus when none remain. The static methods forward to
 * the most recently constructed instance. That instance raises its events on the thread that built
 * it, using a synchronous Dispatcher.Invoke when the caller runs on another thread.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

namespace ValleTec.Core
{
    /// <summary>
    /// Instantiate this class to manage loading splash
    /// </summary>
    public class LoadingStatus
    {
        /// <summary>
        /// Replaced by each constructor call; while it is null, BeginLoadingStatus returns
        /// Guid.Empty and the other static methods do nothing.
        /// </summary>
        private static LoadingStatus g_Instance;

        private delegate Guid dOnBeginLoadingStatus(string text);
        private Dispatcher m_Dispatcher;
        /// <summary>
        /// Pending operations keyed by the id that Begin returns; Count decides between raising
        /// BeginStatus or EndStatus and raising ChangeStatus.
        /// </summary>
        private System.Collections.Generic.Dictionary<Guid, string> m_LoadingStatusList = new System.Collections.Generic.Dictionary<Guid, string>();

        public static Guid BeginLoadingStatus(string text)
        {
            if (g_Instance != null) return g_Instance.OnBeginLoadingStatus(text);
            return Guid.Empty;
        }
        public static Guid BeginLoadingStatus(string text, bool doevents)
        {
            if (g_Instance != null) return g_Instance.OnBeginLoadingStatus(text, doevents);
            return Guid.Empty;
        }
        public static void EndLoadingStatus(Guid id)
        {
            if (g_Instance != null) g_Instance.OnEndLoadingStatus(id);
        }
        public static void EndLoadingStatus(Guid id, bool doevents)
        {
            if (g_Instance != null) g_Instance.OnEndLoadingStatus(id, doevents);
        }
        public static void UpdateLoadingStatus(Guid id, string text)
        {
            if (g_Instance != null) g_Instance.OnUpdateLoadingStatus(id, text);
        }

        /// <summary>
        /// Build it on the thread whose Dispatcher should raise the events, and before loading
        /// starts, so that the static calls have an instance to reach.
        /// </summary>
        public LoadingStatus()
        {
            this.m_Dispatcher = Dispatcher.CurrentDispatcher;
            g_Instance = this;
        }
        public event BeginLoadingStatusEvent BeginStatus;
        public event ChangeLoadingStatusEvent ChangeStatus;
        public event EndLoadingStatusEvent EndStatus;

        private Guid OnBeginLoadingStatus(string text)
        {
            // Goes back through the static entry point, so it acts on g_Instance, which is not
            // necessarily this instance.
            return BeginLoadingStatus(text, true);
        }
        private Guid OnBeginLoadingStatus(string text, bool doevents)
        {
            var guid = Guid.NewGuid();
            m_LoadingStatusList.Add(guid, text);
            // Example: a first Begin makes Count 1 and raises BeginStatus; a nested second Begin
            // makes Count 2 and raises ChangeStatus with its own text.
            if (m_LoadingStatusList.Count == 1)
            {
                if (BeginStatus != null)
                {
                    // Invoke blocks the calling thread until the handler has run on the dispatcher
                    // thread.
                    if (m_Dispatcher.Thread != Thread.CurrentThread)
                        m_Dispatcher.Invoke(BeginStatus, DispatcherPriority.Normal, this, new LoadingStatusEventArgs(text, guid));
                    else
                        BeginStatus(this, new LoadingStatusEventArgs(text, guid));
                }
            }
            else
            {
                if (ChangeStatus != null)
                {
                    if (m_Dispatcher.Thread != Thread.CurrentThread)
                        m_Dispatcher.Invoke(ChangeStatus, DispatcherPriority.Normal, this, new LoadingStatusEventArgs(text, guid));
                    else
                        ChangeStatus(this, new LoadingStatusEventArgs(text, guid));
                }
            }
            
            return guid;
        }
        public void OnEndLoadingStatus(Guid id)
        {
            OnEndLoadingStatus(id, true);
        }
        public void OnEndLoadingStatus(Guid id, bool doevents)
        {
            // Removing an unknown id changes nothing, so with nothing pending EndStatus is still
            // raised, and otherwise ChangeStatus is.
            m_LoadingStatusList.Remove(id);
            if (m_LoadingStatusList.Count <= 0)
            {
                if (EndStatus != null)
                {
                    if (m_Dispatcher.Thread != Thread.CurrentThread)
                        m_Dispatcher.Invoke(EndStatus, DispatcherPriority.Normal, this, new LoadingStatusEventArgs("", id));
                    else
                        EndStatus(this, new LoadingStatusEventArgs("", id));
                }
            }
            else
            {
                if (ChangeStatus != null)
                {
                    // Falls back to the entry that Keys.Last() yields and reports the text it had
                    // at Begin, since updates are not stored.
                    var lastguid = m_LoadingStatusList.Keys.Last();
                    if (m_Dispatcher.Thread != Thread.CurrentThread)
                        m_Dispatcher.Invoke(ChangeStatus, DispatcherPriority.Normal, this, new LoadingStatusEventArgs(m_LoadingStatusList[lastguid], lastguid));
                    else
                        ChangeStatus(this, new LoadingStatusEventArgs(m_LoadingStatusList[lastguid], lastguid));
                }
            }
        }
        /// <summary>
        /// Raises ChangeStatus only; the stored text stays as it was, and the id is not checked
        /// against pending entries.
        /// </summary>
        private void OnUpdateLoadingStatus(Guid id, string text)
        {
            if (ChangeStatus != null)
            {
                if (m_Dispatcher.Thread != Thread.CurrentThread)
                    m_Dispatcher.Invoke(ChangeStatus, DispatcherPriority.Normal, this, new LoadingStatusEventArgs(text, id));
                else
                    ChangeStatus(this, new LoadingStatusEventArgs(text, id));
            }
        }
    }

    /// <summary>
    /// Text displayed on loading screen
    /// </summary>
    public class LoadingStatusEventArgs : EventArgs
    {
        /// <summary>
        /// EndStatus passes an empty text together with the id just ended.
        /// </summary>
        public LoadingStatusEventArgs(string text, Guid id)
        {
            this.Text = text;
            this.ID = id;
        }

        public string Text { get; set; }
        public Guid ID { get; set; }
    }
}
