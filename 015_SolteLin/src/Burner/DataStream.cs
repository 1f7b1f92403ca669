/*
 * Declares a caller-supplied data source that each call receives a context object; the members
 * cover open, read, seek, write, size query and close.
 */
using System.Runtime.InteropServices;

namespace SolteLin.Burner {
    public interface DataStream {
        [return: MarshalAs(UnmanagedType.U1)]
        bool Open(object context);

        /// <summary>
        /// The buffer size is passed separately from the array, and the int result carries the read
        /// outcome.
        /// </summary>
        int Read(byte[] readBuffer, int readBufferSize, object context);

        void Close(object context);

        long GetSize(object context);

        [return: MarshalAs(UnmanagedType.U1)]
        bool Seek(long offset, object context);

        [return: MarshalAs(UnmanagedType.U1)]
        bool Write(byte[] data, int dataLength, out int bytesWritten, object context);
    }
}
