using System;
using System.IO;

namespace ValleTec.Burning
{
	/// <summary>
	/// Implements AudioStream for all streams which are backed by a File.
	/// </summary>
	public class FileAudioStream : SolteLin.Burner.AudioStream
	{
		string m_filePath;
		string m_extension;
		FileStream m_file;

		/// <summary>
		/// Constructor - no audio extension is defined
		/// Extension is calculated based on file path
		/// </summary>
		/// <param name="filePath">Path to file.</param>
		public FileAudioStream(string filePath) : this(filePath, null) 
		{
		}

		/// <summary>
		/// Constructor - audio extension may be defined
		/// If not, extension is calculated based on file path
		/// </summary>
		/// <param name="filePath">Path to file.</param>
		/// <param name="extension">Extension to use as stream extension. If null the file's extension is used</param>
		public FileAudioStream(string filePath, string extension)
		{
			// A null path leaves every field null; Open will then throw and Extension returns
			// null.
			if (filePath == null)
				return;

			m_filePath = filePath;

			//check if custom extension has been specified .If not use the extension from the file
			if (!string.IsNullOrEmpty(extension))
			{
				m_extension = extension;
			}
			else
			{
				// Path.GetExtension throws on invalid path characters; the extension then stays
				// null rather than failing construction.
				try
				{
					//Extract the audio extension from the audio file
					m_extension = Path.GetExtension(m_filePath);
				}
				catch
				{
					m_extension = null;
					return;
				}

				//Strip away the .
				if (!string.IsNullOrEmpty(m_extension))
					m_extension = m_extension.Substring(1);
			}
		}

		#region AudioStream implementation

		/// <summary>
		/// Returns true since a file is readable.
		/// </summary>
		public override bool CanRead
		{
			get {return true;}
		}

		/// <summary>
		/// Returns true since a file is seekable.
		/// </summary>
		public override bool CanSeek
		{
			get {return true;}
		}

		/// <summary>
		/// Closes the associated file if open.
		/// </summary>
		public override void Close()
		{
			if (m_file != null)
			{
				// The field is cleared after closing so IsOpen reports false and a second Close
				// does nothing.
				m_file.Close();
				m_file = null;
			}
		}

		/// <summary>
		/// Returns the extension if explicitely set when creating the stream, otherwise returns the file extension.
		/// </summary>
		public override string Extension
		{
			get {return m_extension;}
		}

		/// <summary>
		/// Returns true if the associated file is open.
		/// </summary>
		public override bool IsOpen
		{
			get	{return m_file != null;}
		}

		/// <summary>
		/// Opens the associated file.
		/// </summary>
		/// <returns>True on succes, otherwise false.</returns>
		public override bool Open()
		{
			//Open with ReadWrite sharing. Throws an exception if the file does not exist.
			m_file = File.Open(m_filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

			// File.Open throws rather than returning null on failure, so a false return is never
			// produced here; callers must handle the exception.
			return m_file != null;
		}

		/// <summary>
		/// Returns the current position in the stream, in bytes. Returns -1 on error.
		/// </summary>
		public override long Position
		{
			// -1 marks a closed stream, since a real position is never negative.
			get { return IsOpen ? m_file.Position : -1; }
		}

		/// <summary>
		/// Reads data from the stream. 
		/// </summary>
		/// <param name="readBuffer">Buffer to copy data to.</param>
		/// <param name="readBufferSize">Size of buffer allocated, in bytes.</param>
		/// <param name="bytesRead">Size of data read, in bytes.</param>
		/// <returns>True on success, otherwise false. </returns>
		public override bool Read(byte[] readBuffer, int readBufferSize, out int bytesRead)
		{
			// bytesRead is set before the open check because an out parameter must be assigned on
			// every return path, including failure.
			bytesRead = 0;
			if (!IsOpen)
				return false;

			try
			{
				//Read from file.
				bytesRead = m_file.Read(readBuffer, 0, readBufferSize);
			}
			catch
			{
				return false;
			}	

			return true;
		}

		/// <summary>
		/// Seeks to the given offset in the stream.
		/// </summary>
		/// <param name="offset">Offset to seek to.</param>
		public override bool Seek(long offset)
		{
			if (!IsOpen)
				return false;

			try
			{
				// Offsets are always absolute from the start of the file, never relative to the
				// current position.
				m_file.Seek(offset, SeekOrigin.Begin);
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns total size of the file, in bytes. Returns -1 if size is not known.
		/// </summary>
		public override long Size
		{
			get
			{
				bool wasClosed = false;
				long fileSize = -1;

				if (!IsOpen)
				{
					//Stats requires the stream to be open, so open it.
					try
					{
						if (!Open())
							return -1;
					}
					catch
					{
						return -1;
					}
					wasClosed = true;
				}

	 			// When Size had to open the file itself, the finally block closes it again, so
	 			// reading Size never leaves a stream open that the caller did not open. If Length
	 			// throws, -1 is returned.
	 			try
				{
					//Get file size.
					fileSize = m_file.Length;
				}
	 			catch
				{	
				}
				finally
				{
					if (wasClosed)
						Close();
				}

				return fileSize;
			}
		}

		#endregion
	}
}
