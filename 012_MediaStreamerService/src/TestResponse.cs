/*
 * Streams one fixed video file from disk to the connected client in 10 KB chunks with a WMV
 * content type, without any encoding.
 */
using System;
using System.Net.Sockets;
using System.Web;
using System.IO;

namespace MediaStreamerService
{
    class TestResponse: ServiceResponse
    {
        Stream m_TestFileStream = null;

        public override void OnHandleResponse()
        {
            base.OnHandleResponse();

            string testFilePath = @"C:\Users\devuser\Videos\KazTree2.wmv";

            FileInfo fi = new FileInfo(testFilePath);
            m_TestFileStream = File.OpenRead(testFilePath);
            try
            {
                // The content length is the file's full size, read before streaming starts.
                SendHeader(fi.LastWriteTime, "video/x-ms-wmv", fi.Length, "200 OK");

                byte[] buffer = new byte[10 * 1024];
                int bytesRead;

                while ((bytesRead = m_TestFileStream.Read(buffer, 0, buffer.Length)) != 0)
                {
                    //stream out to the network socket.
                    if (!ConnectedSocket.Connected)
                    {
                        break;
                    }

                    if (bytesRead < buffer.Length)
                    {
                        // A short read shrinks the buffer so SendToBrowser receives only the bytes
                        // actually read. Any later reads then use the smaller buffer.
                        Array.Resize(ref buffer, bytesRead);
                    }

                    SendToBrowser(buffer);
                }
                ConnectedSocket.Close();
            }
            finally
            {
                // Closes the file even when sending throws.
                m_TestFileStream.Close();
            }
        }
    }
}
