/*
 * A WebClient whose requests carry the configured user agent, referer and a single cookie
 * container, so cookies set by a response go out with the client's later requests. With
 * DownloadHeadersOnly, a GET becomes a HEAD. The static helpers add a missing scheme to a URL and
 * test whether a URL can be fetched.
 */
using System;
using System.Net;

namespace ValleTec.Internet
{
    public class WebClientEx : WebClient
    {
        public const string FIREFOX_USER_AGENT = "Mozilla/5.0 (Windows; U; Windows NT 6.1; en-US; rv:1.9.2.9) Gecko/20100824 Firefox/3.6.9";
        public const string WGET_USER_AGENT = "Wget/1.12";

        public WebClientEx()
        {
            Cookies = new CookieContainer();
            DownloadHeadersOnly = false;
            
            UserAgent = FIREFOX_USER_AGENT;
        }

        public CookieContainer Cookies
        {
            get;
            set;
        }

        public bool DownloadHeadersOnly
        {
            get;
            set;
        }

        public string UserAgent
        {
            get;
            set;
        }

        public string Referer
        {
            get;
            set;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);

            // The headers and cookies apply only to HTTP(S) requests; other schemes get the plain
            // base request.
            if (request is HttpWebRequest)
            {
                HttpWebRequest http = request as HttpWebRequest;
                http.UserAgent = UserAgent;
                http.CookieContainer = Cookies;
                http.Referer = Referer;
            }

            if (DownloadHeadersOnly && request.Method == WebRequestMethods.Http.Get)
            {
                request.Method = WebRequestMethods.Http.Head;
            }

            return request;
        }

        public static string FixURL(string url)
        {
            if (!url.StartsWith("http://", StringComparison.CurrentCultureIgnoreCase) && !url.StartsWith("https://", StringComparison.CurrentCultureIgnoreCase))
            {
                url = "http://" + url;
            }

            return url;
        }
        public static bool URLExists(string url)
        {
            WebClientEx wc = new WebClientEx();

            try
            {
                Uri u = new Uri(FixURL(url));
                // Downloads the whole body; any exception, including an error status, returns
                // false.
                wc.DownloadString(u);

                return true;
            }
            catch
            {

            }

            return false;
        }
    }
}
