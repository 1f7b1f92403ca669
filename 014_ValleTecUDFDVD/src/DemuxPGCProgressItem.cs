/*
 * Splits one program chain of a DVD titleset into an MPEG-2 video file and an AC3 audio file in
 * the output folder, then can run the base process caller to index the video. Setting the disc,
 * titleset, PGC or audio index rebuilds the PGC reader once all four are valid, which also sets
 * the byte total used for progress. OnStart copies PES payloads by stream type until the reader
 * ends or cancellation is requested.
 */
using System;
using System.IO;
using System.Windows.Threading;
using ValleTec.Core;
namespace ValleTec.UDF.DVD
{
	//This class transfoms a gigantic MPEG2 stream
	//into two elemental MPEG streams (one AC3, the other
	//MPEG2.
	class DemuxPGCProgressItem:ProcessCallerProgressItem
	{
		string m_OutputPath;
		DVDVideoDisc m_DVDDisc;
		int m_TitlesetIndex;
		int m_PGCIndex;
		int m_AudioIndex;
		PGCReader m_PGCReader;
		bool m_IndexVideo;
		string m_VideoPath;
		string m_AudioPath;
		string m_IndexPath;
		bool m_AudioOnly;
		public DemuxPGCProgressItem(Dispatcher dispatcher):base(dispatcher)
		{
			m_Title = Lang.GetText("TEXT_DVD_TITLE_DEMUXINGPGC");
			m_TitlesetIndex = -1;
			m_PGCIndex = -1;
			m_AudioIndex = -1;
			// Indexing uses DGIndex.exe from the application's base folder.
			ExeName = FileUtil.FixFolderPath(AppDomain.CurrentDomain.BaseDirectory) + "DGIndex.exe";
		}
		#region Properties
		public string OutputPath
		{
			get
			{
				return m_OutputPath;
			}
			set
			{
				// The folder passes through FileUtil.FixFolderPath before file names are appended,
				// so all three paths derive from it.
				m_OutputPath = FileUtil.FixFolderPath( value);
				m_VideoPath = m_OutputPath + @"video.mpg";
				m_AudioPath = m_OutputPath + @"audio.ac3";
				m_IndexPath = m_OutputPath + @"videoIndex";
			}
		}
		public bool AudioOnly
		{
			get
			{
				return m_AudioOnly;
			}
			set
			{
				m_AudioOnly = value;
			}
		}
		public string VideoPath
		{
			get
			{
				return m_VideoPath;
			}
		}
		public string AudioPath
		{
			get
			{
				return m_AudioPath;
			}
		}
		public string IndexPath
		{
			get
			{
				return m_IndexPath + ".d2v";
			}
		}
		public int TitlesetIndex
		{
			get
			{
				return m_TitlesetIndex;
			}
			set
			{
				m_TitlesetIndex = value;
				UpdatePGCReader();
			}
		}
		public int PGCIndex
		{
			get
			{
				return m_PGCIndex;
			}
			set
			{
				m_PGCIndex = value;
				UpdatePGCReader();
			}
		}
		public int AudioIndex
		{
			get
			{
				return m_AudioIndex;
			}
			set
			{
				m_AudioIndex = value;
				UpdatePGCReader();
			}
		}
		public DVDVideoDisc DVDDisc
		{
			get
			{
				return m_DVDDisc;
			}
			set
			{
				m_DVDDisc = value;
				UpdatePGCReader();
			}
		}
		public bool ShouldIndexVideo
		{
			get
			{
				return m_IndexVideo;
			}
			set
			{
				m_IndexVideo = value;
			}
		}
		#endregion
		private void UpdatePGCReader()
		{
			// Indices start at -1, so the reader is built only once all of them and the disc are
			// set; setting any of them again opens a new reader.
			if (null != m_DVDDisc && m_TitlesetIndex >= 0 && m_PGCIndex >= 0 && m_AudioIndex >= 0)
			{
				TitlesetReader reader = m_DVDDisc.Titlesets[m_TitlesetIndex].OpenTitleset();
				reader.Open();
				m_PGCReader = new PGCReader(reader,m_DVDDisc.Titlesets[m_TitlesetIndex].IFO.VTS_PGCITI.PGCs[m_PGCIndex], m_AudioIndex);
				m_TotalBytes = (ulong)m_PGCReader.SizeInBytes;
			}
		}
		public override void OnStart()
		{
			m_ShouldCancel = false;
			m_To = m_OutputPath;
			m_From = m_DVDDisc.DiscPath;
			string mpegPath = m_OutputPath + "video.mpg";
			string ac3Path = m_OutputPath + "audio.ac3";
			if (File.Exists(mpegPath))
			{
				File.Delete(mpegPath);
			}
			if (File.Exists(ac3Path))
			{
				File.Delete(ac3Path);
			}
			// Existing outputs are deleted first because File.OpenWrite does not truncate, which
			// would leave old bytes past the new data.
			FileStream mpegStream = File.OpenWrite(mpegPath);
			FileStream ac3Stream = File.OpenWrite(ac3Path);
			
			PESPacket packet = new PESPacket();
			while (!m_PGCReader.IsEOF)
			{
				if (packet.Read(m_PGCReader))
				{
					byte[] payload = packet.Payload;
					// In audio-only mode video packets are read but not written, while every
					// private stream 1 packet goes to the audio file.
					if (packet.StreamType == PESStreamType.MPEG2VideoElementaryStream && !this.m_AudioOnly)
					{
						mpegStream.Write(payload, 0, payload.Length);
					}
					else if( packet.StreamType == PESStreamType.PrivateStream1) 
					{
						// Skips the 4-byte audio substream header (substream id, frame count,
						// first access unit pointer) before writing to the audio file.
						ac3Stream.Write(payload, 4, payload.Length - 4);
					}
					// Progress counts the full payload length, including the skipped audio header
					// bytes.
					m_CurrentBytes += (ulong)payload.Length;
				}
				if (m_ShouldCancel)
					break;

			}
			mpegStream.Close();
			ac3Stream.Close();
			if (m_IndexVideo && !m_ShouldCancel)
			{
				// Video indexing runs only after a demux that was not cancelled; the base class
				// then starts the tool with these arguments.
				Arguments = string.Format("-IF=[{0}] -OM=0 -OF=[{1}] -HIDE -EXIT", m_VideoPath, m_IndexPath);
				base.OnStart();
			}
		}
	}
}
