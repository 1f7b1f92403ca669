namespace ValleTec.Burning
{
    using ValleTec.Core;
    using SolteLin.Burner;
    using System;
    using System.IO;

    /// <summary>
    /// Reads a CD or DVD in the current device into an image file, reporting status, progress and
    /// per-track progress through the base Burner callbacks.
    /// </summary>
    public class ImageCreator : Burner
    {
        public event BurnerCallback.TrackProgress TrackProgress;

        /// <summary>
        /// Stores the media profile of the disc the image is created from.
        /// </summary>
        private MediaProfile m_OriginalMediaProfile = MediaProfile.Unknown;

        /// <summary>
        /// Indicates whether the currently inserted media is a dvd disc
        /// </summary>
        public bool IsMediaDVD
        {
            get { return (m_device != null) && m_device.MediaIsDVD; }
        }

        /// <summary>
        /// Indicates whether the currently inserted media is a blu-ray disc
        /// </summary>
        public bool IsMediaBD
        {
            get { return (m_device != null) && m_device.MediaIsBD; }
        }

        /// <summary>
        /// Indicates whether the currently inserted media is a cd disc
        /// </summary>
        public bool IsMediaCD
        {
            get { return (m_device != null) && m_device.MediaIsCD; }
        }

        private MediaType m_MediaType;

        public MediaType MediaType
        {
            get { return m_MediaType; }
        }

        #region MSCyvevioBurner Members
        //find the created iso going off the created sdi
        public string FindISOFromSDI(string path) {
            //loop through all files in the directory the path is in
            string[] files = Directory.GetFiles(Path.GetDirectoryName(path));
            // Returns the first file in the folder whose full path differs from the given one and
            // whose name without extension matches it, compared case-insensitively; that file is
            // taken as the image.
            for (int i = 0; i < files.Length; ++i) {
                //make sure it isnt the sdi file we started with.
                if (!files[i].ToLower().Equals(path.ToLower())
                    && Path.GetFileNameWithoutExtension(files[i]).ToLower().Equals(Path.GetFileNameWithoutExtension(path).ToLower())) {
                    return files[i];
                }
            }
            // Null when no other file in the folder shares the given file's name.
            return null;
        }
        /// <summary>
        /// Throws BurnerException when no device is set, the media is not present, or the media is
        /// neither CD nor DVD. Copy failures surface as BurnerDiscCopyException.
        /// </summary>
        public void CreateImage(ImageCreatorSettings settings)
        {
            SolteLin.Burner.Device device = m_device;
            if (device == null)
            {
                throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);
            }

            DiscCopy discCopy = new DiscCopy();

            // Hook up all the callback events
            discCopy.OnStatus += new EventHandler<DiscCopyStatusEventArgs>(DiscCopy_OnStatus);
            discCopy.OnTrackStatus += new EventHandler<DiscCopyTrackStatusEventArgs>(DiscCopy_OnTrackStatus);
            discCopy.OnProgress += new EventHandler<DiscCopyProgressEventArgs>(DiscCopy_OnProgress);
            discCopy.OnContinueCopy += new EventHandler<DiscCopyContinueCopyEventArgs>(DiscCopy_OnContinueCopy);

            try
            {
                string imagePath = settings.ImagePath;

                // Checked before the profile is saved, so a failed readiness check leaves the
                // previous profile in place.
                if (device.MediaState != MediaReady.Present)
                {
                    throw new BurnerException(DEVICE_NOT_READY, DEVICE_NOT_READY_TEXT);
                }

                // Save the original media profile
                m_OriginalMediaProfile = device.MediaProfile;

                if (device.MediaIsCD)
                {
                    m_MediaType = ValleTec.Burning.MediaType.CD;

                    // With ReadSubChannel the CD is read raw with sub-channel data; otherwise only
                    // 2048-byte user data sectors are read.
                    CDCopyReadMethod copyReadMethod = settings.ReadSubChannel ? CDCopyReadMethod.FullRaw : CDCopyReadMethod.ISO2048;

                    if (!discCopy.CreateImageFromCD(imagePath, device, copyReadMethod))
                    {
                        throw new BurnerDiscCopyException(discCopy.Error, device, null);
                    }
                }
                else if (device.MediaIsDVD)
                {
                    m_MediaType = ValleTec.Burning.MediaType.DVD;

                    if (!discCopy.CreateImageFromDVD(imagePath, device))
                    {
                        throw new BurnerDiscCopyException(discCopy.Error, device, null);
                    }
                }
                else
                {
                    // Reset so an unsupported disc does not leave a profile saved from the failed
                    // attempt.
                    m_OriginalMediaProfile = MediaProfile.Unknown;
                    throw new BurnerException(MEDIA_TYPE_NOT_SUPPORTED, MEDIA_TYPE_NOT_SUPPORTED_TEXT);
                }
            }
            catch
            {
                throw;
            }
        }

        #endregion MSCyvevioBurner Members

        #region DiscCopy Events

        public void DiscCopy_OnStatus(object sender, DiscCopyStatusEventArgs args)
        {
            string status = "";

            switch (args.Status)
            {
                case DiscCopyStatus.ReadingTOC:
                    status = Lang.GetText("TEXT_BURNING_STATUS_READINGTOC");
                    break;
                case DiscCopyStatus.ReadingData:
                    status = Lang.GetText("TEXT_BURNING_STATUS_READINGDATA");
                    break;
                case DiscCopyStatus.WritingData:
                    status = Lang.GetText("TEXT_BURNING_STATUS_WRITINGDATA");
                    break;
                case DiscCopyStatus.WritingLeadOut:
                    status = Lang.GetText("TEXT_BURNING_STATUS_WRITINGLEADOUT");
                    break;
            }

            OnStatus(status);
        }

        /// <summary>
        /// The track number and percent are passed through unchanged to subscribers.
        /// </summary>
        public void DiscCopy_OnTrackStatus(object sender, DiscCopyTrackStatusEventArgs args)
        {
            // check if there is anyone listening to the event
            if (TrackProgress == null)
            {
                return;
            }

            TrackProgress(args.Track, args.Percent);
        }

        /// <summary>
        /// Called during ImageCreator.CreateImage.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void DiscCopy_OnProgress(object sender, DiscCopyProgressEventArgs args)
        {
            // Integer percent. For example, Position 300 of All 1200 gives 25. All of zero would
            // throw DivideByZeroException.
            OnProgress(args.Position * 100 / args.All);
        }

        public void DiscCopy_OnContinueCopy(object sender, DiscCopyContinueCopyEventArgs e)
        {
            // Returning false from OnContinue makes the copy stop.
            e.Continue = OnContinue();
        }
        #endregion
    }
}
