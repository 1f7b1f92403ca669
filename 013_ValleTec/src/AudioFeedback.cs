using System;
using System.Windows.Forms;
using System.Drawing;
using System.Security.Principal;
using AudioSoundRecorder;

namespace ValleTec
{
    namespace Audio
    {
        /// <summary>
        /// Displays various visulatization of audio data.  Supply an instance
        /// of the AudioSoundRecorder object to display its data.
        /// </summary>
        public class AudioFeedback : System.Windows.Forms.Control
        {
            /// <summary>
            /// Types of display for the visualization
            /// </summary>
            public enum FeedBackDisplay
            {
                /// <summary>
                /// Display frequency spectrum of audio data
                /// </summary>
                DISPLAY_SPECTRUM,
                /// <summary>
                /// Displays the time domain data (similar to waveform) except, 
                /// the scrollbar is disabled and data is shown in real-time
                /// </summary>
                DISPLAY_OSCILLOSCOPE,
                /// <summary>
                /// Displays vertical bars that change length over time
                /// </summary>
                DISPLAY_GRAPHICBARS,
                /// <summary>
                /// Displays the time domain data (similar to waveform) 
                /// in real-time
                /// </summary>                
                DISPLAY_WAVEFORM,
                /// <summary>
                /// Displays horizontal bars representing the Peak Power level.
                /// </summary>                
                DISPLAY_PROGRESSBARS
            }

            public AudioSoundRecorder.AudioSoundRecorder m_AudioRecorder;
            private Label m_DisplayLabel = new Label();
            private short[] m_bandsBuffer = new short[64];

            //Used with Progress Bars
            private IntPtr[] m_hWndVuMeterLeft = new IntPtr[4];
            private IntPtr[] m_hWndVuMeterRight = new IntPtr[4];
            private IntPtr[] m_hWndSpectrumBands = new IntPtr[52];

            /// <summary>
            /// Constructor
            /// </summary>
            public AudioFeedback()
            {
            }

            /// <summary>
            /// Sets to display the data represented by the recorder.
            /// </summary>
            /// <param name="recorder">Recorder object representing sound card</param>
            public void SetRecorder(AudioSoundRecorder.AudioSoundRecorder recorder)
            {
                // A null recorder is ignored, so any recorder already set stays attached and keeps
                // drawing into this control.
                if (recorder == null)
                {
                    return;
                }

                // The recorder must be stored before OnResize runs again, otherwise the new handle
                // is never passed to its waveform display.
                m_AudioRecorder = recorder;

                //
                // We use the control's handle because it is created the 
                // first time.  In the OnResize
                // method, we call SetHwnd because the handle actually
                // changes when the control resizes.
                //
                m_AudioRecorder.DisplayWaveform.Create(Handle);
                // The display is created with this control's handle, so it draws directly on this
                // control instead of on a child window.
                m_AudioRecorder.DisplayWaveform.Show(true);
                m_AudioRecorder.DisplayWaveform.ColorBackground = Color.Black;
                m_AudioRecorder.DisplayWaveform.ColorLine =
                                    Color.FromArgb(49, 106, 197);
            }

            /// <summary>
            /// Keeps the label and the recorder's waveform window matched to the control's current
            /// size and handle.
            /// </summary>
            protected override void OnResize(EventArgs e)
            {
                base.OnResize(e);

                // The label is resized to fill the whole control, but it is never added to
                // Controls here, so it is not shown.
                m_DisplayLabel.Width = Width;
                m_DisplayLabel.Height = Height;
                if (m_AudioRecorder != null)
                {
                    // The handle is passed again on every resize because the display keeps the
                    // handle it was last given.
                    m_AudioRecorder.DisplayWaveform.SetHwnd(Handle);
                }

            }

            /// <summary>
            /// Gets the instance of the sound Recorder.  You can use it
            /// start recording or reading from a file.  See setRecorder.
            /// </summary>
            public AudioSoundRecorder.AudioSoundRecorder AudioRecorder
            {
                get
                {
                    return m_AudioRecorder;
                }
            }

        }
    }
}
