/*
 * Burns a list of audio files as the tracks of a CD. Burn checks the device, the file list, the
 * media and the disc type, quick-erases a rewritable disc that is not blank, and adds one
 * FileAudioStream input per file in list order. It then writes, disposes the AudioCD and can eject
 * the disc. The private handlers pass the engine's overall progress, per-track status and continue
 * queries to OnProgress, the TrackProgress event and OnContinue.
 */
using System;
using System.IO;
using SolteLin.Burner;
using ValleTec.Core;

namespace ValleTec.Burning
{
    /// <summary>
    /// Burns audio files as the tracks of an audio CD. A rewritable CD that is not blank is erased
    /// first.
    /// </summary>
    public class AudioCDBurner : Burner
    {
        public event BurnerCallback.TrackProgress TrackProgress;

        public void Burn(AudioCDBurnerSettings settings)
        {
            if (m_device == null)
            {
                throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);
            }
            // Each failed check throws a BurnerException with its own code before anything touches
            // the disc.
            if (settings.Files.Count == 0)
            {
                throw new BurnerException(NO_AUDIO_TRACKS, NO_AUDIO_TRACKS_TEXT);
            }
            if (m_device.MediaState != MediaReady.Present)
            {
                throw new BurnerException(DEVICE_NOT_READY, DEVICE_NOT_READY_TEXT);
            }
            if (!IsCD)
            {
                throw new BurnerException(MEDIA_TYPE_NOT_SUPPORTED, MEDIA_TYPE_NOT_SUPPORTED_TEXT);
            }

            if (CanReWrite && !MediaIsBlank)
            {
                EraseSettings eraseSettings = new EraseSettings();
                eraseSettings.Quick = true;
                Erase(eraseSettings);
            }

            AudioCD audio = new AudioCD();
            audio.OnWriteProgress += new EventHandler<AudioCDProgressEventArgs>(AudioCD_OnWriteProgress);
            audio.OnWriteTrackStatus += new EventHandler<AudioCDTrackStatusEventArgs>(AudioCD_OnWriteTrackStatus);
            audio.OnContinueWrite += new EventHandler<AudioCDContinueEventArgs>(AudioCD_OnContinueWrite);
            audio.Device = m_device;
            audio.SimulateBurn = settings.Simulate;
            audio.CloseDisc = settings.CloseDisc;
            audio.WriteMethod = settings.WriteMethod;

            try
            {
                foreach (string file in settings.Files)
                {
                    // This throws inside the try, so the AudioCD is still disposed. Files earlier
                    // in the list have already been added but are not written.
                    if (!File.Exists(file))
                    {
                        throw new BurnerException(FILE_NOT_FOUND, FILE_NOT_FOUND_TEXT);
                    }
                    AudioInput input = new AudioInput();
                    input.AudioStream = new FileAudioStream(file);
                    audio.AudioInputs.Add(input);
                }

                OnStatus(Lang.GetText("TEXT_BURNING_STATUS_WRITING"));
                // On failure, the engine's error on audio becomes a BurnerAudioCDException.
                if (!audio.WriteToCD())
                {
                    throw new BurnerAudioCDException(audio.Error, m_device);
                }
            }
            finally
            {
                audio.Dispose();
            }

            if (settings.Eject)
            {
                m_device.Eject(true);
            }
        }

        #region AudioCD Events

        private void AudioCD_OnWriteProgress(object sender, AudioCDProgressEventArgs args)
        {
            // Position 250 of All 1000 gives 25 percent. Math.Max keeps an All of 0 from dividing
            // by zero.
            OnProgress((int)((args.Position * 100) / Math.Max(1, args.All)));
        }

        private void AudioCD_OnWriteTrackStatus(object sender, AudioCDTrackStatusEventArgs args)
        {
            if (TrackProgress == null)
            {
                return;
            }

            TrackProgress(args.Track, args.Percent);
        }

        private void AudioCD_OnContinueWrite(object sender, AudioCDContinueEventArgs e)
        {
            // A false from OnContinue tells the engine to stop writing.
            e.Continue = OnContinue();
        }

        #endregion
    }
}
