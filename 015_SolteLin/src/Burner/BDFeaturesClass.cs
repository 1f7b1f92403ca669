/*
 * Keeps the native BD feature reference pointer given to the constructor and hands it back
 * unchanged through GetPointer.
 */
using System.Windows.Forms;

using cyvevio.burner;

namespace SolteLin.Burner
{
    internal class BDFeaturesClass : BDFeatures
    {
        unsafe private cyvevio.burner.IBDFeaturesRef* m_pUnmanaged;

        unsafe public BDFeaturesClass(cyvevio.burner.IBDFeaturesRef* pUnmanaged)
        {
            m_pUnmanaged = pUnmanaged;
        }

        unsafe public void* GetPointer()
        {
            return (void*)m_pUnmanaged;
        }
    }
}
