/*
 * Loads the searchers from the downloaders DLL in the application's base directory and adds each
 * one to Searchers, which must be assigned before the job starts.
 */
using System;
using ValleTec.Core;

namespace ValleTec.Internet
{
    public class LoadSearchersJob : Job
    {
        public ThreadSafeObservableCollection<VideoSearcher> Searchers { get; set; }

        protected override void OnStart()
        {
            base.OnStart();

            VideoSearcher[] searchers = DownloaderInfo.LoadSearchers(AppDomain.CurrentDomain.BaseDirectory);

            for (int i = 0; i < searchers.Length; i++)
            {
                Searchers.Add(searchers[i]);
            }
        }
    }
}
