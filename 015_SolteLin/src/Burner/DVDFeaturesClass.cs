/*
 * Keeps the native DVD feature reference pointer given to the constructor and returns it unchanged
 * from GetPointer, with no ownership.
 */
using System.Windows.Forms;

using cyvevio.burner;

namespace SolteLin.Burner
{
    internal class DVDFeaturesClass : DVDFeatures
    {
        unsafe private cyvevio.burner.IDVDFeaturesRef* m_pUnmanaged;

        unsafe public DVDFeaturesClass(cyvevio.burner.IDVDFeaturesRef* pUnmanaged)
        {
            m_pUnmanaged = pUnmanaged;
        }

        unsafe public void* GetPointer()
        {
            return (void*)m_pUnmanaged;
        }
    }
}
