using System;
using System.IO;
using System.Threading;
using ValleTec.Core;
using Xunit;

namespace ValleTec.Tests.Core
{
    /// <summary>
    /// A clear deletes every temp file the process registered, also those of steps that other
    /// tests are running, so these tests run on their own.
    /// </summary>
    [CollectionDefinition("TempManager", DisableParallelization = true)]
    public class TempManagerCollection
    {
    }

    [Collection("TempManager")]
    public class TempManagerTests
    {
        static void WaitUntilGone(string path)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while ((File.Exists(path) || Directory.Exists(path)) && DateTime.Now < end)
                Thread.Sleep(50);
        }

        [Fact]
        public void ClearRemovesTempFilesFoldersAndAddedFiles()
        {
            TempManager.Init();
            // Init clears the files left from an earlier run on a thread of its own; let it end.
            Thread.Sleep(500);

            string file = TempManager.GetTempFile("mp4");
            Assert.EndsWith(".mp4", file);
            File.WriteAllText(file, "data");

            string folder = TempManager.GetTempFolder();
            Assert.True(Directory.Exists(folder));
            File.WriteAllText(Path.Combine(folder, "inner.dat"), "data");

            string added = Path.Combine(Path.GetTempPath(), "vt-added-" + Guid.NewGuid().ToString("N") + ".dat");
            File.WriteAllText(added, "data");
            TempManager.AddNewTempFile(added);

            TempManager.ClearTempFiles();
            WaitUntilGone(file);
            WaitUntilGone(folder);
            WaitUntilGone(added);
            Assert.False(File.Exists(file));
            Assert.False(Directory.Exists(folder));
            Assert.False(File.Exists(added));
        }
    }
}
