/*
 * Writes an existing image file to a CD or DVD through a DiscCopy object. BurnImage checks the
 * device and medium, picks the write call from the MediaType property, which the caller must set
 * beforehand, and ejects afterwards if asked. The event handlers turn the copy object's status,
 * track, progress and continue events into this burner's status text, TrackProgress event, percent
 * progress and continue check.
 */
using System;


using SolteLin.Burner;
using ValleTec.Core;

namespace ValleTec.Burning
{
    public class ImageBurner : Burner
    {
        
        /// <summary>
        /// Nothing here assigns it except the property setter, so it keeps the enum default until
        /// the caller sets MediaType.
        /// </summary>
        private MediaType m_MediaType;

        public event BurnerCallback.TrackProgress TrackProgress;


        public MediaType MediaType
        {
            get
            {
                return m_MediaType;
            }
            set
            {
                m_MediaType = value;
            }
        }


        public void BurnImage(ImageBurnerSettings settings)
        {
            //Check if media is blank
            Device dev = m_device;

            // Writing always needs a target device; this burner has no ISO output path.
            if (dev == null)
            {
                throw new BurnerException((int)DeviceError.NoDevice, NO_DEVICE_TEXT);
            }

            


            //Create the Disc Copy object
            DiscCopy copy = new DiscCopy();
            copy.SimulateWrite = settings.Simulate;
            copy.OnStatus += new EventHandler<DiscCopyStatusEventArgs>(DiscCopy_OnStatus);
            copy.OnTrackStatus += new EventHandler<DiscCopyTrackStatusEventArgs>(DiscCopy_OnTrackStatus);
            copy.OnProgress += new EventHandler<DiscCopyProgressEventArgs>(DiscCopy_OnProgress);
            copy.OnContinueCopy += new EventHandler<DiscCopyContinueCopyEventArgs>(DiscCopy_OnContinueCopy);
            

            try
            {
                string imagePath = settings.ImagePath;
                // Any media state other than present throws not ready before a write is attempted.
                if (m_device.MediaState == MediaReady.Present)
                {
                    
                    // Only CD and DVD are handled; for any other media type no write call is made,
                    // no error is raised, and the method goes on to the eject step.
                    if (MediaType.CD == m_MediaType)
                    {
                        // CDs are written track at once; a failed write throws with the device in
                        // the third argument of the exception.
                        if (!copy.WriteImageToCD(m_device, imagePath, CDCopyWriteMethod.TAO))
                        {
                            throw new BurnerDiscCopyException(copy.Error, null, m_device);
                        }
                    }
                    else if (MediaType.DVD == m_MediaType)
                    {
                        if (!copy.WriteImageToDVD(m_device, imagePath))
                        {
                            throw new BurnerDiscCopyException(copy.Error, null, m_device);
                        }
                    }
                }
                else
                {
                    throw new BurnerException((int)DeviceError.NotReady, DEVICE_NOT_READY_TEXT);
                }
            }
            catch
            {
                throw;
            }


            // Eject happens only after the write branch completes, because any exception above
            // skips this step.
            if (settings.Eject)
            {
                if (m_device != null)
                {
                    m_device.Eject(true);
                }
            }


        }

        #region Events

        
        /// <summary>
        /// Occurs during the Disc Copy to signal the status (e.g reading data, writing data, etc)
        /// </summary>
        private void DiscCopy_OnStatus(object sender, DiscCopyStatusEventArgs args)
        {
            //Update the status
            string message = "";
            // Unmatched statuses send an empty message.
            switch (args.Status)
            {
                case DiscCopyStatus.ReadingData:
                    message = Lang.GetText("TEXT_BURNING_STATUS_READINGDATA");
                    break;
                case DiscCopyStatus.ReadingTOC:
                    message = Lang.GetText("TEXT_BURNING_STATUS_READINGTOC");
                    break;
                case DiscCopyStatus.WritingData:
                    message = Lang.GetText("TEXT_BURNING_STATUS_WRITINGDATA");
                    break;
                case DiscCopyStatus.WritingLeadOut:
                    message = Lang.GetText("TEXT_BURNING_STATUS_WRITINGLEADOUT");
                    break;
            }
            OnStatus(message);
        }

        /// <summary>
        /// Updates the current track progress (sending percent complete)
        /// </summary>
        public void DiscCopy_OnTrackStatus(object sender, DiscCopyTrackStatusEventArgs args)
        {
            // Returns early when no one subscribes, since invoking a null event would throw.
            if (TrackProgress == null)
            {
                return;
            }

            TrackProgress(args.Track, args.Percent);
        }

        public void DiscCopy_OnProgress(object sender, DiscCopyProgressEventArgs args)
        {
            // Percent complete from position and total: position 512 of 2048 gives 512 * 100 /
            // 2048 = 25.
            OnProgress((args.Position * 100) / args.All);
        }


        public void DiscCopy_OnContinueCopy(object sender, DiscCopyContinueCopyEventArgs e)
        {
            e.Continue = OnContinue();
        }

        #endregion


    }
}
