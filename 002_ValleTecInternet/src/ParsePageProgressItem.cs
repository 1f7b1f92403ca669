using System;
using System.Net;
using ValleTec.Core;

namespace ValleTec.Internet
{
    /// <summary>
    /// Finds the video of a page through the site plug-in (the first downloader that can handle
    /// the address), and its size with a HEAD request.
    /// </summary>
    public class ParsePageProgressItem : ProgressItem
    {
        /// <summary>
        /// The address of the page that shows the video.
        /// </summary>
        public string PageURL { get; set; }

        /// <summary>
        /// The video found on the page: its address, title, extension and the request headers
        /// and cookies to fetch it with.
        /// </summary>
        public VideoDownloaderItem Download { get; private set; }

        /// <summary>
        /// The size of the video in bytes, 0 when the server does not tell it.
        /// </summary>
        public long DownloadSize { get; private set; }

        public ParsePageProgressItem()
        {
            Title = "Parsing Page";
        }

        public override void OnStart()
        {
            base.OnStart();

            if (PageURL == null)
            {
                throw new NullReferenceException("The page URL is null");
            }

            Logger.WriteHeader("Parse Page");
            Logger.WriteLine("Page: " + PageURL);

            VideoDownloader[] downloaders = DownloaderInfo.LoadDownloaders(AppDomain.CurrentDomain.BaseDirectory);
            VideoDownloader downloader = Array.Find(downloaders, d => d.CanHandleURL(PageURL));
            if (downloader == null)
            {
                throw new NotSupportedException("No downloader can handle the page " + PageURL);
            }

            VideoDownloaderItem[] items = downloader.FindDownloadURL(PageURL);
            if (items == null || items.Length == 0)
            {
                throw new Exception("No video was found on the page " + PageURL);
            }
            Download = items[0];

            if (m_ShouldCancel)
            {
                return;
            }

            WebClientEx wc = new WebClientEx();
            wc.DownloadHeadersOnly = true;
            if (Download.Cookies != null)
            {
                wc.Cookies = Download.Cookies;
            }
            if (Download.Referer != null)
            {
                wc.Referer = Download.Referer;
            }
            if (Download.UserAgent != null)
            {
                wc.UserAgent = Download.UserAgent;
            }
            wc.DownloadData(Download.URL);

            long size;
            if (long.TryParse(wc.ResponseHeaders[HttpResponseHeader.ContentLength], out size))
            {
                DownloadSize = size;
            }

            Logger.WriteLine("Video: {0} ({1} bytes)", Download.URL, DownloadSize);
        }
    }
}
