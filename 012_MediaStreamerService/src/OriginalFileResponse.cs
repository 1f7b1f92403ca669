namespace MediaStreamerService
{
    using System.IO;

    /// <summary>
    /// Sends back the original file
    /// </summary>
    internal class OriginalFileResponse : FileResponse
    {
        /// <summary>
        /// Handles the response, sending the original file back to the caller
        /// </summary>
        public override void OnHandleResponse()
        {
            base.OnHandleResponse();

            Stream file = null;
            try
            {
                FileInfo fileInfo = new FileInfo(this.FilePath);

                file = File.OpenRead(this.FilePath);

                // The header is sent only after the file has opened, so a file that fails to open
                // sends no reply at all.
                this.SendHeader(fileInfo.LastWriteTime, this.GetMimeType(), fileInfo.Length, "200 OK");
                // The file is copied in 10 KB blocks.
                byte[] buffer = new byte[10240];

                int bytesRead;
                while ((bytesRead = file.Read(buffer, 0, buffer.Length)) != 0)
                {
                    // Stops reading once the client disconnects, instead of reading the rest of
                    // the file for nothing.
                    if (!this.ConnectedSocket.Connected)
                    {
                        break;
                    }

                    this.SendToBrowser(buffer, bytesRead);
                }
            }
            catch
            {
                // The client can abort the connection causing and endless echo of responses for the same file
            }
            finally
            {
                if (file != null)
                {
                    file.Close();
                }
            }
        }
    }
}
