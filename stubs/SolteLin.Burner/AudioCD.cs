// Stand-in for the burner SDK wrapper (SolteLin.Burner): an audio CD. Each input's AudioStream is
// decoded by Debian's ffmpeg to CD audio (16-bit stereo PCM at 44.1 kHz, padded to whole
// 2352-byte frames, at least 4 seconds) and the tracks are written one after another onto the
// medium of the (file-backed) Device.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace SolteLin.Burner
{
    public class AudioInput
    {
        public AudioStream AudioStream { get; set; }
    }

    public class AudioCDProgressEventArgs : EventArgs
    {
        public AudioCDProgressEventArgs(long position, long all) { Position = position; All = all; }
        /// <summary>Bytes written.</summary>
        public long Position { get; private set; }
        public long All { get; private set; }
    }

    public class AudioCDTrackStatusEventArgs : EventArgs
    {
        public AudioCDTrackStatusEventArgs(int track, int percent) { Track = track; Percent = percent; }
        /// <summary>Zero-based track index.</summary>
        public int Track { get; private set; }
        public int Percent { get; private set; }
    }

    public class AudioCDContinueEventArgs : EventArgs
    {
        public AudioCDContinueEventArgs() { Continue = true; }
        public bool Continue { get; set; }
    }

    public class AudioCD : IDisposable
    {
        internal const int FrameSize = 2352;
        private const int MinTrackFrames = 4 * 75;

        private ErrorInfo m_Error = ErrorInfo.None;
        private string m_TempFile;

        public event EventHandler<AudioCDProgressEventArgs> OnWriteProgress;
        public event EventHandler<AudioCDTrackStatusEventArgs> OnWriteTrackStatus;
        public event EventHandler<AudioCDContinueEventArgs> OnContinueWrite;

        public AudioCD()
        {
            AudioInputs = new List<AudioInput>();
        }

        public Device Device { get; set; }
        public bool SimulateBurn { get; set; }
        public bool CloseDisc { get; set; }
        public WriteMethod WriteMethod { get; set; }
        public IList<AudioInput> AudioInputs { get; private set; }

        public ErrorInfo Error
        {
            get { return m_Error; }
        }

        public bool WriteToCD()
        {
            if (Device == null) return Fail(AudioCDError.DeviceNotSet, "No device set");
            if (AudioInputs.Count == 0) return Fail(AudioCDError.InvalidParameters, "No audio inputs");
            if (!Device.CheckMedium()) return Fail(Device.Error, "No medium in the drive");
            if (!Device.MediaIsCD || !Device.MediaIsBlank) return Fail(AudioCDError.InvalidParameters, "The medium is not a blank CD");

            m_TempFile = Path.GetTempFileName();
            using (var tracks = new FileStream(m_TempFile, FileMode.Create, FileAccess.ReadWrite))
            {
                for (int i = 0; i < AudioInputs.Count; i++)
                {
                    if (!Continue()) return Fail(AudioCDError.OperationCanceled, "Canceled");
                    string error = Decode(AudioInputs[i].AudioStream, tracks);
                    if (error != null) return Fail(AudioCDError.Internal, "Track " + (i + 1) + ": " + error);
                    if (OnWriteTrackStatus != null) OnWriteTrackStatus(this, new AudioCDTrackStatusEventArgs(i, 100));
                }
                long frames = tracks.Length / FrameSize;
                // The capacity counts 2048-byte data sectors; an audio frame takes one sector.
                if (frames > Device.MediaCapacity) return Fail(AudioCDError.OutOfSpace, "The tracks do not fit on the CD");

                tracks.Seek(0, SeekOrigin.Begin);
                bool done = Device.WriteMedium(tracks, tracks.Length, false, SimulateBurn,
                    (position, all) => { if (OnWriteProgress != null) OnWriteProgress(this, new AudioCDProgressEventArgs(position, all)); },
                    Continue);
                if (!done) return Fail(AudioCDError.OperationCanceled, "Canceled");
                Library.Trace("AudioCD: wrote {0} tracks, {1} frames", AudioInputs.Count, frames);
            }
            return true;
        }

        /// <summary>
        /// Decodes one stream to CD audio at the end of target. Returns null or an error text.
        /// </summary>
        private string Decode(AudioStream stream, Stream target)
        {
            if (stream == null || !stream.Open()) return "cannot open the audio stream";
            try
            {
                string raw = Path.GetTempFileName();
                try
                {
                    var info = new ProcessStartInfo("ffmpeg", "-v error -y -i pipe:0 -vn -f s16le -acodec pcm_s16le -ar 44100 -ac 2 \"" + raw + "\"");
                    info.UseShellExecute = false;
                    info.RedirectStandardInput = true;
                    info.RedirectStandardError = true;
                    using (Process process = Process.Start(info))
                    {
                        string errors = "";
                        var errorReader = new Thread(() => errors = process.StandardError.ReadToEnd());
                        errorReader.Start();
                        byte[] buffer = new byte[64 * 1024];
                        int read;
                        try
                        {
                            while (stream.Read(buffer, buffer.Length, out read) && read > 0)
                                process.StandardInput.BaseStream.Write(buffer, 0, read);
                            process.StandardInput.Close();
                        }
                        catch (IOException) { }
                        process.WaitForExit();
                        errorReader.Join();
                        if (process.ExitCode != 0) return errors.Trim();
                    }

                    long length;
                    using (var pcm = File.OpenRead(raw))
                    {
                        pcm.CopyTo(target);
                        length = pcm.Length;
                    }
                    long frames = Math.Max(MinTrackFrames, (length + FrameSize - 1) / FrameSize);
                    long padding = frames * FrameSize - length;
                    target.Write(new byte[padding], 0, (int)padding);
                    return null;
                }
                finally
                {
                    File.Delete(raw);
                }
            }
            finally
            {
                stream.Close();
            }
        }

        private bool Continue()
        {
            if (OnContinueWrite == null) return true;
            var args = new AudioCDContinueEventArgs();
            OnContinueWrite(this, args);
            return args.Continue;
        }

        private bool Fail(AudioCDError error, string message)
        {
            return Fail(new ErrorInfo(ErrorFacility.AudioCD, (int)error, message), message);
        }

        private bool Fail(ErrorInfo error, string message)
        {
            m_Error = error;
            Library.LastError = m_Error;
            return false;
        }

        public void Dispose()
        {
            if (m_TempFile != null && File.Exists(m_TempFile)) File.Delete(m_TempFile);
            m_TempFile = null;
        }
    }
}
