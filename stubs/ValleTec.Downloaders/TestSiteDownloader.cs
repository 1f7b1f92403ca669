// Stand-in for the site plug-in ValleTec.Downloaders.dll: the downloader of the local test site.
using System;
using System.IO;
using System.Text.RegularExpressions;
using ValleTec.Internet;

namespace ValleTec.Downloaders
{
    /// <summary>
    /// Finds the video of a test site page (/watch/...): its title and its &lt;video src&gt;.
    /// </summary>
    public class TestSiteDownloader : VideoDownloader
    {
        private static readonly Regex TITLE_REGEX = new Regex("<title>(?<title>[^<]*)</title>");
        private static readonly Regex VIDEO_REGEX = new Regex("<video src=\"(?<src>[^\"]+)\"");

        public override bool CanHandleURL(string url)
        {
            return url.StartsWith(Manager.TestSiteURL, StringComparison.CurrentCultureIgnoreCase);
        }

        public override VideoDownloaderItem[] FindDownloadURL(string url)
        {
            WebClientEx wc = new WebClientEx();
            string html = wc.DownloadString(url);

            Match video = VIDEO_REGEX.Match(html);
            if (!video.Success)
            {
                return new VideoDownloaderItem[] { };
            }

            VideoDownloaderItem item = new VideoDownloaderItem();
            item.URL = new Uri(new Uri(url), video.Groups["src"].Value).ToString();
            item.Title = System.Net.WebUtility.HtmlDecode(TITLE_REGEX.Match(html).Groups["title"].Value);
            item.Extension = Path.GetExtension(new Uri(item.URL).AbsolutePath);
            // The page's cookies and address go with the download request, as a browser sends them.
            item.Cookies = wc.Cookies;
            item.Referer = url;
            item.UserAgent = wc.UserAgent;

            return new VideoDownloaderItem[] { item };
        }
    }
}
