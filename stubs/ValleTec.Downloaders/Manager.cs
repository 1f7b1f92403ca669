// Stand-in for the site plug-in ValleTec.Downloaders.dll (ValleTec.Downloaders.Manager), the maker's
// own assembly that is not in the tree. DownloaderInfo loads it from the program's folder; it offers
// one searcher and one downloader for the local test site (stubs/TestVideoSite/site.py).
using ValleTec.Core;
using ValleTec.Internet;

namespace ValleTec.Downloaders
{
    /// <summary>
    /// The entry point that DownloaderInfo creates by name.
    /// </summary>
    public class Manager : DownloaderManager
    {
        /// <summary>
        /// Address of the local test site; the README and the tests start it on 127.0.0.1.
        /// </summary>
        public static readonly SettingProperty TestSiteURLProperty = SettingProperty.Register("TestSiteURL", typeof(string), "http://127.0.0.1:8650/");

        public static string TestSiteURL
        {
            get { return (string)SettingManager.GetSettingValue(TestSiteURLProperty); }
            set { SettingManager.SetSettingValue(TestSiteURLProperty, value); }
        }

        public override VideoSearcher[] GetSearchers()
        {
            return new VideoSearcher[] { new TestSiteSearcher() };
        }

        public override VideoDownloader[] GetDownloaders()
        {
            return new VideoDownloader[] { new TestSiteDownloader() };
        }
    }
}
