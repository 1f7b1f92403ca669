/*
 * Keeps a list of objects tied to a marshaling context and disposes those that implement
 * IDisposable when the context is disposed.
 */
using System;
using System.Collections.Generic;

namespace msclr.interop
{
    internal class marshal_context : IDisposable
    {
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        public marshal_context()
        {
        }

        /// <summary>
        /// Walks the list from first to last node; entries that are not IDisposable are skipped.
        /// </summary>
        private void ReleaseNodes()
        {
            foreach (object obj in _clean_up_list)
            {
                IDisposable disposable = obj as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose call releases the entries; with disposing false nothing is
            // released.
            if (disposing)
            {
                ReleaseNodes();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public class CleanupMarker
        {
            public CleanupMarker()
            {
            }
        }
    }
}
