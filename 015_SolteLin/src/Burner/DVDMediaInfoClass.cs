/*
 * Stores the native DVD media info pointer passed to the constructor; nothing here reads or
 * releases it.
 */
using System.Windows.Forms;

using cyvevio.burner;

namespace SolteLin.Burner
{
    internal class DVDMediaInfoClass : DVDMediaInfo
    {
        unsafe private cyvevio.burner.IDVDMediaInfoXX* m_pUnmanaged;

        unsafe public DVDMediaInfoClass(cyvevio.burner.IDVDMediaInfoXX* pUnmanaged)
        {
            m_pUnmanaged = pUnmanaged;
        }
    }
}
