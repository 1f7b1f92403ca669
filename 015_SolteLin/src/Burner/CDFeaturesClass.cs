/*
 * Keeps the native CD feature reference pointer given to the constructor and returns it unchanged
 * from GetPointer.
 */
using System.Windows.Forms;

using cyvevio.burner;

namespace SolteLin.Burner
{
	internal class CDFeaturesClass : CDFeatures
	{
		unsafe private cyvevio.burner.ICDFeaturesRef* m_pUnmanaged;

		unsafe public CDFeaturesClass(cyvevio.burner.ICDFeaturesRef* pUnmanaged)
		{
			m_pUnmanaged = pUnmanaged;
		}

		unsafe public void* GetPointer()
		{
			return (void*)m_pUnmanaged;
		}
	}
}
