namespace MediaStreamerService
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Text;

    /// <summary>
    /// Service response that can be sent to the caller
    /// </summary>
    internal class ServiceResponse
    {
        /// <summary>
        /// Response handled event handler
        /// </summary>
        public event EventHandler ResponseHandled;

        /// <summary>
        /// Request worker
        /// </summary>
        private BackgroundWorker m_HandleResponseWorker = new BackgroundWorker();

        /// <summary>
        /// A flag if the service should cancel the operation.
        /// </summary>
        protected bool m_ShouldCancel;

        /// <summary>
        /// Initializes a new instance of the ServiceResponse class
        /// </summary>
        public ServiceResponse()
        {
            // DoWork runs the response on a pool thread; RunWorkerCompleted then closes the socket
            // and raises ResponseHandled.
            this.m_HandleResponseWorker.DoWork += new DoWorkEventHandler(this.HandleResponseWorker_DoWork);
            this.m_HandleResponseWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.HandleResponseWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// Gets or sets the connected socket.
        /// </summary>
        /// <value>The connected socket.</value>
        public Socket ConnectedSocket
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the header request URL.
        /// </summary>
        /// <value>The URL.</value>
        public string URL
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the HTTP version.
        /// </summary>
        /// <value>The HTTP version.</value>
        public string HttpVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the port.
        /// </summary>
        /// <value>The port.</value>
        public int Port 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Determines if this is a local connection or not
        /// </summary>
        /// <returns>True if the network is local, otherwise False</returns>
        public bool IsLocalConnection 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Handles the RunWorkerCompleted event of the m_HandleResponseWorker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void HandleResponseWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // This runs after OnHandleResponse returns or throws, so the socket is closed here
            // even when a subclass left it open.
            if (this.ConnectedSocket.Connected)
            {
                this.ConnectedSocket.Close();
            }

            // Subscribers are only notified after the socket has been closed.
            if (this.ResponseHandled != null)
            {
                ResponseHandled(this, new EventArgs());
            }
        }

        /// <summary>
        /// Handles the DoWork event of the m_HandleResponseWorker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
        private void HandleResponseWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The subnet check runs before OnHandleResponse so subclasses can pick the local
                // or remote quality settings.
                this.IsLocalConnection = this.CheckLocalNetwork();
                this.OnHandleResponse();
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the completed handler still runs and the
                // socket still gets closed.
                EventLog.WriteEntry(MainService.LOGSOURCE, string.Format("Error Occurred in OnHandleResponse : {0} ", ex));
            }
        }

        /// <summary>
        /// Determines if the connection points are on the same subnet
        /// </summary>
        /// <returns>True if the connections are local, otherwise false</returns>
        private bool CheckLocalNetwork()
        {
            // Stays false if no adapter owns the local endpoint address or if any lookup throws,
            // so an unknown client gets the remote settings.
            bool local = false;
            try
            {
                NetworkInterface[] netAdapterCards = NetworkInterface.GetAllNetworkInterfaces();
                foreach (var card in netAdapterCards)
                {
                    var props = card.GetIPProperties();

                    foreach (var addressInfo in props.UnicastAddresses)
                    {
                        // Only the adapter that accepted this connection is used, because its mask
                        // defines the subnet to compare against.
                        if (((IPEndPoint)this.ConnectedSocket.LocalEndPoint).Address.Equals(addressInfo.Address))
                        {
                            var localaddress = GetNetworkAddress(addressInfo.Address, addressInfo.IPv4Mask);
                            var remoteaddress = GetNetworkAddress(((IPEndPoint)this.ConnectedSocket.RemoteEndPoint).Address, addressInfo.IPv4Mask);
                            // This break only leaves the inner loop; the outer loop keeps scanning
                            // the other adapters.
                            local = localaddress.Equals(remoteaddress);
                            break;
                        }
                    }
                }
            }
            catch  
            {
            }

            return local;
        }

        /// <summary>
        /// Gets the network address.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="subnetMask">The subnet mask.</param>
        /// <returns>The address of the network</returns>
        /// <exception cref="System.ArgumentException">IP</exception>
        private IPAddress GetNetworkAddress(IPAddress address, IPAddress subnetMask)
        {
            byte[] ipAdressBytes = address.GetAddressBytes();
            byte[] subnetMaskBytes = subnetMask.GetAddressBytes();

            // An IPv6 address has 16 bytes and an IPv4 mask has 4, so mixing them throws;
            // CheckLocalNetwork catches that and returns false.
            if (ipAdressBytes.Length != subnetMaskBytes.Length)
            {
                throw new System.ArgumentException("Lengths of IP address and subnet mask do not match.");
            }

            // Despite the name, this holds the network address, made by ANDing each address byte
            // with its mask byte.
            byte[] broadcastAddress = new byte[ipAdressBytes.Length];
            for (int i = 0; i < broadcastAddress.Length; i++)
            {
                broadcastAddress[i] = (byte)(ipAdressBytes[i] & (subnetMaskBytes[i]));
            }

            return new IPAddress(broadcastAddress);
        }

        /// <summary>
        /// Starts this instance of the response
        /// </summary>
        public virtual void OnStart()
        {
            // The flag is reset so an instance can be started again after a cancel.
            this.m_ShouldCancel = false;

            // RunWorkerAsync throws if the worker is still busy, so OnStart must not be called
            // twice while a response is running.
            this.m_HandleResponseWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Occurs when we need to cancel the request handling.
        /// </summary>
        public virtual void OnCancel()
        {
            // This only sets the flag; the loop doing the work has to check it, and the base class
            // never reads it.
            this.m_ShouldCancel = true;
        }

        /// <summary>
        /// Processes the actual request response request.
        /// </summary>
        public virtual void OnHandleResponse()
        {
        }

        /// <summary>
        /// Sends the request intial header.
        /// </summary>
        /// <param name="mimeHeader">The mime header.</param>
        /// <param name="totalBytes">The total bytes.</param>
        /// <param name="statusCode">The status code.</param>
        protected void SendHeader(string mimeHeader = "text/html", long? totalBytes = null, string statusCode = "200 OK")
        {
            // With no file date available, the current time is sent as Last-Modified.
            SendHeader(DateTime.Now, mimeHeader, totalBytes, statusCode);
        }

        /// <summary>
        /// Sends the request intial header.
        /// </summary>
        /// <param name="lastModified">The date of the last modification</param>
        /// <param name="mimeHeader">The mime header.</param>
        /// <param name="totalBytes">The total bytes.</param>
        /// <param name="statusCode">The status code.</param>
        protected void SendHeader(DateTime lastModified, string mimeHeader = "text/html", long? totalBytes = null, string statusCode = "200 OK")
        {
            string header = "";

            // An empty MIME type falls back to text/html; a null one throws here.
            if (mimeHeader.Length == 0)
            {
                mimeHeader = "text/html";  // Default Mime Type is text/html
            }

            header = header + this.HttpVersion + " " + statusCode + "\r\n";
            // Content-Length is left out when no size is known, for example for MP3 converted on
            // the fly, so the client reads until the socket closes.
            if (totalBytes.HasValue && totalBytes.HasValue)
            {
                header += "Content-Length: " + totalBytes.Value + "\r\n";
            }

            header = header + "Content-Type: " + mimeHeader + "\r\n";
            // The "r" format gives RFC 1123 text, but the value is not converted to UTC before
            // formatting.
            header = header + "Last-Modified: " + string.Format("{0:r}", lastModified) + "\r\n";
            header = header + "Accept-Ranges: bytes\r\n";
            header = header + "Server: cx1193719-b\r\n";
            header = header + "Cache-Control: no-cache\r\n";
            header = header + "Date: " + string.Format("{0:r}", DateTime.Now) + "\r\n";
            // The blank line ends the header block; any body bytes must follow it directly.
            header = header + "\r\n";

            this.SendToBrowser(header);
        }

        /// <summary>
        /// Sends a packet of response data to the client.
        /// </summary>
        /// <param name="sData">The s data.</param>
        protected void SendToBrowser(string sData)
        {
            // ASCII encoding turns any non-ASCII character into '?'.
            this.SendToBrowser(Encoding.ASCII.GetBytes(sData));
        }

        /// <summary>
        /// Sends to binary data to the client.
        /// </summary>
        /// <param name="bSendData">The b send data.</param>
        protected void SendToBrowser(byte[] bSendData)
        {
            this.SendToBrowser(bSendData, bSendData.Length);
        }

        /// <summary>
        /// Sends to binary data to the client.
        /// </summary>
        /// <param name="bSendData">The b send data.</param>
        /// <param name="length">The length.</param>
        protected void SendToBrowser(byte[] bSendData, int length)
        {
            try
            {
                // Send errors are swallowed, so callers have to check Connected themselves to
                // notice that the client has gone.
                if (this.ConnectedSocket.Connected)
                {
                    if (this.ConnectedSocket.Send(bSendData, length, SocketFlags.None) == -1)
                    {
                        EventLog.WriteEntry(MainService.LOGSOURCE, "Socket Error cannot Send Packet");
                    }
                }
            }
            catch
            {
            }
        }
    }
}
