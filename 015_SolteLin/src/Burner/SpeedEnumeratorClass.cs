/*
 * Wraps a native speed enumerator pointer and serves it as both SpeedEnumerator and
 * SpeedCollection, returning it raw through GetPointer.
 */
using System.Windows.Forms;

using cyvevio.burner;

namespace SolteLin.Burner
{
    internal class SpeedEnumeratorClass : DisposableClass, SpeedEnumerator,  SpeedCollection
    {
        unsafe private cyvevio.burner.ISpeedEnum* m_pUnmanaged;

        unsafe public SpeedEnumeratorClass(cyvevio.burner.ISpeedEnum* pUnmanaged)
        {
            // If construction throws before bSuccess is set, Dispose runs in the finally block.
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

        unsafe public void* GetPointer()
        {
            return (void*)m_pUnmanaged;
        }
    }
}
