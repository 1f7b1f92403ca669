/*
 * Runs one disc job as a progress item. The caller assigns one burner object and its settings, and
 * starting the item runs the matching burn, image-burn or image-creation call. Assigning the
 * burner stores it in a field for its kind, sets the title and the source and target texts, and
 * subscribes handlers. Those handlers turn the burner's callbacks into percentages, status text
 * and cancellation checks. Starting changes the simulate and eject flags on the chosen settings,
 * runs the job and then writes eject back. Errors are logged and kept in ErrorMessage instead of
 * being thrown, the burner log is appended, and the item is marked complete.
 */
using System;
using System.Windows;
using SolteLin.Burner;
using ValleTec.Core;
using System.Windows.Threading;

namespace ValleTec.Burning
{
    public class CyvevioBurnProgressItem : ProgressItem
    {
        #region Private Members
        /// <summary>
        /// There is one field for each kind of burner. The Burner getter and OnStart each take the
        /// first non-null field in their own fixed order, so when more than one is set, the one
        /// earlier in that order wins.
        /// </summary>
        private AudioCDBurner m_AudioCDBurner = null;
        private AudioCDBurnerSettings m_AudioCDSettings = null;
        private ImageCreator m_ImageCreator = null;
        private ImageCreatorSettings m_ImageCreatorSettings = null;
        private ImageBurner m_ImageBurner = null;
        private ImageBurnerSettings m_ImageBurnerSettings = null;
        private DVDVideoBurner m_DVDVideoBurner = null;
        private DVDVideoBurnerSettings m_DVDVideoBurnerSettings = null;
        private DataBurner m_DataBurner = null;
        private DataBurnerSettings m_DataBurnerSettings = null;
        private BluRayVideoBurner m_BluRayVideoBurner = null;
        private BluRayVideoBurnerSettings m_BluRayVideoSettings = null;
        private IsoBurner m_ISOBurner = null;
        private IsoBurnerSettings m_ISOBurnerSettings = null;
        /// <summary>
        /// The combo and disc-copy burners have no settings field of their own. OnStart hands them
        /// the DVD video, Blu-ray, ISO, image burner or image creator settings instead.
        /// </summary>
        private BlurayDVDVideoComboBurner m_BlurayDVDVideoComboBurner = null;
        private DiscCopyBurner m_DiscCopyBurner = null;
        #endregion
        public CyvevioBurnProgressItem() :
            base()
        {
            // Burns are real by default, and a caller must opt in to a simulated run.
            this.SimulateThisBurn = false;
        }

        #region Public interface
        /// <summary>
        /// The getter returns the first non-null burner field in this order: audio CD, image
        /// creator, image burner, DVD video, data, ISO, Blu-ray, combo, then disc copy. It returns
        /// null when none is set.
        /// </summary>
        public Burner Burner
        {
            get
            {
                if (m_AudioCDBurner != null)
                {
                    return m_AudioCDBurner;
                }
                if (m_ImageCreator != null)
                {
                    return m_ImageCreator;
                }
                if (m_ImageBurner != null)
                {
                    return m_ImageBurner;
                }
                if (m_DVDVideoBurner != null)
                {
                    return m_DVDVideoBurner;
                }
                if (m_DataBurner != null)
                {
                    return m_DataBurner;
                }
                if (m_ISOBurner != null)
                {
                    return m_ISOBurner;
                }
                if (m_BluRayVideoBurner != null)
                {
                    return m_BluRayVideoBurner;
                }
                if (m_BlurayDVDVideoComboBurner != null)
                {
                    return m_BlurayDVDVideoComboBurner;
                }
                if (m_DiscCopyBurner != null)
                {
                    return m_DiscCopyBurner;
                }
                return null;
            }
            set
            {
                // A null value is ignored, so any burner and texts set earlier stay as they were.
                if (value == null)
                {
                    return;
                }

                // Each recognised kind sets the title and source text, keeps the object in its own
                // field, and subscribes Status, Continue and Progress. The audio CD burner also
                // subscribes erase progress and per-track progress.
                if (value is AudioCDBurner)
                {
                    // The source text starts as a generic label, and AudioBurner_TrackProgress
                    // replaces it with each track's file name as tracks are reported.
                    m_From = Lang.GetText("TEXT_BURNING_AUDIOTRACKS");
                    m_Title = Lang.GetText("TEXT_BURNING_TITLE_AUDIOCD");
                    m_AudioCDBurner = value as AudioCDBurner;
                    m_AudioCDBurner.Status += new BurnerCallback.Status(Burner_Status);
                    m_AudioCDBurner.Continue += new BurnerCallback.Continue(Burner_Continue);
                    m_AudioCDBurner.EraseProgress += new BurnerCallback.EraseProgress(this.Burner_EraseProgress);
                    m_AudioCDBurner.Progress += new BurnerCallback.Progress(this.Burner_Progress);
                    m_AudioCDBurner.TrackProgress += new BurnerCallback.TrackProgress(AudioBurner_TrackProgress);
                }
                else if (value is ImageCreator)
                {
                    m_From = Lang.GetText("TEXT_BURNING_DISC");
                    m_Title = Lang.GetText("TEXT_BURNING_TITLE_CREATINGDISCIMAGE");
                    m_ImageCreator = value as ImageCreator;
                    m_ImageCreator.Status += new BurnerCallback.Status(Burner_Status);
                    m_ImageCreator.Continue += new BurnerCallback.Continue(Burner_Continue);
                    m_ImageCreator.Progress += new BurnerCallback.Progress(this.Burner_Progress);
                }
                else if (value is ImageBurner)
                {
                    m_From = Lang.GetText("TEXT_BURNING_DISC");
                    m_Title = Lang.GetText("TEXT_BURNING_TITLE_BURNINGDISCIMAGE");
                    m_ImageBurner = value as ImageBurner;
                    m_ImageBurner.Status += new BurnerCallback.Status(Burner_Status);
                    m_ImageBurner.Continue += new BurnerCallback.Continue(Burner_Continue);
                    m_ImageBurner.Progress += new BurnerCallback.Progress(this.Burner_Progress);
                }
                else if (value is IsoBurner)
                {
                    m_From = Lang.GetText("TEXT_BURNING_DISC");
                    m_Title = Lang.GetText("TEXT_BURNING_TITLE_BURNINGDISCISO");
                    m_ISOBurner = value as IsoBurner;
                    m_ISOBurner.Status += new BurnerCallback.Status(Burner_Status);
                    m_ISOBurner.Continue += new BurnerCallback.Continue(Burner_Continue);
                    m_ISOBurner.Progress += new BurnerCallback.Progress(this.Burner_Progress);
                }
                else if (value is DVDVideoBurner)
                {
                    // DVD video, data, Blu-ray, combo and disc-copy jobs show an empty source
                    // text.
                    m_From = "";
                    m_Title = Lang.GetText("TEXT_BURNING_TITLE_BURNINGDVDVIDEODISC");
                    m_DVDVideoBurner = value as DVDVideoBurner;
                    m_DVDVideoBurner.Status += new BurnerCallback.Status(Burner_Status);
                    m_DVDVideoBurner.Continue += new BurnerCallback.Continue(Burner_Continue);
                    m_DVDVideoBurner.Progress += new BurnerCallback.Progress(this.Burner_Progress);
                }
                else if (value is DataBurner)
                {
                    m_From = "";
                    m_Title = Lang.GetText("TEXT_BURNING_TITLE_BURNINGDATADISC");
                    m_DataBurner = value as DataBurner;
                    m_DataBurner.Status += new BurnerCallback.Status(Burner_Status);
                    m_DataBurner.Continue += new BurnerCallback.Continue(Burner_Continue);
                    m_DataBurner.Progress += new BurnerCallback.Progress(this.Burner_Progress);
                }
                else if (value is BluRayVideoBurner)
                {
                    m_From = "";
                    m_Title = Lang.GetText("TEXT_BURNING_TITLE_BURNINGBLURAYVIDEODISC");
                    m_BluRayVideoBurner = value as BluRayVideoBurner;
                    m_BluRayVideoBurner.Status += new BurnerCallback.Status(Burner_Status);
                    m_BluRayVideoBurner.Continue += new BurnerCallback.Continue(Burner_Continue);
                    m_BluRayVideoBurner.Progress += new BurnerCallback.Progress(this.Burner_Progress);
                }
                else if (value is BlurayDVDVideoComboBurner)
                {
                    m_From = "";
                    m_Title = Lang.GetText("TEXT_BURNING_TITLE_BURNINGVIDEODISC");
                    m_BlurayDVDVideoComboBurner = value as BlurayDVDVideoComboBurner;
                    m_BlurayDVDVideoComboBurner.Status += new BurnerCallback.Status(Burner_Status);
                    m_BlurayDVDVideoComboBurner.Continue += new BurnerCallback.Continue(Burner_Continue);
                    m_BlurayDVDVideoComboBurner.Progress += new BurnerCallback.Progress(this.Burner_Progress);
                }
                else if (value is DiscCopyBurner)
                {
                    m_From = "";
                    m_Title = Lang.GetText("TEXT_BURNING_TITLE_COPYINGDISC");
                    m_DiscCopyBurner = value as DiscCopyBurner;
                    m_DiscCopyBurner.Status += new BurnerCallback.Status(Burner_Status);
                    m_DiscCopyBurner.Continue += new BurnerCallback.Continue(Burner_Continue);
                    m_DiscCopyBurner.Progress += new BurnerCallback.Progress(this.Burner_Progress);
                }

                // This line runs for any non-null value. A Burner kind that none of the branches
                // recognise is not stored, but it still supplies the target device name.
                m_To = value.CurrentDeviceName;
            }
        }
        /// <summary>
        /// The value is stored in the base item's byte total. OnStart never sets it, so the caller
        /// has to supply it.
        /// </summary>
        public double BytesToBurn
        {
            get { return m_TotalBytes; }
            set { m_TotalBytes = value; }
        }

        /// <summary>
        /// The getter returns the first non-null settings field in this order: audio CD, image
        /// creator, image burner, ISO, DVD video, data, Blu-ray. It returns null when none is set.
        /// </summary>
        public BurnSettings Settings
        {
            get
            {
                if (m_AudioCDSettings != null)
                {
                    return m_AudioCDSettings;
                }
                if (m_ImageCreatorSettings != null)
                {
                    return m_ImageCreatorSettings;
                }
                if (m_ImageBurnerSettings != null)
                {
                    return m_ImageBurnerSettings;
                }
                if (m_ISOBurnerSettings != null)
                {
                    return m_ISOBurnerSettings;
                }
                if (m_DVDVideoBurnerSettings != null)
                {
                    return m_DVDVideoBurnerSettings;
                }
                if (m_DataBurnerSettings != null)
                {
                    return m_DataBurnerSettings;
                }
                if (m_BluRayVideoSettings != null)
                {
                    return m_BluRayVideoSettings;
                }
                return null;
            }
            set
            {
                // The setter files the value by its runtime type. Null, or any other type, matches
                // no test and changes nothing.
                if (value is AudioCDBurnerSettings)
                {
                    m_AudioCDSettings = value as AudioCDBurnerSettings;
                    return;
                }
                if (value is ImageCreatorSettings)
                {
                    m_ImageCreatorSettings = value as ImageCreatorSettings;
                    return;
                }
                if (value is ImageBurnerSettings)
                {
                    m_ImageBurnerSettings = value as ImageBurnerSettings;
                    return;
                }
                if (value is IsoBurnerSettings)
                {
                    m_ISOBurnerSettings = value as IsoBurnerSettings;
                    return;
                }
                if (value is DVDVideoBurnerSettings)
                {
                    m_DVDVideoBurnerSettings = value as DVDVideoBurnerSettings;
                    return;
                }
                if (value is DataBurnerSettings)
                {
                    m_DataBurnerSettings = value as DataBurnerSettings;
                    return;
                }
                if (value is BluRayVideoBurnerSettings)
                {
                    m_BluRayVideoSettings = value as BluRayVideoBurnerSettings;
                }

            }
        }
        
        /// <summary>
        /// When true, OnStart turns on the settings' Simulate flag and switches eject off for this
        /// run.
        /// </summary>
        public bool SimulateThisBurn { get; set; }
        #endregion

        public override void OnStart()
        {
            base.OnStart();
            try
            {
                // The byte counter is reset after the base start and before the burner begins
                // sending progress.
                m_CurrentBytes = 0;
                // For a disc-copy job that burns an image, the flags must be set on the image
                // burner settings that the disc-copy branch below passes on. The Settings getter
                // would return the image creator settings first if both were set.
                BurnSettings settings = (m_DiscCopyBurner != null && Burner == m_DiscCopyBurner && m_ImageBurnerSettings != null) ? m_ImageBurnerSettings : Settings;
                // Eject is saved here and written back after the burn, because a simulated run
                // switches it off on the stored settings object. If no settings resolve, this
                // access throws and the general catch records the message.
                bool eject = settings.Eject;
                if (SimulateThisBurn)
                {
                    settings.Simulate = true;
                    settings.Eject = false;
                }
                else
                {
                    settings.Simulate = false;
                }
                
                // On a Blu-ray target the write method is always switched to BluRay, whatever the
                // caller chose.
                if (this.Burner.IsBD)
                {
                    settings.WriteMethod=WriteMethod.BluRay;
                }
                
                
                // If a simulation is requested but the burner cannot simulate, the job ends
                // without writing anything. Eject is restored, and the finally block still appends
                // the log, but this return skips the closing UpdatePercent(1).
                if ((SimulateThisBurn) && (!Burner.CanSimulate))
                {
                    settings.Eject = eject;
                    return;
                }
                // Each burner kind runs with its own settings, and only the first assigned kind in
                // this chain runs. Here ISO is checked ahead of DVD video and data, which is a
                // different order from the getter.
                if (m_AudioCDBurner != null)
                {
                    m_AudioCDBurner.Burn(m_AudioCDSettings);
                }
                else if (m_ImageCreator != null)
                {
                    m_ImageCreator.CreateImage(m_ImageCreatorSettings);
                }
                else if (m_ImageBurner != null)
                {
                    m_ImageBurner.BurnImage(m_ImageBurnerSettings);
                }
                else if (m_ISOBurner != null)
                {
                    m_ISOBurner.BurnImage(m_ISOBurnerSettings);
                }
                else if (m_DVDVideoBurner != null)
                {
                    m_DVDVideoBurner.Burn(m_DVDVideoBurnerSettings);
                }
                else if (m_DataBurner != null)
                {
                    m_DataBurner.Burn(m_DataBurnerSettings);
                }
                else if (m_BluRayVideoBurner != null)
                {
                    m_BluRayVideoBurner.Burn(m_BluRayVideoSettings);
                }
                else if (m_BlurayDVDVideoComboBurner != null)
                {
                    // The combo burner prefers DVD video settings, then Blu-ray settings, then an
                    // ISO image. With none of them set, nothing is written.
                    if (m_DVDVideoBurnerSettings != null)
                    {
                        m_BlurayDVDVideoComboBurner.Burn(m_DVDVideoBurnerSettings);
                    }
                    else if (m_BluRayVideoSettings != null)
                    {
                        m_BlurayDVDVideoComboBurner.Burn(m_BluRayVideoSettings);
                    }
                    else if (m_ISOBurnerSettings != null)
                    {
                        m_BlurayDVDVideoComboBurner.BurnImage(m_ISOBurnerSettings);
                    }
                } 
                else if (m_DiscCopyBurner != null)
                {
                    // Disc copy burns an image when image burner settings exist, and otherwise
                    // reads the disc into an image.
                    if (m_ImageBurnerSettings != null)
                    {
                        m_DiscCopyBurner.BurnImage(m_ImageBurnerSettings);
                    }
                    else if (m_ImageCreatorSettings != null)
                    {
                        m_DiscCopyBurner.CreateImage(m_ImageCreatorSettings);
                    }
                }

                // This restore runs only on the normal path, because an exception skips this line.
                settings.Eject = eject;
            }
            catch (BurnerException ex)
            {
                // Library errors are logged with their code and message and kept in ErrorMessage.
                // Neither catch rethrows, so OnStart returns normally after a failure.
                Logger.WriteHeader("Cyvevio Burner Exception Error List");
                Logger.WriteLine("Error: {0}", ex.Error);
                Logger.WriteLine("Message: {0}", ex.Message);
                Logger.WriteFooter("Cyvevio Burner Exception Error List");

                ErrorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Unhandled exception during burn");
                Logger.WriteLine(ex);
                ErrorMessage = ex.Message;
            }
            finally
            {
                // The CyvevioBurner log is always appended, whatever the outcome.
                Logger.WriteHeader("Cyvevio Log File");
                Logger.AppendLog(".\\log\\CyvevioBurner.log");
                Logger.WriteFooter("Cyvevio Log File");
            }
            // The item is marked finished even after a caught error. Only the early return for an
            // unsupported simulation skips this.
            UpdatePercent(1);
        }

        private void Burner_Status(string message)
        {
            // Each status message is both logged and kept as the item's current status text.
            Logger.WriteLine("Burner status update: " + message);

            m_Status = message;
        }

        #region Burner Callback
        /// <summary>
        /// Private function that receives messages from the Burner library's ImageProgress callback and
        /// reports it to all its subscribers.
        /// </summary>
        /// <param name="position">Current position (or amount read/written)</param>
        /// <param name="all">Total size of all the content to be read/written</param>
        private void Burner_ImageProgress(long position, long all)
        {
            try
            {
                // For example, a position of 250 out of a total of 1,000 gives 25.0, which is
                // reported as 0.25. The division is done in double, so a zero total gives infinity
                // or NaN rather than an exception.
                double percentCompleted = ((double)position * 100.0) / all;
                UpdatePercent(percentCompleted / 100d);
            }
            catch { }
        }

        /// <summary>
        /// Private function that receives messages from the Burner library's FileProgress callback.
        /// </summary>
        /// <param name="file">Current file position</param>
        /// <param name="fileName">Name of the current file</param>
        /// <param name="percentCompleted">Percentage completed</param>
        private void Burner_FileProgress(int file, string fileName, int percentCompleted)
        {
        }

        private void Burner_FormatProgress(double percentCompleted)
        {
            UpdatePercent(percentCompleted / 100d);
        }

        /// <summary>
        /// The burner reports percentages from 0 to 100, while the item takes a fraction from 0 to
        /// 1, so 40 becomes 0.4.
        /// </summary>
        private void Burner_EraseProgress(double percentCompleted)
        {
            UpdatePercent(percentCompleted / 100d);
        }

        private bool Burner_Continue()
        {
            // Returning false once cancellation has been requested tells the burner to stop.
            return !m_ShouldCancel;
        }

        private void Burner_Progress(int percentCompleted)
        {
            // Dividing by 100d keeps the division in floating point, so 37 becomes 0.37. Integer
            // division, 37 / 100, would give 0.
            UpdatePercent(percentCompleted / 100d);
        }

        private void AudioBurner_TrackProgress(int nTrack, int percentCompleted)
        {
            try
            {
                // The current track's file name is shown as the source. A bad track index or
                // missing settings is swallowed, and the previous text stays.
                m_From = m_AudioCDSettings.Files[nTrack];
            }
            catch { }
        }
        #endregion
    }
}
