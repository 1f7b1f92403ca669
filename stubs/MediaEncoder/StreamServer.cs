// Stand-in for the native media engine's stream protocol (part of ValleTec.Encoder.MediaEncoder):
// serves a settings object's Read/Seek callbacks to ffmpeg as a seekable HTTP resource on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ValleTec.Encoder
{
    /// <summary>
    /// Answers ffmpeg's HTTP range requests from an ISettings stream: Seek(pos, FFSEEK_SET) then
    /// Read. Seek(0, FFSEEK_SIZE) gives the length; without one the stream is sent once, in order.
    /// </summary>
    internal class StreamServer : IDisposable
    {
        private readonly ISettings m_Settings;
        private readonly TcpListener m_Listener;
        private readonly Thread m_Thread;
        private volatile bool m_Stopped;

        public StreamServer(ISettings settings)
        {
            m_Settings = settings;
            m_Listener = new TcpListener(IPAddress.Loopback, 0);
            m_Listener.Start();
            m_Thread = new Thread(AcceptLoop);
            m_Thread.IsBackground = true;
            m_Thread.Start();
        }

        public string Url
        {
            get { return "http://127.0.0.1:" + ((IPEndPoint)m_Listener.LocalEndpoint).Port + "/" + m_Settings.GuidID; }
        }

        private void AcceptLoop()
        {
            while (!m_Stopped)
            {
                TcpClient client;
                try
                {
                    client = m_Listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                var t = new Thread(() => Serve(client));
                t.IsBackground = true;
                t.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (NetworkStream net = client.GetStream())
                {
                    long start = 0;
                    bool ranged = false;
                    string line;
                    while (!string.IsNullOrEmpty(line = ReadLine(net)))
                    {
                        if (line.StartsWith("Range:", StringComparison.OrdinalIgnoreCase))
                        {
                            string spec = line.Substring(6).Trim();
                            if (spec.StartsWith("bytes="))
                            {
                                string from = spec.Substring(6).Split('-')[0];
                                if (long.TryParse(from, out start))
                                    ranged = true;
                            }
                        }
                    }

                    long size;
                    lock (m_Settings)
                        size = m_Settings.Seek(0, DecoderSettings.FFSEEK_SIZE);

                    var header = new StringBuilder();
                    if (size < 0)
                    {
                        // No length: one pass from the start, no seeking.
                        start = 0;
                        header.Append("HTTP/1.1 200 OK\r\n");
                    }
                    else if (start >= size && size > 0)
                    {
                        header.Append("HTTP/1.1 416 Range Not Satisfiable\r\nContent-Range: bytes */" + size + "\r\nConnection: close\r\n\r\n");
                        byte[] h416 = Encoding.ASCII.GetBytes(header.ToString());
                        net.Write(h416, 0, h416.Length);
                        return;
                    }
                    else if (ranged)
                    {
                        header.Append("HTTP/1.1 206 Partial Content\r\n");
                        header.Append("Content-Range: bytes " + start + "-" + (size - 1) + "/" + size + "\r\n");
                        header.Append("Content-Length: " + (size - start) + "\r\n");
                    }
                    else
                    {
                        header.Append("HTTP/1.1 200 OK\r\n");
                        header.Append("Content-Length: " + size + "\r\n");
                    }
                    header.Append("Accept-Ranges: bytes\r\nContent-Type: application/octet-stream\r\nConnection: close\r\n\r\n");
                    byte[] h = Encoding.ASCII.GetBytes(header.ToString());
                    net.Write(h, 0, h.Length);

                    byte[] buf = new byte[65536];
                    long pos = start;
                    while (!m_Stopped)
                    {
                        int read;
                        lock (m_Settings)
                        {
                            // Each connection keeps its own position, so two readers of one
                            // stream don't move each other.
                            if (size >= 0)
                                m_Settings.Seek(pos, DecoderSettings.FFSEEK_SET);
                            read = m_Settings.Read(buf, buf.Length);
                        }
                        if (read <= 0)
                            break;
                        net.Write(buf, 0, read);
                        pos += read;
                    }
                }
            }
            catch (IOException)
            {
                // ffmpeg closes the connection when it seeks elsewhere.
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private static string ReadLine(Stream s)
        {
            var sb = new StringBuilder();
            int b;
            while ((b = s.ReadByte()) >= 0)
            {
                if (b == '\n')
                    break;
                if (b != '\r')
                    sb.Append((char)b);
            }
            return sb.ToString();
        }

        public void Dispose()
        {
            m_Stopped = true;
            try
            {
                m_Listener.Stop();
            }
            catch (SocketException)
            {
            }
        }
    }
}
