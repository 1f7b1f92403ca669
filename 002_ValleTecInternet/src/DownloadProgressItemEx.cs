/*
 * Downloads InputURL into a temp file and then moves it to OutputPath. OnStart checks the inputs,
 * pre-sizes the temp file when m_TotalBytes is known, and runs DownloadRange either once for the
 * whole file or on one thread per byte range. Each thread writes at its own offset into the shared
 * file. The threads share m_Received, a byte counter added with Interlocked and copied into
 * m_CurrentBytes, and m_Failed, which stops every read loop once any connection throws. Only a
 * complete, uncancelled download replaces OutputPath.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using ValleTec.Core;

namespace ValleTec.Internet
{
    /// <summary>
    /// Downloads one file to OutputPath over one or more connections. With more than one
    /// connection and a known TotalBytes, each connection fetches its own byte range.
    /// </summary>
    public class DownloadProgressItemEx : ProgressItem
    {
        private const int BUFFER_SIZE = 65536;

        public string InputURL { get; set; }
        public string OutputPath { get; set; }
        public CookieContainer Cookies { get; set; }
        public string UserAgent { get; set; }
        public string Referer { get; set; }

        /// <summary>
        /// The number of parallel connections, 1 or more.
        /// </summary>
        public int Connections { get; set; }

        /// <summary>
        /// Bytes written so far across all connections; progress reads it through m_CurrentBytes.
        /// </summary>
        private long m_Received;
        private volatile bool m_Failed;

        public DownloadProgressItemEx()
        {
            Title = "Downloading Data";
            UserAgent = WebClientEx.FIREFOX_USER_AGENT;
            Connections = 1;
        }

        public override void OnStart()
        {
            base.OnStart();

            if (InputURL == null)
            {
                throw new NullReferenceException("The input URL is null");
            }
            if (OutputPath == null)
            {
                throw new NullReferenceException("The output path is null");
            }

            Logger.WriteHeader("Internet Download");
            Logger.WriteLine("To: " + OutputPath);
            Logger.WriteLine("From: " + InputURL);
            Logger.WriteLine("Connections: " + Connections);

            m_Received = 0;
            m_Failed = false;
            long total = (long)m_TotalBytes;
            // Ranges need a known size, so an unknown or zero total forces one connection. With
            // Connections 4, a total of 10 gives 4 and a total of 3 gives 3, so no range is empty.
            int connections = (total > 0) ? (int)Math.Max(1, Math.Min(Connections, total)) : 1;

            // The file is written to a temp path and moved into place once it is complete.
            string tempPath = TempManager.GetTempFile();
            using (FileStream file = new FileStream(tempPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                if (total > 0)
                {
                    // Pre-sizing lets each connection seek to its offset in the file.
                    // FileShare.ReadWrite lets the connections' streams open the same path at
                    // once.
                    file.SetLength(total);
                }
            }

            if (connections == 1)
            {
                // A to of -1 sends no Range header. It also fills m_TotalBytes from the response
                // when the size was unknown.
                DownloadRange(tempPath, 0, -1);
            }
            else
            {
                Exception error = null;
                Thread[] threads = new Thread[connections];
                long part = total / connections;
                for (int i = 0; i < connections; i++)
                {
                    long from = i * part;
                    // The last range takes the remainder: a total of 10 over 3 connections gives
                    // part 3 and the ranges 0-2, 3-5 and 6-9.
                    long to = (i == connections - 1) ? total - 1 : from + part - 1;
                    threads[i] = new Thread(() =>
                    {
                        try
                        {
                            DownloadRange(tempPath, from, to);
                        }
                        catch (Exception e)
                        {
                            // The other connections stop too; the first error is reported.
                            if (!m_Failed)
                            {
                                error = e;
                            }
                            m_Failed = true;
                        }
                    });
                    threads[i].Start();
                }
                foreach (Thread thread in threads)
                {
                    // Waiting for every thread keeps the temp file from being deleted or moved
                    // while another connection still writes to it.
                    thread.Join();
                }
                if (error != null)
                {
                    File.Delete(tempPath);
                    throw error;
                }
            }

            // On cancel the partial temp file is discarded and OutputPath is left as it was.
            if (m_ShouldCancel)
            {
                File.Delete(tempPath);
                return;
            }

            if (File.Exists(OutputPath))
            {
                // File.Move throws if the destination exists, so an older file is removed first.
                File.Delete(OutputPath);
            }
            File.Move(tempPath, OutputPath);
        }

        /// <summary>
        /// Fetches bytes from..to (to -1: the whole file) into the same place of the file.
        /// </summary>
        private void DownloadRange(string path, long from, long to)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(InputURL);
            request.UserAgent = UserAgent;
            request.Referer = Referer;
            request.CookieContainer = Cookies;
            if (to >= 0)
            {
                request.AddRange(from, to);
            }

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream input = response.GetResponseStream())
            using (FileStream output = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
            {
                // A server that ignores the range answers with the whole file. Written at from,
                // that data would corrupt the other ranges, so the connection fails instead.
                if (to >= 0 && response.StatusCode != HttpStatusCode.PartialContent)
                {
                    throw new WebException("The server does not send parts of " + InputURL);
                }
                if (to < 0 && m_TotalBytes <= 0)
                {
                    // ContentLength is -1 when the server sends no length.
                    m_TotalBytes = response.ContentLength;
                }

                output.Seek(from, SeekOrigin.Begin);
                byte[] buffer = new byte[BUFFER_SIZE];
                int read;
                // A cancel, or a failure on another connection, ends the loop after the current
                // block.
                while (!m_ShouldCancel && !m_Failed && (read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    m_CurrentBytes = Interlocked.Add(ref m_Received, read);
                }
            }
        }
    }
}
