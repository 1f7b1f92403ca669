/*
 * Lets a connected socket act as a write-only, non-seekable encoder output, so encoded bytes go
 * directly to the client rather than to a file.
 */
using System.Net.Sockets;
using ValleTec.Encoder;
using ValleTec.Encoding;

namespace MediaStreamerService
{
    class SocketEncoderSettings : ManagedEncoderSettings
    {
        public Socket ConnectedSocket { get; set; }

        public override bool Open()
        {
            this.ProtocolName = "streamnoseek";

            this.CanRead = false;
            this.CanSeek = false;
            this.CanWrite = true;

            // Reports failure when the socket is already disconnected.
            return ConnectedSocket.Connected;
        }

        public override bool Close()
        {
            ConnectedSocket.Close();
            return true;
        }

        public override int Write(byte[] buf, int size)
        {
            if (ConnectedSocket.Connected)
            {
                return ConnectedSocket.Send(buf, size, System.Net.Sockets.SocketFlags.None);
            }
            else
            {
                // Returns 0 instead of throwing once the socket has disconnected.
                return 0;
            }
        }
    }
}
