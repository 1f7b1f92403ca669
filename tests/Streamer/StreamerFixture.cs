using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using System.Xml;
using MediaStreamerDB;

namespace ValleTec.Tests.Streamer
{
    /// <summary>
    /// Runs MediaStreamerService once for the streamer tests as its users run it: under mono-service
    /// (MONO_IOMAP=all), from a copy of its build output in a run folder, with the SOAP database
    /// stand-in on a free port. The service gets its HTTP port (another free one) from the
    /// stand-in's hosts list through GetHost.
    /// </summary>
    public class StreamerFixture : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "streamer-" + Guid.NewGuid().ToString("N"));
        public readonly Guid VideoID = Guid.NewGuid();
        public readonly Guid AudioID = Guid.NewGuid();
        public readonly Guid NoExtensionID = Guid.NewGuid();
        public readonly Guid HostID = Guid.NewGuid();
        public readonly string VideoPath;
        public readonly string AudioPath;
        public readonly string HostsPath;
        public readonly int Port;
        public int ServiceProcessID;
        private readonly string m_Program;
        private MediaStreamerDBServer m_DB;

        public StreamerFixture()
        {
            Directory.CreateDirectory(Folder);
            VideoPath = Path.Combine(Folder, "clip.mp4");
            Run("ffmpeg", "-v error -f lavfi -i testsrc=size=320x240:rate=25:duration=20 -f lavfi -i sine=frequency=440:duration=20 -c:v libx264 -pix_fmt yuv420p -c:a aac \"" + VideoPath + "\"");
            AudioPath = Path.Combine(Folder, "tone.wav");
            Run("ffmpeg", "-v error -f lavfi -i sine=frequency=440:duration=3 \"" + AudioPath + "\"");

            string mediaFiles = Path.Combine(Folder, "MediaFiles.txt");
            File.Copy(VideoPath, Path.Combine(Folder, "clip"));
            File.WriteAllText(mediaFiles, string.Format("{0} 0 {1}\n{2} 1 {3}\n{4} 0 {5}\n", VideoID, VideoPath, AudioID, AudioPath, NoExtensionID, Path.Combine(Folder, "clip")));
            Port = FreePort();
            HostsPath = Path.Combine(Folder, "Hosts.txt");
            File.WriteAllText(HostsPath, string.Format("{0} {1}\n", HostID, Port));
            int dbPort = FreePort();
            m_DB = new MediaStreamerDBServer(mediaFiles, HostsPath);
            m_DB.Start(string.Format("http://127.0.0.1:{0}/", dbPort));

            // Two cache entries, the older one first, over the cache size of 1500 bytes.
            Directory.CreateDirectory(Path.Combine(Folder, "CacheData", "old"));
            File.WriteAllBytes(Path.Combine(Folder, "CacheData", "old", "a.ts"), new byte[1000]);
            Thread.Sleep(1100);
            Directory.CreateDirectory(Path.Combine(Folder, "CacheData", "new"));
            File.WriteAllBytes(Path.Combine(Folder, "CacheData", "new", "a.ts"), new byte[1000]);

            // The service's own build output, with its configuration pointed at this run.
            string program = Path.Combine(Folder, "program");
            string output = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "012_MediaStreamerService", "bin", "Debug"));
            Directory.CreateDirectory(program);
            foreach (string file in Directory.GetFiles(output))
                File.Copy(file, Path.Combine(program, Path.GetFileName(file)));
            string configPath = Path.Combine(program, "MediaStreamerService.exe.config");
            XmlDocument config = new XmlDocument();
            config.Load(configPath);
            config.SelectSingleNode("//client/endpoint/@address").Value = string.Format("http://127.0.0.1:{0}/MediaStreamerDB.asmx", dbPort);
            config.Save(configPath);
            // The user.config that Settings.Save writes, in the shape Mono writes it (the sections
            // are declared by the program's config): under mono-service it sits in
            // "<program>_Url_<SHA-1 of the program's file URL>" beside the program.
            string exe = Path.Combine(program, "MediaStreamerService.exe");
            string hash = BitConverter.ToString(SHA1.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(new Uri(exe).AbsoluteUri))).Replace("-", "").ToLowerInvariant();
            Directory.CreateDirectory(exe + "_Url_" + hash);
            File.WriteAllText(Path.Combine(exe + "_Url_" + hash, "user.config"), string.Format(USERCONFIG, HostID, Folder));
            m_Program = program;
            Start();

            // The first cache clean-up runs as the service starts; let it end before any request
            // adds to the cache.
            for (int i = 0; i < 100 && Directory.Exists(Path.Combine(Folder, "CacheData", "old")); i++)
                Thread.Sleep(100);
        }

        /// <summary>
        /// Starts the service under mono-service and waits until it listens on its port.
        /// </summary>
        public void Start()
        {
            ProcessStartInfo start = new ProcessStartInfo("mono-service", string.Format("-d:{0} -l:{0}/service.lock {1}/MediaStreamerService.exe", Folder, m_Program));
            start.UseShellExecute = false;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process launcher = Process.Start(start))
                launcher.WaitForExit();
            for (int i = 0; i < 300 && !CanConnect(); i++)
                Thread.Sleep(100);
            ServiceProcessID = int.Parse(File.ReadAllText(Path.Combine(Folder, "service.lock")).Trim());
            if (!CanConnect())
            {
                Dispose();
                throw new Exception("The service did not start listening on port " + Port);
            }
        }

        /// <summary>
        /// Stops the service (a kill, as its users stop it) and removes the lock file it leaves.
        /// </summary>
        public void Stop()
        {
            try
            {
                Process service = Process.GetProcessById(ServiceProcessID);
                Run("kill", ServiceProcessID.ToString());
                if (!service.WaitForExit(10000))
                    service.Kill();
            }
            catch (ArgumentException)
            {
            }
            // Mono's WaitForExit does not wait for a process that is not its child: wait until the
            // port is closed, so that a following Start does not reach the old service.
            for (int i = 0; i < 100 && CanConnect(); i++)
                Thread.Sleep(100);
            File.Delete(Path.Combine(Folder, "service.lock"));
        }

        public void Dispose()
        {
            Stop();
            m_DB.Stop();
            try { Directory.Delete(Folder, true); } catch { }
        }

        private const string USERCONFIG = @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <userSettings>
    <MediaStreamerService.Properties.Settings>
      <setting name=""HostID"" serializeAs=""String""><value>{0}</value></setting>
      <setting name=""CacheFolder"" serializeAs=""String""><value>{1}</value></setting>
      <setting name=""CacheMaxSize"" serializeAs=""String""><value>1500</value></setting>
    </MediaStreamerService.Properties.Settings>
  </userSettings>
</configuration>";

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private bool CanConnect()
        {
            try
            {
                using (TcpClient client = new TcpClient())
                    client.Connect(IPAddress.Loopback, Port);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs a tool and returns its standard output; throws when it fails.
        /// </summary>
        public static string Run(string tool, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(tool, arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new Exception(tool + " " + arguments + ": " + error.Result);
                return output;
            }
        }

        /// <summary>
        /// The codecs, container and duration ffprobe reads in a file, one "key=value" a line.
        /// </summary>
        public static string Probe(string path)
        {
            return Run("ffprobe", "-v error -show_entries stream=codec_name:format=format_name,duration -of default=nw=1 \"" + path + "\"");
        }

        /// <summary>
        /// Sends one request to the service and reads the answer until the service closes the socket.
        /// </summary>
        public HttpAnswer Request(string method, string pathAndQuery)
        {
            using (TcpClient client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, Port);
                client.ReceiveTimeout = 180000;
                NetworkStream stream = client.GetStream();
                byte[] request = System.Text.Encoding.ASCII.GetBytes(method + " " + pathAndQuery + " HTTP/1.1\r\nHost: 127.0.0.1\r\n\r\n");
                stream.Write(request, 0, request.Length);
                MemoryStream answer = new MemoryStream();
                stream.CopyTo(answer);
                return new HttpAnswer(answer.ToArray());
            }
        }
    }

    /// <summary>
    /// A raw HTTP answer: status line, headers and body; all empty when the service closed the
    /// socket without answering.
    /// </summary>
    public class HttpAnswer
    {
        public readonly string Status = "";
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly byte[] Body = new byte[0];

        public HttpAnswer(byte[] data)
        {
            string text = System.Text.Encoding.ASCII.GetString(data);
            int end = text.IndexOf("\r\n\r\n");
            if (end < 0)
                return;
            string[] lines = text.Substring(0, end).Split(new string[] { "\r\n" }, StringSplitOptions.None);
            Status = lines[0];
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                Headers[lines[i].Substring(0, colon)] = lines[i].Substring(colon + 1).Trim();
            }
            Body = new byte[data.Length - end - 4];
            Array.Copy(data, end + 4, Body, 0, Body.Length);
        }
    }
}
