/*
 * Copies discs through an image file: CreateImage reads a CD, DVD or Blu-ray into an image and
 * records which media type it read, and BurnImage writes an image back to a disc using that
 * recorded type, which can also be set through the MediaType property. Both methods attach the
 * same four handlers to a DiscCopy object, which turn its status, track, progress and continue
 * events into this burner's status text, TrackProgress event, percent progress and continue check.
 * A failed library call becomes a BurnerDiscCopyException carrying the copy error.
 */
using System;

using SolteLin.Burner;
using ValleTec.Core;

namespace ValleTec.Burning
{
    public class DiscCopyBurner : Burner
    {
        /// <summary>
        /// Profile of the last medium read by CreateImage; reset to unknown when that medium is not
        /// a CD, DVD or Blu-ray.
        /// </summary>
        private MediaProfile m_OriginalMediaProfile = MediaProfile.Unknown;
        /// <summary>
        /// Selects which write call BurnImage makes; CreateImage sets it from the medium it reads.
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


        /// <summary>
        /// Burns an image file to a cd or dvd disc
        /// </summary>
        public void BurnImage(ImageBurnerSettings settings)
        {
            //Check if media is blank
            Device dev = m_device;

            // Writing needs a target device even when the write is simulated.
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
                    // The write call follows the stored media type, not the inserted medium; if
                    // the type is none of CD, DVD or Blu-ray, no write call is made and the method
                    // carries on to the eject step without an error.
                    if (MediaType.CD == m_MediaType)
                    {
                        // CDs are written track at once.
                        if (!copy.WriteImageToCD(m_device, imagePath, CDCopyWriteMethod.TAO))
                        {
                            // For a write, the device is passed as the third argument of the
                            // exception; the reads in CreateImage pass it as the second.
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
                    else if (MediaType.Bluray == m_MediaType)
                    {
                        if (!copy.WriteImageToBD(m_device, imagePath))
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


            // Eject runs only after the write branch completes, because any exception above skips
            // it.
            if (settings.Eject)
            {
                if (m_device != null)
                {
                    m_device.Eject(true);
                }
            }


        }

        public void CreateImage(ImageCreatorSettings settings)
        {
            //Check for a device
            Device dev = m_device;

            if (dev == null)
            {
                throw new BurnerException((int)DeviceError.NoDevice, NO_DEVICE_TEXT);
            }

            


            //Create the Disc Copy object
            DiscCopy copy = new DiscCopy();
            copy.OnStatus += new EventHandler<DiscCopyStatusEventArgs>(DiscCopy_OnStatus);
            copy.OnTrackStatus += new EventHandler<DiscCopyTrackStatusEventArgs>(DiscCopy_OnTrackStatus);
            copy.OnProgress += new EventHandler<DiscCopyProgressEventArgs>(DiscCopy_OnProgress);
            copy.OnContinueCopy += new EventHandler<DiscCopyContinueCopyEventArgs>(DiscCopy_OnContinueCopy);

            try
            {
                string imagePath = settings.ImagePath;
                // Only a present medium passes this check. Anything else throws not ready.
                if (dev.MediaState == MediaReady.Present)
                {
                    // The profile is recorded before the type branch, so it describes the source
                    // medium whichever type it turns out to be.
                    m_OriginalMediaProfile = dev.MediaProfile;
                    if (dev.MediaIsCD)
                    {
                        m_MediaType = MediaType.CD;
                        // Reading the subchannel selects the full raw read method; otherwise the
                        // ISO2048 method is used.
                        CDCopyReadMethod readMethod = settings.ReadSubChannel ? CDCopyReadMethod.FullRaw : CDCopyReadMethod.ISO2048;
                        if (!copy.CreateImageFromCD(imagePath, dev, readMethod))
                        {
                            throw new BurnerDiscCopyException(copy.Error, dev, null);
                        }
                    }
                    else if (dev.MediaIsDVD)
                    {
                        m_MediaType = MediaType.DVD;
                        if (!copy.CreateImageFromDVD(imagePath, dev))
                        {
                            throw new BurnerDiscCopyException(copy.Error, dev, null);
                        }
                    }
                    else if (dev.MediaIsBD)
                    {
                        m_MediaType = MediaType.Bluray;
                        if (!copy.CreateImageFromBD(imagePath, dev))
                        {
                            throw new BurnerDiscCopyException(copy.Error, dev, null);
                        }
                    }
                    else
                    {
                        // An unsupported medium clears the profile recorded just above before
                        // throwing.
                        m_OriginalMediaProfile = MediaProfile.Unknown;
                        throw new BurnerException((int)DeviceError.MediaNotSupported, MEDIA_TYPE_NOT_SUPPORTED_TEXT);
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

        }

        #region Events

        /// <summary>
        /// Occurs during the Disc Copy to signal the status (e.g reading data, writing data, etc)
        /// </summary>
        public void DiscCopy_OnStatus(object sender, DiscCopyStatusEventArgs args)
        {
            //Update the status
            string message = "";
            // Statuses other than these four leave the message empty, and the empty string is
            // still passed on.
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
            // Skips the forward when nothing subscribes, since raising a null event would throw.
            if (TrackProgress == null)
            {
                return;
            }

            TrackProgress(args.Track, args.Percent);
        }

        public void DiscCopy_OnProgress(object sender, DiscCopyProgressEventArgs args)
        {
            // Scales position against total to a percentage: for example position 300 of 1200
            // gives 300 * 100 / 1200 = 25.
            OnProgress((args.Position * 100) / args.All);
        }


        public void DiscCopy_OnContinueCopy(object sender, DiscCopyContinueCopyEventArgs e)
        {
            // The copy continues or stops according to the burner's own continue check.
            e.Continue = OnContinue();
        }

        #endregion
    }
}
