/*
 * Disposable wrapper over a native device enumerator pointer. Its indexers and path factory route
 * to the GetItem and CreateDeviceFromSystemPath overloads of this partial class.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;

using cyvevio.burner;

namespace SolteLin.Burner
{
    internal partial class DeviceEnumeratorClass : DisposableClass, DeviceEnumerator
    {
        unsafe private cyvevio.burner.IDeviceEnum* m_pUnmanaged;

        unsafe public DeviceEnumeratorClass(cyvevio.burner.IDeviceEnum* pEnumerator)
        {
            // If the constructor throws before bSuccess is set, Dispose runs so the partly built
            // wrapper is released.
            bool bSuccess = false;
            try
            {
                m_pUnmanaged = pEnumerator;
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
        /// U1 marks bExclusive as a one-byte boolean when marshaled.
        /// </summary>
        public virtual Device this[int nIndex, [MarshalAs(UnmanagedType.U1)]bool bExclusive]
        {
            get
            {
                return GetItem(nIndex, bExclusive);
            }
        }

        /// <summary>
        /// Calls GetItem(nIndex) with no exclusive flag; use the two-argument indexer to choose
        /// exclusive access.
        /// </summary>
        public virtual Device this[int nIndex]
        {
            get
            {
                return GetItem(nIndex);
            }
        }

        /// <summary>
        /// Defaults the second argument to false, so CreateDeviceFromSystemPath(path) equals
        /// CreateDeviceFromSystemPath(path, false).
        /// </summary>
        public virtual Device CreateDeviceFromSystemPath(string systemPath)
        {
            return CreateDeviceFromSystemPath(systemPath, false);
        }

        unsafe public void* GetPointer()
        {
            return (void*)m_pUnmanaged;
        }
    }
}
