using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using ValleTec.Core;
using ValleTec.Encoding;
using ValleTec.Internet;
using Xunit;

namespace ValleTec.Tests.Downloader
{
    /// <summary>
    /// The jobs of the downloader below its window, run against the local test site that the
    /// site plug-in stand-in reads (stubs/TestVideoSite/site.py).
    /// </summary>
    public class DownloaderTests : IDisposable
    {
        private readonly string m_Folder;
        private readonly LocalServer m_Site;

        public DownloaderTests()
        {
            m_Folder = Path.Combine(Path.GetTempPath(), "vt_downloader_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Folder);
            m_Site = new LocalServer("stubs/TestVideoSite/site.py", "--root \"" + m_Folder + "\"");
            ValleTec.Downloaders.Manager.TestSiteURL = m_Site.URL;
        }

        public void Dispose()
        {
            m_Site.Dispose();
            Directory.Delete(m_Folder, true);
        }

        private static void Ffmpeg(string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("ffmpeg", "-loglevel error -y " + arguments);
            info.UseShellExecute = false;
            using (Process p = Process.Start(info))
            {
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }

        /// <summary>
        /// Runs one step on a ProgressItemBackgroundThread, as DownloaderDetails does, and returns
        /// the event it ended with.
        /// </summary>
        private static string RunStep(ProgressItem item)
        {
            string result = null;
            ManualResetEvent done = new ManualResetEvent(false);
            ProgressItemBackgroundThread thread = new ProgressItemBackgroundThread("TestStep");
            thread.ProgressItemSuccess += (s, e) => { result = "success"; done.Set(); };
            thread.ProgressItemError += (s, e) => { result = "error: " + e.ProgressItem.ErrorMessage; done.Set(); };
            thread.ProgressItemCanceled += (s, e) => { result = "canceled"; done.Set(); };
            thread.ProgressItem = item;
            thread.Run();
            Assert.True(done.WaitOne(TimeSpan.FromMinutes(2)), "the step did not end");
            return result;
        }

        /// <summary>
        /// The source's frame rate, and a size never above the source's (4:3 unless it is wide), as
        /// DownloaderDetails and ConverterDetails set them before the encode.
        /// </summary>
        private static void FitToSource(EncoderCMDSettings settings)
        {
            VideoInfo info = VideoInfo.GetFromPath(settings.InputPath);
            settings.VideoFrameRateDenominator = info.FramerateDenominator;
            settings.VideoFrameRateNumerator = info.FramerateNumerator;
            if (settings.VideoSize.Height > info.CompleteResolution.Height)
                settings.VideoSize = info.CompleteResolution;
            if (!info.IsWidescreen)
                settings.VideoSize = new System.Windows.Size((settings.VideoSize.Height / 3) * 4, settings.VideoSize.Height);
        }

        [Fact]
        public void PluginSearcherFindsTheTestSiteVideos()
        {
            File.WriteAllBytes(Path.Combine(m_Folder, "Red_Fox_Running.mp4"), new byte[16]);
            File.WriteAllBytes(Path.Combine(m_Folder, "Blue_Sky.mp4"), new byte[16]);
            File.WriteAllBytes(Path.Combine(m_Folder, "Fox_Den.mp4"), new byte[16]);

            VideoSearcher searcher = Assert.Single(DownloaderInfo.LoadSearchers(AppDomain.CurrentDomain.BaseDirectory));

            // Search runs this on a thread of its own, whose results the collection hands to the
            // thread that made it; Mono's Dispatcher cannot do that hand-over, so it runs here.
            searcher.Results = new ThreadSafeObservableCollection<VideoSearcherItem>();
            searcher.ThreadedParsePageWrapper(new VideoSearcherQuery("fox"));

            Assert.Equal(new[] { "Fox Den", "Red Fox Running" }, searcher.Results.Select(r => r.VideoName).OrderBy(n => n).ToArray());
            Assert.Equal(2, searcher.TotalAvailableVideos);
            Assert.StartsWith(m_Site.URL + "watch/", searcher.Results[0].PreviewURL);
        }

        private static string Ffprobe(string path)
        {
            ProcessStartInfo info = new ProcessStartInfo("ffprobe", "-v error -show_entries stream=codec_name,width,height -of csv=p=0 \"" + path + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output.Trim().Replace("\r", "");
            }
        }

        /// <summary>
        /// A page address through the steps DownloaderDetails chains: ParsePageProgressItem,
        /// DownloadProgressItemEx (over several connections, to a temp file) and
        /// EncoderCMDProgressItem to the format and quality chosen ("h264", "240p").
        /// </summary>
        [Fact]
        public void PageIsParsedDownloadedAndConvertedToTheChosenFormat()
        {
            string source = Path.Combine(m_Folder, "Test_Clip.mp4");
            Ffmpeg("-f lavfi -i testsrc=size=320x240:rate=25:duration=2 -f lavfi -i sine=duration=2 -c:v mpeg4 -c:a aac -shortest \"" + source + "\"");

            ParsePageProgressItem parse = new ParsePageProgressItem { Title = "Parsing", PageURL = m_Site.URL + "watch/Test_Clip" };
            Assert.Equal("success", RunStep(parse));
            Assert.Equal("Test Clip", parse.Download.Title);
            Assert.Equal(new FileInfo(source).Length, parse.DownloadSize);

            // InternetDownloaderDocument.Download: the settings of the chosen format and quality.
            EncoderCMDSettings settings = new EncoderCMDSettings();
            settings.OutputType = (EncoderCMDOutput)Enum.Parse(typeof(EncoderCMDOutput), "h264");
            settings.MetaData.Add("comment", "Computer");
            settings.ThreadCount = 1;
            settings.VideoSize = new System.Windows.Size(426, 240);

            // DownloaderDetails.Download: to a temp file with the source's extension.
            DownloadProgressItemEx download = new DownloadProgressItemEx();
            download.Title = "Downloading";
            download.TotalBytes = parse.DownloadSize;
            download.InputURL = parse.Download.URL;
            download.UserAgent = parse.Download.UserAgent;
            download.Referer = parse.Download.Referer;
            download.Cookies = parse.Download.Cookies;
            download.Connections = 3;
            download.OutputPath = TempManager.GetTempFile(parse.Download.Extension);
            settings.InputPath = download.OutputPath;
            settings.OutputPath = FileUtil.GenerateFilePath(m_Folder, parse.Download.Title, EncoderCMDSettings.GetOutputDevice(settings.OutputType).FileExtension);
            File.Create(settings.OutputPath).Close();
            Assert.Equal("success", RunStep(download));
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(download.OutputPath));

            // DownloaderDetails.DownloadThread_ProgressItemSuccess: never above the source's size.
            FitToSource(settings);
            EncoderCMDProgressItem encode = new EncoderCMDProgressItem(System.Windows.Threading.Dispatcher.CurrentDispatcher);
            encode.Title = "Encoding";
            encode.Settings = settings;
            Assert.Equal("success", RunStep(encode));

            Assert.Equal(Path.Combine(m_Folder, "Test Clip" + Path.GetExtension(settings.OutputPath)), settings.OutputPath);
            string[] streams = Ffprobe(settings.OutputPath).Split('\n');
            Assert.Contains("h264,320,240", streams);
            Assert.Contains("aac", streams);

            // FileCompleted queues the file for InternetDownloaderDocument.LoadInfoThread_DoWork:
            // its info and a thumbnail of the list's size (BGR, 3 bytes a pixel).
            Assert.True(VideoInfo.IsValidVideoPath(settings.OutputPath));
            VideoInfo outputInfo = VideoInfo.GetFromPath(settings.OutputPath);
            FileDecoderSettings fileSettings = new FileDecoderSettings(outputInfo);
            fileSettings.OutputVideoSize = new ValleTec.Encoder.Resolution(52, 30);
            Thumbnail thumbnail = new Thumbnail(fileSettings);
            thumbnail.MaxSeconds = 10;
            byte[] thumbnailData = thumbnail.GenerateThumbnail();
            Assert.Equal(52 * 30 * 3, thumbnailData.Length);
            Assert.True(thumbnailData.Distinct().Count() > 16, "the thumbnail is blank");
        }

        /// <summary>
        /// ConverterDetails.Convert on an audio file (Convert / Rip Audio of an mp3 download): its
        /// VideoInfo has no video, and EncoderCMDProgressItem converts it to wav all the same.
        /// </summary>
        [Fact]
        public void AudioFileIsConvertedToWav()
        {
            EncoderCMDSettings settings = new EncoderCMDSettings();
            settings.OutputType = EncoderCMDOutput.wav;
            settings.VideoSize = new System.Windows.Size(640, 360);
            settings.InputPath = Path.Combine(m_Folder, "Song.mp3");
            settings.OutputPath = Path.Combine(m_Folder, "Song.wav");
            Ffmpeg("-f lavfi -i sine=duration=3 -c:a libmp3lame \"" + settings.InputPath + "\"");

            FitToSource(settings);
            EncoderCMDProgressItem encode = new EncoderCMDProgressItem(System.Windows.Threading.Dispatcher.CurrentDispatcher);
            encode.Settings = settings;
            Assert.Equal("success", RunStep(encode));

            Assert.Equal("pcm_s16le", Ffprobe(settings.OutputPath));
            Assert.InRange(VideoInfo.GetFromPath(settings.OutputPath).Duration.TotalSeconds, 2.9, 3.1);
        }

        [Fact]
        public void PageNoDownloaderHandlesFailsTheParse()
        {
            ParsePageProgressItem parse = new ParsePageProgressItem { PageURL = "http://127.0.0.1:1/elsewhere" };
            Assert.StartsWith("error: No downloader can handle", RunStep(parse));
        }
    }
}
