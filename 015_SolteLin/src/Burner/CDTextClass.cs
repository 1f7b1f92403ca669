/*
 * Wraps a native CD-Text pointer in a disposable class and returns it unchanged from GetPointer.
 */
using System.Windows.Forms;

using cyvevio.burner;

namespace SolteLin.Burner
{
    internal class CDTextClass : DisposableClass, CDText
    {
        unsafe private cyvevio.burner.ICDText* m_pCDText;

        unsafe public CDTextClass(cyvevio.burner.ICDText* pCDText)
        {
            // The bSuccess flag makes Dispose run if the constructor throws before finishing, so a
            // half-built object is torn down.
            bool bSuccess = false;
            try
            {
                m_pCDText = pCDText;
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
            return (void*)m_pCDText;
        }
    }
}
