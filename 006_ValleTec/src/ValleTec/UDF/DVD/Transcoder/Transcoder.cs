/*
 * Owns a native multiplexer through a raw pointer and releases it on Dispose by running its native
 * destructor and then freeing its memory.
 */
using System;
using System.Runtime.InteropServices;

namespace ValleTec.UDF.DVD.Transcoder
{
    public class Transcoder : IDisposable
    {
        private unsafe Multiplexer* m_Multiplexer;

        private unsafe void ReleaseMultiplexer()
        {
            Multiplexer* multiplexer = this.m_Multiplexer;
            if (multiplexer != null)
            {
                Multiplexer* pointer2 = multiplexer;
                Native.MultiplexerDestruct(pointer2);
                Native.delete((void*) pointer2);
                // Cleared after freeing so repeated Dispose calls find null and do nothing.
                this.m_Multiplexer = null;
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseMultiplexer();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
