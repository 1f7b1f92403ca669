/*
 * Runs a small AddFilesJob subclass over a folder tree and a single file and checks which items it
 * collects. The subclass accepts only names ending in .mp4 and turns each path into its file name,
 * and the job walks subfolders because IsRecursive is set.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ValleTec.Core;
using Xunit;

namespace ValleTec.Tests.Core
{
    public class AddFilesJobTests
    {
        class AddVideosJob : AddFilesJob<string>
        {
            protected override bool CanAddFile(string path)
            {
                // This EndsWith check is case-sensitive, so .MP4 would be refused.
                return path.EndsWith(".mp4");
            }

            protected override string GetItemFromPath(string path)
            {
                // Throws for broken.mp4, so the test can check that one unreadable file is skipped
                // without failing the job.
                if (path.Contains("broken"))
                    throw new IOException("unreadable");
                return Path.GetFileName(path);
            }
        }

        [Fact]
        public void AddFilesJobAddsTheMatchingFilesOfFoldersAndPaths()
        {
            string root = Path.Combine(Path.GetTempPath(), "vt-add-" + Guid.NewGuid().ToString("N"));
            string sub = Path.Combine(root, "sub");
            Directory.CreateDirectory(sub);
            try
            {
                foreach (string name in new[] { "a.mp4", "b.txt", "broken.mp4" })
                    File.WriteAllText(Path.Combine(root, name), "");
                File.WriteAllText(Path.Combine(sub, "c.mp4"), "");
                string single = Path.Combine(Path.GetTempPath(), "vt-single-" + Guid.NewGuid().ToString("N") + ".mp4");
                File.WriteAllText(single, "");

                // The list is made on this thread and filled from the job's thread.
                var job = new AddVideosJob { Paths = new[] { root, single }, IsRecursive = true, ItemList = new ThreadSafeObservableCollection<string>() };
                var done = new ManualResetEvent(false);
                job.JobCompleted += (s, e) => done.Set();
                job.JobErroredOut += (s, e) => done.Set();
                job.Run();
                // Waiting on a ManualResetEvent works whether the job signals before or after this
                // call, since the event stays set.
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)), "the job did not end");
                // The single file lies outside root, so the finally block would not remove it.
                File.Delete(single);

                Assert.Null(job.ErrorMessage);
                // The ordering puts the single file last (false sorts before true) and the rest by
                // name. The expected list is therefore a.mp4, c.mp4, then the single file, with
                // b.txt and broken.mp4 absent.
                Assert.Equal(new[] { "a.mp4", "c.mp4", Path.GetFileName(single) }, job.ItemList.OrderBy(x => x == Path.GetFileName(single)).ThenBy(x => x).ToArray());
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
