/*
 * Runs one file-to-file conversion through an audio recorder as a progress item, blocking inside
 * OnStart until the recorder reports that it is done. Callers set SoundRecorder, InputFile,
 * OutputFile and optionally EncodeSettings before starting; setting InputFile also seeds the
 * inherited total byte count. OnStart attaches three recorder event handlers, applies the
 * settings, starts the conversion and polls a flag every 100 ms. The handlers report progress,
 * record errors and clear the flag, and OnCancel stops the recorder so the wait ends. After a run
 * that was not canceled, OnEnd copies metadata from the input file to the output file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using ValleTec.Core;
using AudioSoundRecorder;

namespace ValleTec
{
    namespace Audio
    {
        /// <summary>
        /// Progress message while we are converting an audio file via the recorder.
        /// </summary>
        public class ConvertAudioFileProgressItem : ProgressItem
        {
            /// <summary>
            /// Backing field for InputFile; OnStart and OnEnd both read it.
            /// </summary>
            private string m_InputFile;
            /// <summary>
            /// True while a conversion runs. OnStart sets it; a failed start, a failed stop or
            /// finalization clears it, and clearing it ends the polling loop.
            /// </summary>
            private bool m_ProcessingFile;

            /// <summary>
            /// Sets up the progress bar.
            /// </summary>
            public ConvertAudioFileProgressItem()
            {
                m_Title = "Converting an Audio File";
            }

            /// <summary>
            /// Audio Recorder to use
            /// </summary>
            public AudioSoundRecorder.AudioSoundRecorder SoundRecorder { get; set; }

            /// <summary>
            /// Output file
            /// </summary>
            public string OutputFile { get; set; }

            /// <summary>
            /// Output encode settings like encode format and rate
            /// </summary>
            public AudioEncodeSettings EncodeSettings { get; set; }

            /// <summary>
            /// Input file to read.
            /// </summary>
            public string InputFile
            {
                get
                {
                    return m_InputFile;
                }
                set
                {
                    m_InputFile = value;
                    // If the file is missing, the previous total is left unchanged.
                    if (System.IO.File.Exists(m_InputFile) == true)
                    {
                        System.IO.FileInfo info = new System.IO.FileInfo(m_InputFile);
                        // Replaces any EstimatedTotalBytes set earlier, because both properties
                        // share m_TotalBytes; set InputFile first if an estimate should win.
                        this.m_TotalBytes = info.Length;
                    }
                }
            }

            /// <summary>
            /// Sets a rough esimated output file size (really not used internally)
            /// </summary>
            public double EstimatedTotalBytes
            {
                get
                {
                    return m_TotalBytes;
                }
                set
                {
                    m_TotalBytes = value;
                }
            }

            /// <summary>
            /// Starts the conversion process.
            /// </summary>
            public override void OnStart()
            {
                base.OnStart();
                // This check comes before any handler is attached, so the early return leaves
                // nothing to detach.
                if (System.IO.File.Exists(m_InputFile) == false)
                {
                    ErrorMessage = String.Format("Input file does not exist {0}", m_InputFile);
                    return;
                }

                // Handlers are attached before StartFromFile so that events raised once the
                // conversion starts reach them.
                SoundRecorder.RecordingPerc += new AudioSoundRecorder.AudioSoundRecorder.RecordingPercEventHandler(SoundRecorder_RecordingPerc);
                SoundRecorder.RecordingStopped += new AudioSoundRecorder.AudioSoundRecorder.RecordingStoppedEventHandler(SoundRecorder_RecordingStopped);
                SoundRecorder.RecordingFinalizationDone += new AudioSoundRecorder.AudioSoundRecorder.RecordingFinalizationDoneEventHandler(SoundRecorder_RecordingFinalizationDone);

                // Without settings the recorder keeps whatever encoding it already had.
                if (EncodeSettings != null)
                {
                    EncodeSettings.ApplySettings(SoundRecorder);
                }

                // Set before the start call so a finalization event that arrives early still
                // clears it.
                m_ProcessingFile = true;
                // A non-zero result means the conversion did not start; clearing the flag makes
                // the loop below exit at once.
                if (SoundRecorder.StartFromFile(OutputFile, InputFile) != 0)
                {
                    ErrorMessage = String.Format("Conversion could not start: {0}",
                                                SoundRecorder.LastError);
                    m_ProcessingFile = false;
                }
                // Blocks the calling thread until a handler clears the flag or cancellation sets
                // m_ShouldCancel.
                while (m_ProcessingFile == true && m_ShouldCancel == false)
                {
                    Thread.Sleep(100);
                }
                // Detaching with new delegate instances works because delegates with the same
                // target and method compare equal; this stops a reused recorder from calling back
                // into this item.
                SoundRecorder.RecordingPerc -= new AudioSoundRecorder.AudioSoundRecorder.RecordingPercEventHandler(SoundRecorder_RecordingPerc);
                SoundRecorder.RecordingStopped -= new AudioSoundRecorder.AudioSoundRecorder.RecordingStoppedEventHandler(SoundRecorder_RecordingStopped);
                SoundRecorder.RecordingFinalizationDone -= new AudioSoundRecorder.AudioSoundRecorder.RecordingFinalizationDoneEventHandler(SoundRecorder_RecordingFinalizationDone);

            }

            /// <summary>
            /// Make sure that the media file name has the correct information.
            /// </summary>
            /// <param name="canceled"></param>
            public override void OnEnd(bool canceled)
            {
                base.OnEnd(canceled);
                // Metadata is copied only when the run was not canceled.
                if (canceled == false)
                {
                    Id3Info.CopyMeta(m_InputFile, OutputFile);
                }
            }

            /// <summary>
            /// Cancels the operation.
            /// </summary>
            public override void OnCancel()
            {
                base.OnCancel();
                // Stops the recorder as well as running the base cancel, so the conversion itself
                // halts.
                SoundRecorder.Stop();
            }

            private void SoundRecorder_RecordingFinalizationDone(object sender, RecordingFinalizationDoneEventArgs e)
            {
                // A non-zero nResult is the failure code; it is logged and kept in ErrorMessage.
                if (e.nResult != 0)
                {
                    ValleTec.Core.Logger.WriteLine(" - Failed - {0}", e.nResult.ToString());
                    ErrorMessage = String.Format("Conversion failed: {0}", e.nResult.ToString());
                }
                else
                {
                    ValleTec.Core.Logger.WriteLine(" - Successful - ");
                }
                // Finalization ends the run whether it succeeded or failed, releasing the wait in
                // OnStart.
                m_ProcessingFile = false;
            }

            private void SoundRecorder_RecordingStopped(object sender, RecordingStoppedEventArgs e)
            {
                // A stop with bResult true does not clear the flag; the wait continues until
                // finalization is done.
                if (e.bResult == false)
                {
                    ErrorMessage = String.Format("Conversion stopped: {0}",
                                                SoundRecorder.LastError);

                    m_ProcessingFile = false;
                }

                ValleTec.Core.Logger.WriteLine("Convert Stopped.");
            }

            private void SoundRecorder_RecordingPerc(object sender, RecordingPercEventArgs e)
            {
                // The percentage is converted to int before it is passed on.
                this.UpdatePercent((int)e.nPercentage);
            }
        }
    }
}
