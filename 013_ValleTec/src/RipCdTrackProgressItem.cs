using System;
using System.Windows.Forms;
using System.Threading;
using AudioSoundRecorder;
using ValleTec.Core;

namespace ValleTec
{
    namespace Audio
    {
        /// <summary>
        /// Spawns the dialog to update the CD Track progress.
        /// </summary>
        public class RipCdTrackProgressItem : ProgressItem
        {
            private bool m_ProcessingFile;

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
            /// Index of the CD Drive.
            /// </summary>
            public short CDDrive { get; set; }

            /// <summary>
            /// Index of the track on the CD.
            /// </summary>
            public short CDTrack { get; set; }

            /// <summary>
            /// Starts ripping the CD track by setting a few options and starting
            /// the sound recorder.
            /// </summary>
            public override void OnStart()
            {
                base.OnStart();
                // Handlers are attached before ripping starts. They are detached after the wait
                // below, on both the success and the failure path.
                SoundRecorder.CdRippingSize += new AudioSoundRecorder.AudioSoundRecorder.CdRippingSizeEventHandler(SoundRecorder_CdRippingSize);
                SoundRecorder.CdRippingStopped += new AudioSoundRecorder.AudioSoundRecorder.CdRippingStoppedEventHandler(SoundRecorder_CdRippingStopped);

                if (EncodeSettings != null)
                {
                    // Settings must be applied before CdRippingStart, because ForCdRipping chooses
                    // the encoder that the rip will use.
                    EncodeSettings.ApplySettings(SoundRecorder);
                }

                // If the start fails, the wait loop is skipped so that an error is reported
                // instead of blocking. The flag is set first, so a rip that stops before
                // CdRippingStart returns still clears it.
                m_ProcessingFile = true;
                if (SoundRecorder.CdRippingStart(CDDrive, CDTrack, OutputFile) != enumErrorCodes.RESULT_OK)
                {
                    ErrorMessage = String.Format("Conversion stopped: {0}",
                                               SoundRecorder.LastError);
                }
                else
                {
                    // This blocks until CdRippingStopped clears the flag or a cancel is requested,
                    // checking every 100 ms.
                    while (m_ProcessingFile == true && m_ShouldCancel == false)
                    {
                        Thread.Sleep(100);
                    }
                }
                SoundRecorder.CdRippingSize -= new AudioSoundRecorder.AudioSoundRecorder.CdRippingSizeEventHandler(SoundRecorder_CdRippingSize);
                SoundRecorder.CdRippingStopped -= new AudioSoundRecorder.AudioSoundRecorder.CdRippingStoppedEventHandler(SoundRecorder_CdRippingStopped);
            }

            private void SoundRecorder_CdRippingStopped(object sender, CdRippingStoppedEventArgs e)
            {
                // An incomplete rip records an error, but the "Completed" line below is still
                // logged and the wait loop is released.
                if (e.bCompleted == false)
                {
                    ErrorMessage = String.Format("CD Track {0} stopped: {1}", 
                                                e.nCdTrackIndex,
                                                SoundRecorder.LastError);
                    
                }
                Core.Logger.WriteLine( "CD Track {0} Completed.", e.nCdTrackIndex );
                m_ProcessingFile = false;
            }

            private void SoundRecorder_CdRippingSize(object sender, CdRippingSizeEventArgs e)
            {
                // Progress here comes from the data size reported so far and not from a
                // percentage.
                m_CurrentBytes = e.nDataSize;
            }

            /// <summary>
            /// Cancels the current rip because we've stopped the recording.
            /// </summary>
            public override void OnCancel()
            {
                base.OnCancel();
                // Stopping the rip raises CdRippingStopped, which also clears the processing flag.
                SoundRecorder.CdRippingStop();
            }
        }
    }
}
