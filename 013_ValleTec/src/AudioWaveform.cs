/*
 * Hosts an audio editor and, separately, a hidden audio recorder as child controls, and keeps the
 * editor's waveform analyzer sized to this control. Callers run LoadEditor or LoadRecorder once
 * after construction; both do nothing in the designer or when the component already exists, and
 * the AudioEditor and AudioRecorder properties stay null until then. Every resize goes through
 * RefreshWaveForm, which stretches the analyzer over the full control, so the analyzer only
 * follows the control once LoadEditor has created it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AudioSoundEditor;

namespace ValleTec
{
    namespace Audio
    {
        /// <summary>
        /// Draws a waveform form an audio file or audio data.  To use,  
        /// call LoadEditor, once you've loaded it, you can call 
        /// AudioEditor.Open to open 
        /// </summary>
        public class AudioWaveform : Control
        {
            #region Properties

            /// <summary>
            /// Audio editor used to load audio data and draw its waveform.
            /// </summary>
            public AudioSoundEditor.AudioSoundEditor AudioEditor
            {
                get;
                set;
            }

            /// <summary>
            /// Records audio data from the sound card.
            /// </summary>
            public AudioSoundRecorder.AudioSoundRecorder AudioRecorder
            {
                get;
                set;
            }

            #endregion Properties

            #region Methods

            /// <summary>
            /// Initialize the media player.
            /// </summary>
            public AudioWaveform()
            {
                this.BackColor = Color.Black;
                // Both components start null so the Load methods and RefreshWaveForm can tell
                // whether they have been created yet.
                AudioEditor = null;
                AudioRecorder = null;
            }

            /// <summary>
            /// Loads audio editor, so we can draw an audio waveform.
            /// </summary>
            public void LoadEditor()
            {
                // Skipped in the designer so no editor instance is created while the form is being
                // designed.
                if (this.DesignMode == false)
                {
                    // A second call keeps the existing editor instead of replacing it.
                    if (AudioEditor != null)
                    {
                        return;
                    }
                    AudioEditor = new AudioSoundEditor.AudioSoundEditor();
                    this.AudioEditor.Location = new System.Drawing.Point(0, 0);
                    this.AudioEditor.Name = "audioSoundEditor";
                    this.AudioEditor.Size = new System.Drawing.Size(56, 56);
                    // The editor must be a child before the analyzer is created below, because the
                    // analyzer is created on AudioEditor.Parent.Handle, which is this control only
                    // after this Add.
                    Controls.Add(this.AudioEditor);

                    AudioEditor.InitEditor();
                    AudioEditor.SetStoreMode((AudioSoundEditor.enumStoreModes)
                                                    AudioSoundEditor.StoreMode.STORE_TO_MEMORY);
                    // Created with zero position and size; RefreshWaveForm later moves it to cover
                    // the whole control.
                    AudioEditor.DisplayWaveformAnalyzer.Create(AudioEditor.Parent.Handle, 0, 0, 0, 0);
                    AudioEditor.SetLoadingMode((AudioSoundEditor.enumLoadingModes)
                        AudioSoundEditor.LoadingMode.LOADING_COMPLETE);

                    AudioSoundEditor.WAVEFORM_ANALYZER_SETTINGS analyzerSettings =
                        new AudioSoundEditor.WAVEFORM_ANALYZER_SETTINGS();
                    // Reads the current settings first so the fields not overwritten below keep
                    // their values when written back.
                    AudioEditor.DisplayWaveformAnalyzer.GetGraphicalSettings(ref analyzerSettings);

                    analyzerSettings.bScrollbarVisibleBottom = false;
                    analyzerSettings.colorWaveLine = Color.CornflowerBlue;
                    analyzerSettings.colorScrollbarsThumb = Color.CornflowerBlue;
                    analyzerSettings.colorWavePlaybackLine = Color.MediumOrchid;
                    analyzerSettings.colorRulersLines = Color.Black;
                    analyzerSettings.colorRulersBackground = Color.DimGray;
                    analyzerSettings.colorRulersText = Color.Black;

                    AudioEditor.DisplayWaveformAnalyzer.SetGraphicalSettings(analyzerSettings);
                    AudioEditor.UndoEnable(true);
                }
            }

            /// <summary>
            /// Loads audio recorder, so we can draw an audio waveform from a sound file.
            /// </summary>
            public void LoadRecorder()
            {
                if (this.DesignMode == false)
                {
                    if (AudioRecorder != null)
                    {
                        return;
                    }
                    // Same guards as LoadEditor: the designer and repeat calls are skipped.
                    AudioRecorder = new AudioSoundRecorder.AudioSoundRecorder();
                    // Hidden because this control only hosts the recorder and draws nothing of it.
                    AudioRecorder.Visible = false;
                    Controls.Add(AudioRecorder);

                    AudioRecorder.InitRecorder(-1, -1);
                    AudioRecorder.EncodeFormats.ForRecording = AudioSoundRecorder.enumEncodingFormats.ENCODING_FORMAT_WAV;
                    AudioRecorder.EncodeFormats.WAV.EncodeMode = AudioSoundRecorder.enumWavEncodeModes.WAV_ENCODE_PCM_32;

                    // Custom resampling, using the 44100 Hz and 2 channels set on the next lines.
                    AudioRecorder.EncodeFormats.ResampleMode = AudioSoundRecorder.enumResampleModes.RESAMPLE_SELECTOR_CUSTOM;
                    AudioRecorder.EncodeFormats.ResampleCustomFrequency = 44100;
                    AudioRecorder.EncodeFormats.ResampleCustomChannels = 2;
                }
            }

            #endregion Methods

            protected override void OnResize(EventArgs e)
            {
                base.OnResize(e);
                // Keeps the analyzer matched to the new size; this does nothing before LoadEditor.
                RefreshWaveForm();
            }

            /// <summary>
            /// Refreshes the H WND that draws the wave form.
            /// </summary>
            public void RefreshWaveForm()
            {
                // A resize can happen before LoadEditor, while AudioEditor is still null. Only the
                // editor's analyzer is moved; the recorder has no display here.
                if (AudioEditor != null)
                {
                    AudioEditor.DisplayWaveformAnalyzer.Move(0, 0, this.Width, this.Height);
                }
            }
        }
    }
}
