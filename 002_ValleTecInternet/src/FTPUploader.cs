/*
 * Uploads one local file to an FTP host with FtpWebRequest. UploadFile first creates the directory
 * named by Guid under the host root, then streams the file into it in BufferSize chunks. Every
 * chunk advances the byte count through the private myBytesRead setter, which raises Update, and
 * the isCanceled flag is checked after each chunk. A failure in either step is wrapped in an
 * Exception with a step-specific message, after the open streams are closed.
 */
using System;
using System.IO;
using System.Net;

namespace ValleTec.Internet {
    class FTPUploader
    {
        private string m_InputFileName;
        private string m_OutputFileName;
        private string m_Guid;
        /// <summary>
        /// Set from the input file's length when the upload opens the file.
        /// </summary>
        private ulong m_BytesToRead;
        private ulong m_BytesRead;
        /// <summary>
        /// Chunk size in bytes, 2048 unless it is changed before UploadFile; it sizes the read
        /// buffer.
        /// </summary>
        private ulong m_BufferSize;
        private bool m_isCanceled;

        public delegate void UpdateEventHandler();
        public event UpdateEventHandler Update;

        private ulong myBytesToRead
        {
            get
            {
                return m_BytesToRead;
            }
            set
            {
                m_BytesToRead = value;
            }
        }
        /// <summary>
        /// Every assignment raises Update, so a handler must be attached before UploadFile runs.
        /// </summary>
        private ulong myBytesRead
        {
            get
            {
                return m_BytesRead;
            }
            set
            {
                m_BytesRead = value;
                Update();
            }
        }

        public ulong BytesRead
        {
            get
            {
                return m_BytesRead;
            }
        }
        public ulong BytesToRead
        {
            get
            {
                return m_BytesToRead;
            }
        }
        public ulong BufferSize
        {
            get
            {
                return m_BufferSize;
            }
            set
            {
                m_BufferSize = value;
            }
        }
        public string InputFileName
        {
            get
            {
                return m_InputFileName;
            }
            set
            {
                m_InputFileName = value;
            }
        }

        public string OutputFileName
        {
            get
            {
                return m_OutputFileName;
            }
            set
            {
                m_OutputFileName = value;
            }
        }

        /// <summary>
        /// Used as the name of the directory created on the server.
        /// </summary>
        public string Guid
        {
            get
            {
                return m_Guid;
            }
            set
            {
                m_Guid = value;
            }
        }

        public bool isCanceled
        {
            get
            {
                return m_isCanceled;
            }
            set
            {
                m_isCanceled = value;
            }
        }

        public FTPUploader()
        {
            m_BufferSize = 2048;
            m_isCanceled = false;
            m_BytesRead = 0;
            m_BytesToRead = 0;
        }

        public void UploadFile(string host, string username, string password, bool usebinary)
        {
            string uri = "ftp://" + host + "/" + m_Guid;

            FtpWebResponse makeDirResponse = null;

            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
                // Both timeouts are 10000 ms: one for getting the response and one for each read
                // or write.
                request.Timeout = 10000;
                request.ReadWriteTimeout = 10000;
                request.Credentials = new NetworkCredential(username, password);
                request.KeepAlive = false;
                request.UseBinary = usebinary;

                request.Method = WebRequestMethods.Ftp.MakeDirectory;
                // If the server refuses MKD, for instance because the directory already exists,
                // GetResponse throws and the upload is not attempted.
                makeDirResponse = (FtpWebResponse)request.GetResponse();

                Core.Logger.WriteLine(makeDirResponse.StatusDescription);
            }
            catch (Exception e)
            {
                if (makeDirResponse != null)
                {
                    makeDirResponse.Close();
                }

                throw new Exception("Failed to create our directory.", e);
            }

            makeDirResponse.Close();

            FileStream fs = null;
            Stream sourceFileStream = null;
            try
            {
                FtpWebRequest requestFileUpload = (FtpWebRequest)WebRequest.Create(uri + "/" + Path.GetFileName(m_OutputFileName));

                requestFileUpload.Credentials = new NetworkCredential(username, password);
                requestFileUpload.Timeout = 10000;
                requestFileUpload.ReadWriteTimeout = 10000;
                requestFileUpload.KeepAlive = true;
                requestFileUpload.UseBinary = usebinary;

                requestFileUpload.Method = WebRequestMethods.Ftp.UploadFile;

                fs = File.OpenRead(m_InputFileName);
                m_BytesToRead = (ulong)fs.Length;

                var buffer = new byte[m_BufferSize];

                sourceFileStream = requestFileUpload.GetRequestStream();

                Core.Logger.WriteLine("Uploading file: {0}", m_InputFileName);

                int readBytes;
                while ((readBytes = fs.Read(buffer, 0, buffer.Length)) > 0)
                {
                    sourceFileStream.Write(buffer, 0, readBytes);
                    // Counts the bytes sent so far; e.g. a 5000-byte file sent in 2048-byte chunks
                    // raises Update at 2048, 4096 and 5000.
                    myBytesRead += (ulong)readBytes;

                    // The flag is checked after the chunk is written, so a cancel still sends the
                    // current chunk and then leaves the loop without throwing.
                    if (m_isCanceled)
                    {
                        break;
                    }
                }

                Core.Logger.WriteLine("Finished uploading file: {0}", m_InputFileName);
            }
            catch (Exception e)
            {
                // Closing here keeps the file and the request stream from staying open once the
                // exception is wrapped.
                if (fs != null)
                {
                    fs.Close();
                }

                if (sourceFileStream != null)
                {
                    sourceFileStream.Close();
                }

                throw new Exception("Failed to FTP upload.", e);
            }

            if (fs != null)
            {
                fs.Close();
            }

            if (sourceFileStream != null)
            {
                sourceFileStream.Close();
            }
        }
    }
}
