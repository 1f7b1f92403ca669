using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ValleTec.Tests.Internet
{
    static class Ports
    {
        /// <summary>
        /// A TCP port on 127.0.0.1 that is free now.
        /// </summary>
        public static int Free()
        {
            // Port 0 lets the OS pick a free port. The listener is stopped at once so that a
            // server can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>
    /// An HTTP server on 127.0.0.1 that serves /file.bin (the bytes of Content) and answers 404
    /// to anything else.
    /// </summary>
    public class HttpServer : IDisposable
    {
        private readonly HttpListener m_Listener = new HttpListener();
        private readonly Thread m_Thread;
        public byte[] Content { get; private set; }
        public string BaseURL { get; private set; }

        public HttpServer()
        {
            // The fixed seed gives the same 300 KiB on every run.
            Content = new byte[300 * 1024];
            new Random(7).NextBytes(Content);
            BaseURL = "http://127.0.0.1:" + Ports.Free() + "/";
            m_Listener.Prefixes.Add(BaseURL);
            m_Listener.Start();
            // A background thread does not keep the test process alive.
            m_Thread = new Thread(Serve) { IsBackground = true };
            m_Thread.Start();
        }

        private void Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext throws once the listener is closed, which ends the thread.
                    context = m_Listener.GetContext();
                }
                catch
                {
                    return;
                }
                try
                {
                    if (context.Request.Url.AbsolutePath == "/file.bin")
                    {
                        context.Response.ContentType = "application/octet-stream";
                        context.Response.ContentLength64 = Content.Length;
                        // A HEAD request gets the headers without a body.
                        if (context.Request.HttpMethod != "HEAD")
                            context.Response.OutputStream.Write(Content, 0, Content.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    // An error while answering one request is swallowed, so the loop keeps
                    // serving.
                    context.Response.Close();
                }
                catch
                {
                }
            }
        }

        public void Dispose()
        {
            m_Listener.Close();
        }
    }

    /// <summary>
    /// Debian's pyftpdlib FTP server on 127.0.0.1 with user "tester" / "secret" and write access
    /// to a temporary folder.
    /// </summary>
    public class FtpServer : IDisposable
    {
        private readonly Process m_Process;
        public string Root { get; private set; }
        public string Host { get; private set; }
        public const string USER = "tester";
        public const string PASSWORD = "secret";

        public FtpServer()
        {
            Root = Path.Combine(Path.GetTempPath(), "vt-ftp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            int port = Ports.Free();
            Host = "127.0.0.1:" + port;
            var info = new ProcessStartInfo("/usr/bin/python3",
                string.Format("-m pyftpdlib -i 127.0.0.1 -p {0} -w -d \"{1}\" -u {2} -P {3}", port, Root, USER, PASSWORD));
            info.UseShellExecute = false;
            info.RedirectStandardError = true;
            info.RedirectStandardOutput = true;
            m_Process = Process.Start(info);
            // Both streams are read and thrown away, so the server cannot block on a full pipe.
            m_Process.ErrorDataReceived += (s, e) => { };
            m_Process.OutputDataReceived += (s, e) => { };
            m_Process.BeginErrorReadLine();
            m_Process.BeginOutputReadLine();

            // The server is polled every 100 ms until its port accepts. The wait fails after 30 s
            // or at once if the process has exited.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (true)
            {
                try
                {
                    using (var client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, port);
                        break;
                    }
                }
                catch (SocketException)
                {
                    if (DateTime.Now > end || m_Process.HasExited)
                        throw new InvalidOperationException("The FTP server did not start");
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            try
            {
                if (!m_Process.HasExited)
                    m_Process.Kill();
                // Waiting for the exit lets the folder delete below find the server gone.
                m_Process.WaitForExit(5000);
            }
            catch { }
            try { Directory.Delete(Root, true); } catch { }
        }
    }
}
