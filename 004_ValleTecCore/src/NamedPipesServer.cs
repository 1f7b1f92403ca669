using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;

namespace ValleTec.Core
{
    /// <summary>
    /// A named pipe server in byte mode that passes on the string messages its clients send. Each
    /// message travels as a 4 byte length followed by that many bytes of UTF-8 text (see
    /// NamedPipesClient.SendMessage). Any number of clients may connect, one after another or at
    /// once.
    /// </summary>
    public class NamedPipesServer
    {
        /// <summary>
        /// Raised on the client's reading thread for each message that arrives.
        /// </summary>
        public delegate void StringMessageReceivedHandler(Client client, string message);

        public event StringMessageReceivedHandler StringMessageReceived;

        /// <summary>
        /// The full pipe name, e.g. \\.\pipe\MyPipe.
        /// </summary>
        public string PipeName { get; set; }

        private Thread m_ListenThread;
        private volatile bool m_Running;

        /// <summary>
        /// One connected client.
        /// </summary>
        public class Client
        {
            public NamedPipeServerStream Stream { get; internal set; }
        }

        /// <summary>
        /// Starts waiting for clients on a background thread.
        /// </summary>
        public void Start()
        {
            m_Running = true;
            m_ListenThread = new Thread(ListenForClients);
            m_ListenThread.IsBackground = true;
            m_ListenThread.Name = "NamedPipesServer " + PipeName;
            m_ListenThread.Start();
        }

        /// <summary>
        /// Stops waiting for clients. Clients already connected are read to their end.
        /// </summary>
        public void Close()
        {
            if (!m_Running)
            {
                return;
            }
            m_Running = false;

            // The listening thread is blocked in WaitForConnection; a connection of our own wakes
            // it so that it sees the stop.
            try
            {
                using (NamedPipeClientStream wake = new NamedPipeClientStream(".", GetShortPipeName(PipeName), PipeDirection.InOut))
                {
                    wake.Connect(1000);
                }
            }
            catch (Exception e)
            {
                Logger.WriteLine("Unable to wake the pipe server {0}", PipeName);
                Logger.WriteLine(e);
            }
            m_ListenThread.Join(2000);
        }

        private void ListenForClients()
        {
            while (m_Running)
            {
                NamedPipeServerStream stream = null;
                try
                {
                    stream = new NamedPipeServerStream(GetShortPipeName(PipeName), PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte);
                    stream.WaitForConnection();
                }
                catch (Exception e)
                {
                    Logger.WriteLine("The pipe server {0} failed to wait for a client", PipeName);
                    Logger.WriteLine(e);
                    if (stream != null)
                    {
                        stream.Dispose();
                    }
                    return;
                }

                if (!m_Running)
                {
                    stream.Dispose();
                    return;
                }

                Client client = new Client { Stream = stream };
                Thread readThread = new Thread(ReadClient);
                readThread.IsBackground = true;
                readThread.Start(client);
            }
        }

        private void ReadClient(object state)
        {
            Client client = (Client)state;
            try
            {
                byte[] header = new byte[4];
                while (ReadExactly(client.Stream, header, 4))
                {
                    int length = BitConverter.ToInt32(header, 0);
                    byte[] data = new byte[length];
                    if (!ReadExactly(client.Stream, data, length))
                    {
                        break;
                    }

                    StringMessageReceivedHandler handler = StringMessageReceived;
                    if (handler != null)
                    {
                        handler(client, Encoding.UTF8.GetString(data));
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteLine("Error reading from the pipe {0}", PipeName);
                Logger.WriteLine(e);
            }
            finally
            {
                client.Stream.Dispose();
            }
        }

        private static bool ReadExactly(Stream stream, byte[] buffer, int count)
        {
            int offset = 0;
            while (offset < count)
            {
                int read = stream.Read(buffer, offset, count - offset);
                if (read <= 0)
                {
                    return false;
                }
                offset += read;
            }
            return true;
        }

        /// <summary>
        /// \\.\pipe\MyPipe gives MyPipe; a name without the prefix is returned as it is.
        /// </summary>
        internal static string GetShortPipeName(string pipeName)
        {
            const string PREFIX = @"\pipe\";
            int index = pipeName.IndexOf(PREFIX, StringComparison.OrdinalIgnoreCase);
            return index < 0 ? pipeName : pipeName.Substring(index + PREFIX.Length);
        }

        /// <summary>
        /// \\server\pipe\MyPipe gives server; a name without a server gives "." (this machine).
        /// </summary>
        internal static string GetPipeServer(string pipeName)
        {
            if (!pipeName.StartsWith(@"\\"))
            {
                return ".";
            }
            int end = pipeName.IndexOf('\\', 2);
            return end < 0 ? "." : pipeName.Substring(2, end - 2);
        }
    }
}
