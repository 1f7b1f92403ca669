/*
 * Defines disposable context nodes for native interop: one hands a held pointer to Module1.acv on
 * disposal, the other copies a managed string into an unmanaged UTF-16 buffer and frees it on
 * disposal.
 */
using System;
using System.Runtime.InteropServices;

namespace msclr.interop
{
    internal class context_node_base
    {
        public static bool _Needs_Context = true;

        public context_node_base()
        {
        }
    }

    internal class NativeHandle : context_node_base, IDisposable
    {
        private unsafe sbyte* _ptr;

        private unsafe void ReleasePointer()
        {
            Module1.acv((void*)_ptr);
        }

        /// <summary>
        /// The disposing flag is ignored, so the pointer is released on every call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            ReleasePointer();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal class UnicodeStringMarshaler : context_node_base, IDisposable
    {
        private IntPtr _ip;

        /// <summary>
        /// The caller's char pointer refers to this object's buffer and stays usable only until
        /// Dispose frees it.
        /// </summary>
        public unsafe UnicodeStringMarshaler(char** _to_object, string _from_object)
        {
            _ip = Marshal.StringToHGlobalUni(_from_object);

            *_to_object = (char*)_ip.ToPointer();
        }

        private void FreeBuffer()
        {
            if (_ip != IntPtr.Zero) Marshal.FreeHGlobal(_ip);
        }

        protected virtual void Dispose(bool disposing)
        {
            FreeBuffer();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
