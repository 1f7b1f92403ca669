namespace MediaStreamerService
{
	using System.IO;
	using ValleTec.Core;
    using ValleTec.Encoder;
    using ValleTec.Encoding;

	/// <summary>
	/// The encoder settings for AppleTS
	/// </summary>
	internal class AppleTSEncoderSettings : FileEncoderSettings
	{
		/// <summary>
		/// The current file index.
		/// </summary>
		private int m_CurrentFileIndex = 1;

		/// <summary>
		/// The temp file.
		/// </summary>
		private string m_TempFile = string.Concat(Path.GetRandomFileName(), ".ts");

		/// <summary>
		/// Gets or sets the output folder.
		/// </summary>
		/// <value>The output folder.</value>
		public string OutputFolder
		{
			get;
			set;
		}

		/// <summary>
		/// Opens the encoder output on a new temp file.
		/// </summary>
		/// <returns>Returns true if the encode opens properly.</returns>
		public override bool Open()
		{
			// Each open writes to a new temp file; Close moves it into the output folder under its
			// final name.
			this.OutputPath = TempManager.GetTempFile("ts");
			return base.Open();
		}

		/// <summary>
		/// Opens the next file based on the number of file segments.
		/// </summary>
		public void OpenNextFile()
		{
			// The order matters: Close names the finished file with the current index, and only
			// then is the index moved on.
			lock (this)
			{
				this.Close();
				this.m_CurrentFileIndex++;
				this.Open();
			}
		}

		/// <summary>
		/// Writes encoded data to the current file; the engine may call this from its own thread,
		/// so never while OpenNextFile changes the file.
		/// </summary>
		public override int Write(byte[] buf, int size)
		{
			lock (this)
			{
				return base.Write(buf, size);
			}
		}

		/// <summary>
		/// Closes the encoder.
		/// </summary>
		/// <returns>Returns true if the encode was properly closed.</returns>
		public override bool Close()
		{
			var result = base.Close();
			// Nothing is moved when the base close fails or the temp file is missing.
			if (result && File.Exists(this.OutputPath))
			{
				// The index is zero-padded to five digits, so a directory listing sorts the
				// segments in playback order.
				var fileName = string.Format("{0}Video{1:d5}.ts", FileUtil.FixFolderPath(this.OutputFolder), this.m_CurrentFileIndex);
				File.Move(this.OutputPath, fileName);
			}

			return result;
		}
	} 
}
