using System;
using System.IO.Pipes;
using System.Text;

namespace ValleTec.Core
{
    /// <summary>
    /// Sends string messages to a NamedPipesServer over a byte mode pipe.
    /// </summary>
    public class NamedPipesClient
    {
        /// <summary>
        /// The full pipe name, e.g. \\.\pipe\MyPipe.
        /// </summary>
        public string PipeServerName { get; set; }

        /// <summary>
        /// How long Connect waits for the server, in milliseconds.
        /// </summary>
        public int ConnectTimeout { get; set; }

        private NamedPipeClientStream m_Stream;

        public NamedPipesClient()
        {
            ConnectTimeout = 5000;
        }

        /// <summary>
        /// Connects to the server; throws TimeoutException when no server answers in time.
        /// </summary>
        public void Connect()
        {
            m_Stream = new NamedPipeClientStream(NamedPipesServer.GetPipeServer(PipeServerName), NamedPipesServer.GetShortPipeName(PipeServerName), PipeDirection.InOut);
            m_Stream.Connect(ConnectTimeout);
        }

        /// <summary>
        /// Sends one message: its UTF-8 length as 4 bytes, then the text.
        /// </summary>
        public void SendMessage(string message)
        {
            byte[] data = Encoding.UTF8.GetBytes(message);
            m_Stream.Write(BitConverter.GetBytes(data.Length), 0, 4);
            m_Stream.Write(data, 0, data.Length);
            m_Stream.Flush();
        }

        public void Close()
        {
            if (m_Stream != null)
            {
                m_Stream.Dispose();
                m_Stream = null;
            }
        }
    }
}
