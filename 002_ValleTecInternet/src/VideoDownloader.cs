/*
 * Base for a site handler that turns a page URL into downloadable items.
 */
namespace ValleTec.Internet
{
    public abstract class VideoDownloader
    {
        public abstract bool CanHandleURL(string url);
        public abstract VideoDownloaderItem[] FindDownloadURL(string url);
    }
}
