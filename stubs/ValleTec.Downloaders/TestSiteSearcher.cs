// Stand-in for the site plug-in ValleTec.Downloaders.dll: the searcher of the local test site.
using System;
using System.Text.RegularExpressions;
using ValleTec.Core;
using ValleTec.Internet;

namespace ValleTec.Downloaders
{
    /// <summary>
    /// Searches the test site: /search?q=..&amp;page=.. lists one "result" block per video. The
    /// caller sets Results (on its UI thread) before searching.
    /// </summary>
    public class TestSiteSearcher : VideoSearcher
    {
        private static readonly Regex RESULT_REGEX = new Regex("<div class=\"result\"><a href=\"(?<url>[^\"]+)\">(?<name>[^<]*)</a><p>(?<desc>[^<]*)</p></div>");
        private static readonly Regex TOTAL_REGEX = new Regex("<span class=\"total\">(?<total>\\d+)</span>");

        public override string Name
        {
            get { return "Local Test Site"; }
        }

        public override string GetURL(string searchphrase, int page)
        {
            return string.Format("{0}search?q={1}&page={2}", Manager.TestSiteURL.TrimEnd('/') + "/", Uri.EscapeDataString(searchphrase), page);
        }

        public override void ParsePage(string html)
        {
            Match total = TOTAL_REGEX.Match(html);
            if (total.Success)
            {
                TotalAvailableVideos = int.Parse(total.Groups["total"].Value);
            }

            Uri baseUri = new Uri(Manager.TestSiteURL);
            foreach (Match m in RESULT_REGEX.Matches(html))
            {
                VideoSearcherItem item = new VideoSearcherItem();
                item.VideoName = System.Net.WebUtility.HtmlDecode(m.Groups["name"].Value);
                item.VideoDescription = System.Net.WebUtility.HtmlDecode(m.Groups["desc"].Value);
                item.PreviewURL = new Uri(baseUri, m.Groups["url"].Value).ToString();
                item.Downloader = typeof(TestSiteDownloader);
                Results.Add(item);
                TotalVideos++;
            }
        }
    }
}
