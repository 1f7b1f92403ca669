/*
 * Base for a site search. Each Search call starts a new thread that builds the site URL with
 * GetURL, downloads it with a WebClientEx from GetWebClient, and passes the text to the subclass's
 * ParsePage, which fills Results. IsSearching is true while that thread runs, and any exception in
 * it is logged instead of reaching the caller.
 */
using System;
using System.Windows.Media;
using ValleTec.Core;
using System.Threading;

namespace ValleTec.Internet
{
    public abstract class VideoSearcher
    {
        public VideoSearcher()
        {
        }

        protected string UserAgent
        {
            get;
            set;
        }
        public abstract string Name
        {
            get;
        }
        public bool IsSearching
        {
            get;
            set;
        }
        public int TotalVideos
        {
            get;
            set;
        }
        public int TotalAvailableVideos
        {
            get;
            set;
        }
        public ThreadSafeObservableCollection<VideoSearcherItem> Results
        {
            get;
            set;
        }
        /// <summary>
        /// The site's icon, which the searcher sets; null for one that has none. It is held as an
        /// object behind a non-virtual property, so that searchers also load where WPF is missing
        /// (Mono), whose type loader resolves the types of every virtual member and field.
        /// </summary>
        public ImageSource Icon
        {
            get { return (ImageSource)m_Icon; }
            protected set { m_Icon = value; }
        }
        private object m_Icon;

        public void Search(string text)
        {
            Search(new VideoSearcherQuery(text, 1));
        }

        public void Search(string text, int page)
        {
            Search(new VideoSearcherQuery(text, page));
        }

        /// <summary>
        /// Returns at once and the thread is not kept, so callers follow progress through
        /// IsSearching and Results.
        /// </summary>
        public void Search(VideoSearcherQuery query)
        {
            Thread thread = new Thread(ThreadedParsePageWrapper);
            thread.Start(query);
        }

        public abstract string GetURL(string searchphrase, int page);

        public virtual void ThreadedParsePageWrapper(object query)
        {
            IsSearching = true;

            try
            {
                // A query that is not a VideoSearcherQuery makes q null and ends up in the catch
                // below.
                VideoSearcherQuery q = query as VideoSearcherQuery;
                var searchTerm = GetURL(q.Search, q.Page);
                var data = DownloadPage(searchTerm);

                ParsePage(data);
            }
            catch (Exception e)
            {
                Logger.WriteLine("Unhandled Searcher Exception");
                Logger.WriteLine(e);
            }

            IsSearching = false;
        }

        protected virtual string DownloadPage(string url)
        {
            WebClientEx wc = GetWebClient();
            return wc.DownloadString(url);
        }

        /// <summary>
        /// Overriding this changes the client that every DownloadPage call uses; by default it has
        /// WebClientEx's Firefox user agent and a new cookie container.
        /// </summary>
        protected virtual WebClientEx GetWebClient()
        {
            WebClientEx wc = new WebClientEx();
            
            return wc;
        }

        /// <summary>
        /// Runs on the search thread, so it adds to Results from there.
        /// </summary>
        public abstract void ParsePage(string html);
    }
}
