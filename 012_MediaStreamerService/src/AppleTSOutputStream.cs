namespace MediaStreamerService
{
    using System;
    using System.IO;
    using ValleTec.Core;

    /// <summary>
    /// Outputs the file stream for the Apple TS.  Each time the next file is opened, the previous one is moved into the output folder.
    /// </summary>
    public class AppleTSOutputStream : Stream
    {
        /// <summary>
        /// The stream currently being written
        /// </summary>
        private Stream m_CurrentStream;

        /// <summary>
        /// The output folder for the transport stream files
        /// </summary>
        private string m_OutputFolder;

        /// <summary>
        /// The current file index
        /// </summary>
        private int m_CurrentFileIndex;

        /// <summary>
        /// The temp file
        /// </summary>
        private string m_TempFile;

        /// <summary>
        /// Initializes a new instance of the AppleTSOutputStream class.
        /// </summary>
        /// <param name="outputFolderPath">The output folder path.</param>
        public AppleTSOutputStream(string outputFolderPath)
        {
            this.m_OutputFolder = outputFolderPath;
            this.m_CurrentFileIndex = 1;
            this.m_TempFile = Path.GetRandomFileName();
            // The random file name has no folder, so the temp file is created in the process's
            // current directory.
            this.m_CurrentStream = File.OpenWrite(this.m_TempFile);
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether the current stream supports reading.
        /// </summary>
        /// <returns>true if the stream supports reading; otherwise, false.</returns>
        public override bool CanRead
        {
            // The stream is write-only, even though Read is still forwarded to the current file.
            get { return false; }
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether the current stream supports seeking.
        /// </summary>
        /// <returns>true if the stream supports seeking; otherwise, false.</returns>
        public override bool CanSeek
        {
            // These members describe only the current segment file, not all output written so far.
            get { return this.m_CurrentStream.CanSeek; }
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether the current stream supports writing.
        /// </summary>
        /// <returns>true if the stream supports writing; otherwise, false.</returns>
        public override bool CanWrite
        {
            get { return this.m_CurrentStream.CanWrite; }
        }

        /// <summary>
        /// When overridden in a derived class, clears all buffers for this stream and causes any buffered data to be written to the underlying device.
        /// </summary>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs. </exception>
        public override void Flush()
        {
            this.m_CurrentStream.Flush();
        }

        /// <summary>
        /// When overridden in a derived class, gets the length in bytes of the stream.
        /// </summary>
        /// <returns>A long value representing the length of the stream in bytes.</returns>
        /// <exception cref="T:System.NotSupportedException">A class derived from Stream does not support seeking. </exception><exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
        public override long Length
        {
            get { return this.m_CurrentStream.Length; }
        }

        /// <summary>
        /// When overridden in a derived class, gets or sets the position within the current stream.
        /// </summary>
        /// <returns>The current position within the stream.</returns>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs. </exception><exception cref="T:System.NotSupportedException">The stream does not support seeking. </exception><exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
        public override long Position
        {
            get
            {
                return this.m_CurrentStream.Position;
            }

            set
            {
                this.m_CurrentStream.Position = value;
            }
        }

        /// <summary>
        /// When overridden in a derived class, sets the position within the current stream.
        /// </summary>
        /// <param name="offset">A byte offset relative to the <paramref name="origin"/> parameter.</param>
        /// <param name="origin">A value of type <see cref="T:System.IO.SeekOrigin"/> indicating the reference point used to obtain the new position.</param>
        /// <returns>
        /// The new position within the current stream.
        /// </returns>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs. </exception><exception cref="T:System.NotSupportedException">The stream does not support seeking, such as if the stream is constructed from a pipe or console output. </exception><exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
        public override long Seek(long offset, SeekOrigin origin)
        {
            return this.m_CurrentStream.Seek(offset, origin);
        }

        /// <summary>
        /// When overridden in a derived class, sets the length of the current stream.
        /// </summary>
        /// <param name="value">The desired length of the current stream in bytes.</param>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs. </exception><exception cref="T:System.NotSupportedException">The stream does not support both writing and seeking, such as if the stream is constructed from a pipe or console output. </exception><exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
        public override void SetLength(long value)
        {
            this.m_CurrentStream.SetLength(value);
        }

        /// <summary>
        /// When overridden in a derived class, reads a sequence of bytes from the current stream and advances the position within the stream by the number of bytes read.
        /// </summary>
        /// <param name="buffer">An array of bytes. When this method returns, the buffer contains the specified byte array with the values between <paramref name="offset"/> and (<paramref name="offset"/> + <paramref name="count"/> - 1) replaced by the bytes read from the current source.</param>
        /// <param name="offset">The zero-based byte offset in <paramref name="buffer"/> at which to begin storing the data read from the current stream.</param>
        /// <param name="count">The maximum number of bytes to be read from the current stream.</param>
        /// <returns>
        /// The total number of bytes read into the buffer. This can be less than the number of bytes requested if that many bytes are not currently available, or zero (0) if the end of the stream has been reached.
        /// </returns>
        /// <exception cref="T:System.ArgumentException">The sum of <paramref name="offset"/> and <paramref name="count"/> is larger than the buffer length. </exception><exception cref="T:System.ArgumentNullException"><paramref name="buffer"/> is null. </exception><exception cref="T:System.ArgumentOutOfRangeException"><paramref name="offset"/> or <paramref name="count"/> is negative. </exception><exception cref="T:System.IO.IOException">An I/O error occurs. </exception><exception cref="T:System.NotSupportedException">The stream does not support reading. </exception><exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
        public override int Read(byte[] buffer, int offset, int count)
        {
            return this.m_CurrentStream.Read(buffer, offset, count);
        }

        /// <summary>
        /// When overridden in a derived class, writes a sequence of bytes to the current stream and advances the current position within this stream by the number of bytes written.
        /// </summary>
        /// <param name="buffer">An array of bytes. This method copies <paramref name="count"/> bytes from <paramref name="buffer"/> to the current stream.</param>
        /// <param name="offset">The zero-based byte offset in <paramref name="buffer"/> at which to begin copying bytes to the current stream.</param>
        /// <param name="count">The number of bytes to be written to the current stream.</param>
        /// <exception cref="T:System.ArgumentException">The sum of <paramref name="offset"/> and <paramref name="count"/> is greater than the buffer length. </exception><exception cref="T:System.ArgumentNullException"><paramref name="buffer"/> is null. </exception><exception cref="T:System.ArgumentOutOfRangeException"><paramref name="offset"/> or <paramref name="count"/> is negative. </exception><exception cref="T:System.IO.IOException">An I/O error occurs. </exception><exception cref="T:System.NotSupportedException">The stream does not support writing. </exception><exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
        public override void Write(byte[] buffer, int offset, int count)
        {
            this.m_CurrentStream.Write(buffer, offset, count);
        }

        /// <summary>
        /// Opens the next file.
        /// </summary>
        public void OpenNextFile()
        {
            // The segment has to be closed before File.Move, because an open handle blocks the
            // move.
            this.m_CurrentStream.Close();

            string fileName = string.Format("{0}Video{1:d5}.ts", FileUtil.FixFolderPath(this.m_OutputFolder), this.m_CurrentFileIndex);
            fileName = FileUtil.FixFilePath(fileName);

            // The index moves on only after the name is built, so the first segment becomes
            // Video00001.ts.
            this.m_CurrentFileIndex++;

            // File.Move throws if the target name already exists, for example when the folder
            // holds files from an earlier run.
            File.Move(this.m_TempFile, fileName);

            this.m_TempFile = Path.GetRandomFileName();
            this.m_CurrentStream = File.OpenWrite(this.m_TempFile);
        }

        /// <summary>
        /// Closes the current stream and releases any resources (such as sockets and file handles) associated with the current stream. Instead of calling this method, ensure that the stream is properly disposed.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        public override void Close()
        {
            // The final temp file is moved under the current index, so it is never left behind in
            // the working directory.
            base.Close();

            this.m_CurrentStream.Close();
            string fileName = string.Format("{0}Video{1:d5}.ts", FileUtil.FixFolderPath(this.m_OutputFolder), this.m_CurrentFileIndex);
            fileName = FileUtil.FixFilePath(fileName);
            File.Move(this.m_TempFile, fileName);
        } 
    }
}
