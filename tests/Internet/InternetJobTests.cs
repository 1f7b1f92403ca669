using System;
using System.IO;
using System.Threading;
using ValleTec.Core;
using ValleTec.Internet;
using Xunit;

namespace ValleTec.Tests.Internet
{
    public class InternetJobTests : IClassFixture<HttpServer>, IClassFixture<FtpServer>, IDisposable
    {
        private readonly HttpServer m_Http;
        private readonly FtpServer m_Ftp;
        private readonly string m_Folder;

        /// <summary>
        /// This job runs exactly the given items, handed over when the job starts.
        /// </summary>
        class StepsJob : ProgressItemJob
        {
            public ProgressItem[] Steps;
            protected override void OnStart()
            {
                base.OnStart();
                ProgressItems = Steps;
            }
        }

        public InternetJobTests(HttpServer http, FtpServer ftp)
        {
            m_Http = http;
            m_Ftp = ftp;
            m_Folder = Path.Combine(Path.GetTempPath(), "vt-net-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            try { Directory.Delete(m_Folder, true); } catch { }
        }

        /// <summary>
        /// Whichever end event fires first sets the result. The wait allows for the event being
        /// raised on another thread.
        /// </summary>
        static string Run(ProgressItem item)
        {
            var job = new StepsJob { Steps = new[] { item } };
            string result = null;
            var done = new ManualResetEvent(false);
            job.JobCompleted += (s, e) => { result = "completed"; done.Set(); };
            job.JobErroredOut += (s, e) => { result = "errored: " + job.ErrorMessage; done.Set(); };
            job.JobCanceled += (s, e) => { result = "canceled"; done.Set(); };
            job.Run();
            // The test fails after 60 s instead of hanging when no event comes.
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)), "the job raised no event");
            return result;
        }

        [Fact]
        public void DownloadProgressItemDownloadsAURLToAFile()
        {
            var item = new DownloadProgressItem();
            item.InputURL = m_Http.BaseURL + "file.bin";
            item.OutputFolder = m_Folder;
            Assert.Equal("completed", Run(item));
            string expected = Path.Combine(m_Folder, "file.bin");
            Assert.Equal(expected, item.OutputPath);
            Assert.Equal(m_Http.Content, File.ReadAllBytes(expected));
            Assert.Equal(m_Http.Content.Length, item.TotalBytes);
            // PercentComplete is a fraction, so 1 means done.
            Assert.Equal(1, item.PercentComplete);
        }

        [Fact]
        public void DownloadProgressItemKeepsAnExistingFileUnlessToldToOverwrite()
        {
            File.WriteAllText(Path.Combine(m_Folder, "file.bin"), "mine");
            var item = new DownloadProgressItem();
            item.InputURL = m_Http.BaseURL + "file.bin";
            item.OutputFolder = m_Folder;
            Assert.Equal("completed", Run(item));
            // When a file already exists, the download goes to "file (1).bin" and the existing
            // file is left alone.
            Assert.Equal(Path.Combine(m_Folder, "file (1).bin"), item.OutputPath);
            Assert.Equal("mine", File.ReadAllText(Path.Combine(m_Folder, "file.bin")));
            Assert.Equal(m_Http.Content, File.ReadAllBytes(item.OutputPath));
        }

        [Fact]
        public void DownloadProgressItemFailsOnAMissingPage()
        {
            var item = new DownloadProgressItem();
            item.InputURL = m_Http.BaseURL + "missing.bin";
            item.OutputFolder = m_Folder;
            Assert.StartsWith("errored", Run(item));
            // A 404 leaves no file behind.
            Assert.False(File.Exists(Path.Combine(m_Folder, "missing.bin")));
        }

        [Fact]
        public void DownloadProgressItemWithAMalformedURLLeavesTheExistingFile()
        {
            File.WriteAllText(Path.Combine(m_Folder, "file.bin"), "mine");
            var item = new DownloadProgressItem();
            item.InputURL = "no scheme/file.bin";
            item.OutputFolder = m_Folder;
            // Even with Overwrite set, a URL without a scheme must leave the existing file
            // untouched. The job's outcome is not checked.
            item.Overwrite = true;
            Run(item);
            Assert.Equal("mine", File.ReadAllText(Path.Combine(m_Folder, "file.bin")));
        }

        [Fact]
        public void FTPUploadProgressItemCreatesTheFolderAndUploads()
        {
            string input = Path.Combine(m_Folder, "my clip.mp4");
            byte[] data = new byte[50000];
            new Random(3).NextBytes(data);
            File.WriteAllBytes(input, data);

            // A fresh folder name each run means CreatePath has to create the folder.
            string folder = Guid.NewGuid().ToString("N");
            var item = new FTPUploadProgressItem();
            item.InputPath = input;
            item.HostName = m_Ftp.Host;
            item.UserName = FtpServer.USER;
            item.Password = FtpServer.PASSWORD;
            item.CreatePath = folder;
            Assert.Equal("completed", Run(item));

            // The space is taken out of the uploaded file name.
            string uploaded = Path.Combine(Path.Combine(m_Ftp.Root, folder), "myclip.mp4");
            Assert.True(File.Exists(uploaded), "nothing was uploaded to " + uploaded);
            Assert.Equal(data, File.ReadAllBytes(uploaded));
            Assert.Equal(1, item.PercentComplete);
        }

        [Fact]
        public void FTPUploadProgressItemFailsWithWrongCredentials()
        {
            string input = Path.Combine(m_Folder, "a.bin");
            File.WriteAllBytes(input, new byte[10]);
            var item = new FTPUploadProgressItem();
            item.InputPath = input;
            item.HostName = m_Ftp.Host;
            item.UserName = FtpServer.USER;
            item.Password = "wrong";
            item.CreatePath = Guid.NewGuid().ToString("N");
            Assert.StartsWith("errored", Run(item));
        }
    }
}
