/*
 * Disposable wrapper that stores a native media info pointer and returns it unchanged from
 * GetPointer.
 */
using System.Windows.Forms;

using cyvevio.burner;

namespace SolteLin.Burner
{
    internal class MediaInfoClass : DisposableClass, MediaInfo
    {
        unsafe private cyvevio.burner.IMediaInfo* m_pMediaInfo;

        unsafe public MediaInfoClass(cyvevio.burner.IMediaInfo* pMediaInfo)
        {
            // If construction throws before bSuccess is set, the finally block calls Dispose on
            // the partly built object.
            bool bSuccess = false;
            try
            {
                m_pMediaInfo = pMediaInfo;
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
            return (void*)m_pMediaInfo;
        }
    }
}
