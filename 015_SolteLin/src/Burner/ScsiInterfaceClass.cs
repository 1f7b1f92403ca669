/*
 * Disposable wrapper over a native SCSI interface pointer. Its shorter SendCommand overloads
 * forward to the six-argument overload with 180000 as the last argument.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;

using cyvevio.scsi;

namespace SolteLin.Burner
{
    internal partial class ScsiInterfaceClass : DisposableClass, ScsiInterface
    {
        unsafe private cyvevio.scsi.IScsiInterface* m_pUnmanaged;

        unsafe public ScsiInterfaceClass(cyvevio.scsi.IScsiInterface* pUnmanaged)
        {
            bool bSuccess = false;
            try
            {
                m_pUnmanaged = pUnmanaged;
                bSuccess = true;
            }
            finally
            {
                if (!bSuccess)
                {
                    Dispose();
                }
            }
        }

        /// <summary>
        /// U1 returns the result as a one-byte boolean when marshaled.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SendCommand(byte[] cdb, int cdbSize, ScsiCommandDirection direction,byte[] dataBuffer, int dataBufferSize)
        {
            // Keeps the caller's direction and buffer and fixes only the last argument; changing
            // that default means editing both overloads.
            return SendCommand(cdb, cdbSize, direction, dataBuffer, dataBufferSize, 180000); //3분
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SendCommand(byte[] cdb, int cdbSize)
        {
            // For commands with no data phase it passes direction Unspecified, a null buffer and
            // size 0.
            return SendCommand(cdb, cdbSize, ScsiCommandDirection.Unspecified, null, 0, 180000); //3분
        }

        unsafe public void* GetPointer()
        {
            return (void*)m_pUnmanaged;
        }
    }
}
