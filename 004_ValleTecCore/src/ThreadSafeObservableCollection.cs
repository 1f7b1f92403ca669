using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Threading;

namespace ValleTec.Core
{
    /// <summary>
    /// A Obervable Collection that is thread safe.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Cached dispatcher.
        /// </summary>
        private Dispatcher m_Dispatcher = Dispatcher.CurrentDispatcher;

        /// <summary>
        /// Mono's Dispatcher.Invoke from another thread never returns; there no WPF binding needs
        /// the owner thread, so changes are made on the calling thread.
        /// </summary>
        private static readonly bool g_CanMarshal = Type.GetType("Mono.Runtime") == null;

        /// <summary>
        /// Whether a change must be sent to the dispatcher's thread.
        /// </summary>
        private bool MustMarshal
        {
            get { return g_CanMarshal && m_Dispatcher.Thread != Thread.CurrentThread; }
        }

        /// <summary>
        /// The ClearItems Delegate.
        /// </summary>
        private delegate void ClearItemsDelegate();

        /// <summary>
        /// Thread safe method for clearing the collection.
        /// </summary>
        protected override void ClearItems()
        {
            // The dispatcher is captured when the collection is constructed. The collection must
            // therefore be created on the thread that owns the bound UI, and changes from any
            // other thread are sent to that thread.
            if (MustMarshal)
            {
                // Invoke is synchronous. The calling thread waits until the change is done, and
                // CollectionChanged handlers run on the dispatcher thread.
                this.m_Dispatcher.Invoke(DispatcherPriority.Normal, new ClearItemsDelegate(ClearItems));
            }
            else
            {
                base.ClearItems();
            }
        }
        /// <summary>
        /// The InsertItem Delegate.
        /// </summary>
        private delegate void InsertItemDelegate(Int32 index, T item);
        
        /// <summary>
        /// Thread Safe way of inserting a item.
        /// </summary>
        protected override void InsertItem(Int32 index, T item)
        {
            if (MustMarshal)
            {
                // Public Add, Insert, Remove and indexer sets all route through these overrides,
                // so every change is marshalled the same way.
                this.m_Dispatcher.Invoke(DispatcherPriority.Normal, new InsertItemDelegate(InsertItem), index, item);
            }
            else
            {
                base.InsertItem(index, item);
            }
        }

        /// <summary>
        /// The MoveItem Delegate.
        /// </summary>
        private delegate void MoveItemDelegate(Int32 oldIndex, Int32 newIndex);
        
        /// <summary>
        /// Thread Safe Way of moving a item.
        /// </summary>
        protected override void MoveItem(Int32 oldIndex, Int32 newIndex)
        {
            if (MustMarshal)
            {
                this.m_Dispatcher.Invoke(DispatcherPriority.Normal, new MoveItemDelegate(MoveItem), oldIndex, newIndex);
            }
            else
            {
                base.MoveItem(oldIndex, newIndex);
            }
        }
        /// <summary>
        /// The RemoveItem Delegate.
        /// </summary>
        private delegate void RemoveitemDelegate(Int32 index);

        /// <summary>
        /// Thread Safe way of removing a item.
        /// </summary>
        protected override void RemoveItem(Int32 index)
        {
            if (MustMarshal)
            {
                this.m_Dispatcher.Invoke(DispatcherPriority.Normal, new RemoveitemDelegate(RemoveItem), index);
            }
            else
            {
                base.RemoveItem(index);
            }
        }
        /// <summary>
        /// The SetItem Delegate.
        /// </summary>
        private delegate void SetItemDelegate(Int32 index, T item);
        
        /// <summary>
        /// Thread safe way of setting a item.
        /// </summary>
        protected override void SetItem(Int32 index, T item)
        {
            if (MustMarshal)
            {
                this.m_Dispatcher.Invoke(DispatcherPriority.Normal, new SetItemDelegate(SetItem), index, item);
            }
            else
            {
                
                base.SetItem(index, item);
            }
        }
        
    }
}
