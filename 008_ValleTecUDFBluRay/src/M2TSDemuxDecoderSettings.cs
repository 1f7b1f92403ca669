/*
 * Demultiplexes a Blu-ray clip on a background thread. Payloads of the primary PID go into an
 * in-memory FIFO that the decoder drains through Read, while each other PID is written to its own
 * file whose path is recorded in OutputPaths. Open opens the clip and starts the thread. Seek and
 * Close first call Stop, which waits while the thread is still opening the PES file, then ends the
 * loop and waits for it. The thread pauses while the FIFO holds more than 5 MiB, so the consumer
 * must keep calling Read for demuxing to progress.
 */
using ValleTec.Core;
using ValleTec.Encoding;
using ValleTec.UDF.BluRay.Remux;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace ValleTec.UDF.BluRay
{
	public class M2TSDemuxDecoderSettings : ManagedDecoderSettings
	{
		/// <summary>
		/// Pairs an open output file with the elementary stream type found for its PID, so the
		/// write loop knows when to prepend the PG header.
		/// </summary>
		internal class OuptutFileInfo
		{
			public OuptutFileInfo(FileStream outputStream, ElementaryStreamTypes streamType)
			{
				this.OutputStream = outputStream;
				this.StreamType = streamType;
			}

			public FileStream OutputStream { get; internal set; }

			public ElementaryStreamTypes StreamType { get; internal set; }
		}

		private BackgroundThread m_ReadThread;
		private BluRayVideoDisc m_BluRayVideoDisc;
		private string m_ClipName;
		private ushort m_PrimaryStreamID;
		/// <summary>
		/// Cleared by Stop to end the read loop; Open and Seek set it again before running the
		/// thread.
		/// </summary>
		private bool m_KeepGoing;
		private bool m_seeking;
		private FifoStream m_BufferStream = new FifoStream();
		private M2TSInputStream m_BaseStream;
		/// <summary>
		/// False while PesFile.OpenStream and the first GetNextPesPackets run on the thread; Stop
		/// spins until it turns true again.
		/// </summary>
		private bool m_CanStop = true;
		/// <summary>
		/// The first video PTS is captured once per object and never reset by Seek, so later
		/// subtitle timestamps stay relative to that first value.
		/// </summary>
		private bool m_haveFirstVideoPTS;
		private long m_firstVideoPTS;

		/// <summary>
		/// Maps each non-primary PID to its output file; filled as each PID first appears and
		/// emptied by Stop.
		/// </summary>
		public Dictionary<ushort, string> OutputPaths { get; set; }
		public string OutputFolderPath { get; set; }
		public string ClipName
		{
			get { return this.m_ClipName; }
			set { this.m_ClipName = value; }
		}

		/// <summary>
		/// When extension is non-empty, GuidID gets a dot and the extension appended.
		/// </summary>
		public M2TSDemuxDecoderSettings(BluRayVideoDisc disc, string clip, ushort pid, string extension)
			: this(disc, clip, pid)
		{
			if (!string.IsNullOrEmpty(extension))
			{
				this.GuidID += "." + extension;
			}
		}

		public M2TSDemuxDecoderSettings(BluRayVideoDisc disc, string clip, ushort pid)
		{
			this.m_BluRayVideoDisc = disc;
			this.m_ClipName = clip;
			this.m_PrimaryStreamID = pid;

			this.ProtocolName = "stream";
			this.OutputFolderPath = "";

			this.m_ReadThread = new BackgroundThread("DemuxReadThread-" + clip);
			this.m_ReadThread.ThreadReportsProgress = true;
			this.m_ReadThread.ThreadSupportsCancellation = true;
			this.m_ReadThread.DoWork = ReadThread_DoWork;
			this.OutputPaths = new Dictionary<ushort, string>();
		}

		/// <summary>
		/// Stop clears OutputPaths so that a thread restarted by Seek can Add the same PIDs again
		/// without a duplicate-key exception.
		/// </summary>
		private void Stop()
		{
			while (!m_CanStop)
			{
				System.Threading.Thread.Sleep(100);
			}
			this.m_KeepGoing = false;
			this.m_ReadThread.WaitUntilDone();
			this.OutputPaths.Clear();
		}

		/// <summary>
		/// Reverses the four bytes, e.g. 0x11223344 becomes 0x44332211. On a little-endian machine
		/// BitConverter then emits the value big-endian.
		/// </summary>
		public static int SwapEndianness(int value)
		{
			int b1 = (value >> 0) & 0xff;
			int b2 = (value >> 8) & 0xff;
			int b3 = (value >> 16) & 0xff;
			int b4 = (value >> 24) & 0xff;

			return b1 << 24 | b2 << 16 | b3 << 8 | b4 << 0;
		}

		object ReadThread_DoWork(BackgroundThread sender, object argument)
		{
			this.m_CanStop = false;
			BackgroundWorker bgWorker = new BackgroundWorker();
			bgWorker.WorkerReportsProgress = true;

			byte[] PGstart = new byte[] { (byte)'P', (byte)'G' };
			Dictionary<ushort, OuptutFileInfo> OutputFiles = new Dictionary<ushort, OuptutFileInfo>();

			PesFile pf = PesFile.OpenStream(m_BaseStream, false, bgWorker);
			PesPacket[] packets = pf.GetNextPesPackets();
			this.m_CanStop = true;

			while (packets != null && packets.Length > 0)
			{
				// Polls every 100 ms while the FIFO exceeds 5,242,880 bytes. It gives up as soon
				// as Stop clears m_KeepGoing.
				while (this.m_BufferStream.Length > 5 * 1024 * 1024)
				{
					System.Threading.Thread.Sleep(100);
					if (!this.m_KeepGoing) {
						break;
					}
				}
				if (!this.m_KeepGoing) {
					break;
				}
				foreach (PesPacket packet in packets)
				{
					if (packet != null)
					{
						byte[] innerbuff = packet.GetPayload();

						if (packet.PID == this.m_PrimaryStreamID)
						{
							if (!m_haveFirstVideoPTS)
							{
								var hdr = packet.GetHeader();
								if (hdr.HasPts)
								{
									m_haveFirstVideoPTS = true;
									m_firstVideoPTS = hdr.Pts;
								}
							}

							this.m_BufferStream.Write(innerbuff, 0, innerbuff.Length);
						}
						else
						{
							// On the first packet of a new PID, its StreamInfo is looked up. If
							// none matches, StreamInfos[0] is used instead.
							if (!OutputFiles.ContainsKey(packet.PID))
							{
								StreamInfo si = pf.StreamInfos[0];
								for (int i = 0; i < pf.StreamInfos.Length; i++)
								{
									if (pf.StreamInfos[i].ElementaryPID == packet.PID)
									{
										si = pf.StreamInfos[i];
										break;
									}
								}

								// Stream types not listed in the switch keep the "dat" extension
								// and "data" name.
								string ext = "dat";
								string name = "data";

								switch (si.StreamType)
								{
									case ValleTec.UDF.BluRay.Remux.ElementaryStreamTypes.AUDIO_STREAM_AC3:
									case ValleTec.UDF.BluRay.Remux.ElementaryStreamTypes.AUDIO_STREAM_AC3_PLUS:
									case ValleTec.UDF.BluRay.Remux.ElementaryStreamTypes.AUDIO_STREAM_AC3_TRUE_HD:
									case ValleTec.UDF.BluRay.Remux.ElementaryStreamTypes.SECONDARY_AUDIO_AC3_PLUS:
										ext = "ac3";
										name = "Audio_AC3_" + packet.PID;
										break;
									case ValleTec.UDF.BluRay.Remux.ElementaryStreamTypes.AUDIO_STREAM_MPEG1:
									case ValleTec.UDF.BluRay.Remux.ElementaryStreamTypes.AUDIO_STREAM_MPEG2:
										ext = "mpa";
										name = "Audio_MPEG_" + packet.PID;
										break;
									case ValleTec.UDF.BluRay.Remux.ElementaryStreamTypes.AUDIO_STREAM_LPCM:
										ext = "wav";
										name = "Audio_WAV_" + packet.PID;
										break;
									case ValleTec.UDF.BluRay.Remux.ElementaryStreamTypes.AUDIO_STREAM_DTS:
									case ValleTec.UDF.BluRay.Remux.ElementaryStreamTypes.AUDIO_STREAM_DTS_HD:
									case ValleTec.UDF.BluRay.Remux.ElementaryStreamTypes.AUDIO_STREAM_DTS_HD_MASTER_AUDIO:
									case ValleTec.UDF.BluRay.Remux.ElementaryStreamTypes.SECONDARY_AUDIO_DTS_HD:
										ext = "dts";
										name = "Audio_DTS_" + packet.PID;
										break;
									case ValleTec.UDF.BluRay.Remux.ElementaryStreamTypes.PRESENTATION_GRAPHICS_STREAM:
									case ValleTec.UDF.BluRay.Remux.ElementaryStreamTypes.INTERACTIVE_GRAPHICS_STREAM:
									case ValleTec.UDF.BluRay.Remux.ElementaryStreamTypes.SUBTITLE_STREAM:
										ext = "sub";
										name = "Subtitle_" + packet.PID;
										break;
									case ValleTec.UDF.BluRay.Remux.ElementaryStreamTypes.VIDEO_STREAM_H264:
										ext = "h264";
										name = "Video_H264_" + packet.PID;
										break;
									case ValleTec.UDF.BluRay.Remux.ElementaryStreamTypes.VIDEO_STREAM_MPEG1:
									case ValleTec.UDF.BluRay.Remux.ElementaryStreamTypes.VIDEO_STREAM_MPEG2:
										ext = "mpg";
										name = "Video_MPEG_" + packet.PID;
										break;
									case ValleTec.UDF.BluRay.Remux.ElementaryStreamTypes.VIDEO_STREAM_VC1:
										ext = "vc1";
										name = "Video_VC1_" + packet.PID;
										break;
								}

								// An empty OutputFolderPath sends the stream to a temp file with
								// the chosen extension. Otherwise the file is named like
								// Audio_AC3_4352_<random>.ac3 inside that folder.
								string path = OutputFolderPath;
								if (path == "")
								{
									path = TempManager.GetTempFile(ext);
								}
								else
								{
									// Has random filename for ffmpeg to decode
									name = string.Format("{0}_{1}.{2}",name, Path.GetRandomFileName(), ext);
									path = Path.Combine(path, name);
								}
								this.OutputPaths.Add(packet.PID, path);

								OutputFiles.Add(packet.PID, new OuptutFileInfo(new FileStream(path, FileMode.Create), si.StreamType));
							}

							// Each presentation-graphics packet is written as "PG", a 4-byte PTS,
							// a 4-byte DTS, then the payload. A missing timestamp is written as
							// four zero bytes.
							if (OutputFiles[packet.PID].StreamType == ElementaryStreamTypes.PRESENTATION_GRAPHICS_STREAM)
							{
								var hdr = packet.GetHeader();

								// Write data header
								OutputFiles[packet.PID].OutputStream.Write(PGstart, 0, PGstart.Length);
								byte[] PTS = new byte[] { 0, 0, 0, 0 };
								byte[] DTS = new byte[] { 0, 0, 0, 0 };

								if (hdr.HasPts)
								{
									// Example: a Pts of 900000 with a first video PTS of 810000
									// gives 90000, written as 00 01 5F 90. If no video PTS has
									// been seen yet, m_firstVideoPTS is 0 and the value stays
									// absolute. The int cast keeps only the low 32 bits.
									long lPTS = hdr.Pts - m_firstVideoPTS;
									PTS = System.BitConverter.GetBytes(SwapEndianness((int)lPTS));
								}
								OutputFiles[packet.PID].OutputStream.Write(PTS, 0, PTS.Length);

								if (hdr.HasDts)
								{
									long lDTS = hdr.Dts - m_firstVideoPTS;
									DTS = System.BitConverter.GetBytes(SwapEndianness((int)lDTS));
								}
								OutputFiles[packet.PID].OutputStream.Write(DTS, 0, DTS.Length);
							}

							// Write the payload
							OutputFiles[packet.PID].OutputStream.Write(innerbuff, 0, innerbuff.Length);
						}
					}
				}

				packets = pf.GetNextPesPackets();
			}

			// Output files are closed only after the loop ends, either at end of stream or when
			// Stop clears m_KeepGoing.
			foreach (OuptutFileInfo oFile in OutputFiles.Values) {
				if (oFile.OutputStream != null)
				{
					oFile.OutputStream.Close();
				}
			}
			return null;
		}

		public override bool Open()
		{
			this.m_BaseStream = this.m_BluRayVideoDisc.OpenClip(this.m_ClipName);
			this.m_BaseStream.EnableAsync = false;

			this.m_KeepGoing = true;
			m_ReadThread.Run();
			return true;
		}

		/// <summary>
		/// The thread is stopped before the base stream is closed, so it never reads from a closed
		/// stream.
		/// </summary>
		public override bool Close()
		{
			Stop();
			this.m_BaseStream.Close();
			return true;
		}

		/// <summary>
		/// Waits until count bytes are buffered or the thread has finished. At end of stream it can
		/// return fewer bytes than requested.
		/// </summary>
		public override int Read(byte[] buffer, int count)
		{
			while (m_BufferStream.Length < count && this.m_ReadThread.IsBusy)
			{
				System.Threading.Thread.Sleep(100);
			}
			return this.m_BufferStream.Read(buffer, 0, count);
		}

		public override long Seek(long pos, int whence)
		{
			// A size query returns the clip length without disturbing the running thread.
			if (whence == FFSEEK_SIZE)
			{
				return m_BaseStream.Length;
			}
			m_seeking = true;
			Stop();
			m_seeking = false;

			// Any whence value not matched below falls back to SeekOrigin.Current.
			System.IO.SeekOrigin seek = System.IO.SeekOrigin.Current;
			if (whence == FFSEEK_CUR)
				seek = System.IO.SeekOrigin.Current;
			else if (whence == FFSEEK_SET)
				seek = System.IO.SeekOrigin.Begin;
			else if (whence == FFSEEK_END)
				seek = System.IO.SeekOrigin.End;

			// The FIFO is flushed while the thread is stopped, before the base stream moves and
			// reading restarts at the new position.
			this.m_BufferStream.Flush();
			long ret = this.m_BaseStream.Seek(pos, seek);
			this.m_KeepGoing = true;
			m_ReadThread.Run();
			return ret;
		}

		/// <summary>
		/// Progress is the byte position of the base stream; currentFrameTime is ignored.
		/// </summary>
		public override long GetCurrentProgressBytes(System.TimeSpan currentFrameTime)
		{
			return m_BaseStream.Position;
		}

		public override long GetTotalProgressBytes()
		{
			return this.m_BaseStream.Length;
		}
	}
}
