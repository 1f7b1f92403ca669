/*
 * One downloadable result from VideoDownloader.FindDownloadURL: the media URL, its title and
 * extension, and cookies, referer and user agent matching the like-named DownloadProgressItem
 * properties.
 */
using System.Net;
namespace ValleTec.Internet {
    public class VideoDownloaderItem
    {
        public string URL
        {
            get;
            set;
        }
        public string Title
        {
            get;
            set;
        }
        public string Extension
        {
            get;
            set;
        }
        public CookieContainer Cookies
        {
            get;
            set;
        }
        public string Referer
        {
            get;
            set;
        }
        public string UserAgent
        {
            get;
            set;
        }
    }
}
