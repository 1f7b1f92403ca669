using SolteLin.Burner;

namespace ValleTec.Burning
{
    /// <summary>
    /// One burner for the video jobs: DVD-Video folders, Blu-ray video folders and finished images.
    /// </summary>
    public class BlurayDVDVideoComboBurner : DataDiscBurner
    {
        public void Burn(DVDVideoBurnerSettings settings)
        {
            DVDVideoBurner burner = new DVDVideoBurner();
            BurnWith(burner, () => burner.Burn(settings));
        }

        public void Burn(BluRayVideoBurnerSettings settings)
        {
            BurnFolder(settings, settings.InputPath, ImageType.Udf);
        }

        /// <summary>
        /// Writes the image file ImagePath to the disc in the current device.
        /// </summary>
        public void BurnImage(IsoBurnerSettings settings)
        {
            if (m_device == null)
            {
                throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);
            }
            if (m_device.MediaState != MediaReady.Present)
            {
                throw new BurnerException(DEVICE_NOT_READY, DEVICE_NOT_READY_TEXT);
            }

            DataDisc data = CreateDataDisc(settings);
            try
            {
                data.SessionStartAddress = m_device.NewSessionStartAddress;
                if (!data.WriteImageToDisc(settings.ImagePath, true))
                {
                    throw new BurnerDataDiscException(data.Error, m_device);
                }
            }
            finally
            {
                data.Dispose();
            }

            if (settings.Eject)
            {
                m_device.Eject(true);
            }
        }
    }
}
