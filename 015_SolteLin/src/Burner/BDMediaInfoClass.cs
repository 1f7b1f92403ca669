/*
 * Stores the native BD media info pointer passed to the constructor; nothing here reads or
 * releases it.
 */
using System.Windows.Forms;

using cyvevio.burner;

namespace SolteLin.Burner
{
    internal class BDMediaInfoClass : BDMediaInfo
    {
        unsafe private cyvevio.burner.IBDMediaInfoXX* m_pUnmanaged;

        unsafe public BDMediaInfoClass(cyvevio.burner.IBDMediaInfoXX* pUnmanaged)
        {
            m_pUnmanaged = pUnmanaged;
        }
    }
}
