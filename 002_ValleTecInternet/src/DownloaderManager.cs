/*
 * Base of the manager that DownloaderInfo loads from the downloaders DLL.
 */
namespace ValleTec.Internet
{
    public abstract class DownloaderManager
    {
        public abstract VideoSearcher[] GetSearchers();
        public abstract VideoDownloader[] GetDownloaders();
    }
}
