/*
 * Demultiplexes a Blu-ray clip on a background thread, like the per-PID variant. Primary-PID
 * payloads go into an in-memory FIFO that Read drains. All other PIDs are written together, as
 * whole packets, into one file: AudioAndSubs.m2ts in OutputFolderPath, or a temp .m2ts file. Open
 * starts the thread, and Seek and Close stop it through Stop. The thread pauses while the FIFO
 * holds more than 5 MiB.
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
    internal class M2TSDemuxSingleFileDecoderSettings : ManagedDecoderSettings
    {
        private BackgroundThread m_ReadThread;
        private BluRayVideoDisc m_BluRayVideoDisc;
        private string m_ClipName;
        private ushort m_PrimaryStreamID;
        private bool m_KeepGoing;
        private FifoStream m_BufferStream = new FifoStream();
        private M2TSInputStream m_BaseStream;
        private bool m_CanStop = true;
        /// <summary>
        /// Set by Stop. The next non-primary packet written rewinds the file to offset 0 and clears
        /// the flag.
        /// </summary>
        private bool m_bResetOutputFile;

        public string OutputFileAudioSubs { get; set; }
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
        public M2TSDemuxSingleFileDecoderSettings(BluRayVideoDisc disc, string clip, ushort pid, string extension)
            : this(disc, clip, pid)
        {
            if (!string.IsNullOrEmpty(extension))
            {
                GuidID += "." + extension;
            }
        }

        public M2TSDemuxSingleFileDecoderSettings(BluRayVideoDisc disc, string clip, ushort pid)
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
        }

        /// <summary>
        /// Waits out the thread's PES-file opening phase, ends the loop, waits for the thread, then
        /// flags the side file for rewinding.
        /// </summary>
        private void Stop()
        {
            while (!m_CanStop)
            {
                System.Threading.Thread.Sleep(100);
            }
            this.m_KeepGoing = false;
            this.m_ReadThread.WaitUntilDone();
            m_bResetOutputFile = true;
        }

        object ReadThread_DoWork(BackgroundThread sender, object argument)
        {
            this.m_CanStop = false;

            BackgroundWorker bgWorker = new BackgroundWorker();
            bgWorker.WorkerReportsProgress = true;

            // An empty OutputFolderPath means a fresh temp .m2ts file. Otherwise the fixed name
            // AudioAndSubs.m2ts inside that folder is used.
            string curDir = OutputFolderPath;
            if (curDir == "")
            {
                curDir = TempManager.GetTempFile("m2ts");
            }
            else
            {
                curDir = Path.Combine(curDir, "AudioAndSubs.m2ts");
            }

            // FileMode.Create truncates any existing file, so each thread run, including one
            // restarted by Seek, starts the side file empty.
            System.IO.FileStream oFSsubs = new System.IO.FileStream(curDir, System.IO.FileMode.Create);

            PesFile pf = PesFile.OpenStream(m_BaseStream, false, bgWorker);
            PesPacket[] packets = pf.GetNextPesPackets();
            this.m_CanStop = true;

            while (packets != null && packets.Length > 0)
            {
                // Polls every 100 ms while the FIFO exceeds 5,242,880 bytes, and leaves once Stop
                // clears m_KeepGoing.
                while (this.m_BufferStream.Length > 5 * 1024 * 1024)
                {
                    System.Threading.Thread.Sleep(100);
                    if (!this.m_KeepGoing)
                        break;
                }
                if (!this.m_KeepGoing)
                    break;

                foreach (PesPacket packet in packets)
                {
                    if (packet != null)
                    {
                        byte[] innerbuff = packet.GetPayload();

                        if (packet.PID == this.m_PrimaryStreamID)
                        {
                            this.m_BufferStream.Write(innerbuff, 0, innerbuff.Length);
                        }
                        else
                        {
                            if (m_bResetOutputFile)
                            {
                                oFSsubs.Seek(0, SeekOrigin.Begin);
                                m_bResetOutputFile = false;
                            }
                            // Write the payload
                            oFSsubs.Write(packet.GetData(), 0, packet.GetData().Length);
                        }
                    }
                }

                packets =  pf.GetNextPesPackets();
            }
            oFSsubs.Close();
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

        public override bool Close()
        {
            Stop();
            this.m_BaseStream.Close();
            return true;
        }

        /// <summary>
        /// Waits until count bytes are buffered or the thread is done, so the last read can return
        /// fewer bytes.
        /// </summary>
        public override int Read(byte[] buffer, int count)
        {
            while (m_BufferStream.Length < count && this.m_ReadThread.IsBusy)
            {
                System.Threading.Thread.Sleep(100);
            }
            return this.m_BufferStream.Read(buffer, 0, count);
        }

        /// <summary>
        /// A size query returns the clip length without stopping the thread. Otherwise the thread
        /// is stopped, the FIFO flushed and the base stream moved, and the thread is restarted. An
        /// unmatched whence falls back to SeekOrigin.Current.
        /// </summary>
        public override long Seek(long pos, int whence)
        {
            if (whence == FFSEEK_SIZE)
            {
                return m_BaseStream.Length;
            }
            Stop();

            System.IO.SeekOrigin seek = System.IO.SeekOrigin.Current;
            if (whence == FFSEEK_CUR)
                seek = System.IO.SeekOrigin.Current;
            else if (whence == FFSEEK_SET)
                seek = System.IO.SeekOrigin.Begin;
            else if (whence == FFSEEK_END)
                seek = System.IO.SeekOrigin.End;

            this.m_BufferStream.Flush();
            long ret = this.m_BaseStream.Seek(pos, seek);
            this.m_KeepGoing = true;
            m_ReadThread.Run();
            return ret;
        }

        /// <summary>
        /// Progress is the base stream's byte position; currentFrameTime is ignored.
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
