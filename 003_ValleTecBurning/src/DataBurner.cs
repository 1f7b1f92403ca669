using SolteLin.Burner;
using ValleTec.Core;

namespace ValleTec.Burning
{
    /// <summary>
    /// Burns a DataFile tree to disc or to an ISO file.
    /// </summary>
    public class DataBurner : DataDiscBurner
    {

        public void Burn(DataBurnerSettings settings)
        {
            // Writing to an ISO needs no device; only a disc burn requires one.
            if (settings.ToISO == false && m_device == null)
            {
                throw new BurnerException((int)DeviceError.NoDevice, NO_DEVICE_TEXT);
            }

            DataDisc data = null;

            try
            {
                //Create the datadisc object
                data = CreateDataDisc(settings);

                

                //Check if user wants to continue disc (add multisession)
                if (settings.LoadLastTrack && settings.ToISO == false)
                {
                    int track = GetLastCompleteTrack(m_device);
                    if (track > 0)
                    {
                        // Loads the existing layout of that track and appends to it instead of
                        // overwriting.
                        data.LoadTrackLayout = track;
                        data.DataOverwrite = DataOverwriteFlags.ContinueWrite;
                    }
                }



                //Set cache properties
                data.CachePolicy.CacheSmallFiles = settings.CacheSmallFiles;
                data.CachePolicy.SmallFilesCacheSize = settings.SmallFileCacheSize;
                data.CachePolicy.SmallFileSizeThreshold = settings.SmallFileThresholdSize;


                //Set up images
                data.ImageType = settings.ImageType;
                data.ImageConstraints = settings.ImageConstraints;

                //Set boot properties;
                data.Bootable = settings.Bootable;
                if (settings.Bootable)
                {
                    data.BootProps.Emulation = settings.BootEmulation;
                    data.BootProps.ImageFile = settings.BootImageFile;
                    // Values are truncated to ushort. A value above 65535 wraps around.
                    data.BootProps.LoadSegment = (ushort)settings.BootLoadSegment;
                    data.BootProps.SectorCount = (ushort)settings.BootSectorCount;
                }

                //Set volume properties
                SetVolumeProperties(data, settings.VolumeName);

                //Set the input layout
                bool ready = data.SetImageLayout(settings.DataRoot);
                // Layout failure is reported with the disc's own error and device.
                if (!ready)
                {
                    throw new BurnerDataDiscException(data.Error, data.Device);
                }

                //Burn the image
                BurnDataDisc(data, settings);

            }
            catch
            {
                throw;

            }
            finally
            {
                // Always disposed, whether the burn succeeds or throws.
                if (data != null)
                {
                    data.Dispose();
                }
            }


        }

        /// <summary>
        /// Gets the last complete track
        /// </summary>
        private int GetLastCompleteTrack(Device dev)
        {
            // Returns 0 when no track can be continued.
            int track = 0;

            //Overwritable media that is always fully written
            if (MediaProfile.DvdPlusRw == dev.MediaProfile ||
                MediaProfile.DvdMinusRwRo == dev.MediaProfile ||
                MediaProfile.BdRe == dev.MediaProfile ||
                MediaProfile.BdRSrmPow == dev.MediaProfile)
            {

                //If any space is free, then set it to one because this check is used for multisession
                if (dev.MediaFreeSpace > 0)
                {
                    track = 1;
                }
            }
            else
            {
                // Sequential media: count tracks from the disc info. Null info leaves 0.
                DiscInfo info = dev.ReadDiscInfo();

                if (info != null)
                {


                    //Do not count the last track if the disc is empty or incomplete
                    track = info.LastTrack;
                    // The last track of an empty or incomplete disc is still open. For example,
                    // LastTrack 3 on an incomplete disc gives 2.
                    if (DiscStatus.Empty == info.DiscStatus ||
                        info.DiscStatus == DiscStatus.Incomplete)
                    {
                        track--;
                    }
                }
            }



            return track;
        }
    }
}
