/*
 * Burns a folder of DVD-Video files as a UDF/ISO data disc, or writes it to an ISO file. Burn
 * checks the device and configures a data disc, then SetImageLayoutFromFolder turns the source
 * folder into a file tree, lets a video DVD object arrange it into a layout, and hands that layout
 * to the data disc before the shared burn step runs. The data disc is disposed whether the burn
 * succeeds or throws.
 */
using SolteLin.Burner;
using ValleTec.Core;

namespace ValleTec.Burning
{
    public class DVDVideoBurner : DataDiscBurner
    {

        public void Burn(DVDVideoBurnerSettings settings )
        {
            // A device is only required when burning to disc; ISO output may proceed with no
            // device selected.
            if (settings.ToISO == false && m_device == null)
            {
                throw new BurnerException((int)DeviceError.NoDevice, NO_DEVICE_TEXT);
            }

            DataDisc data = null;

            try
            {
                //Create the datadisc object
                data = CreateDataDisc(settings);

                //Make sure the image type is correct
                data.ImageType = ImageType.UdfIso;
                // Track-at-once unbuffered is the default write method; disc-at-once replaces it
                // only for the DVD-R and DVD-RW profiles listed below, and only when a device is
                // attached, so ISO output with no device keeps the default.
                data.WriteMethod = WriteMethod.TaoUnbuffered;
                if (data.Device != null)
                {
                    if (data.Device.MediaProfile == MediaProfile.DvdMinusRDLJump
                        || data.Device.MediaProfile == MediaProfile.DvdMinusRDLSeq
                        || data.Device.MediaProfile == MediaProfile.DvdMinusRSeq
                        || data.Device.MediaProfile == MediaProfile.DvdMinusRwRo
                        || data.Device.MediaProfile == MediaProfile.DvdMinusRwSeq)
                    {
                        data.WriteMethod = WriteMethod.Dao;
                    }
                }

                //Set volume properties
                SetVolumeProperties(data, settings.VolumeName);


                //Add all the file/folders from source folder
                SetImageLayoutFromFolder(data, settings.InputPath);

                


                //Burn the image
                BurnDataDisc(data, settings);

            }
            catch
            {
                throw;

            }
            finally
            {
                if (data != null)
                {
                    data.Dispose();
                }
            }


        }

        /// <summary>
        /// Sets the layout from a input folder
        /// </summary>
        /// <param name="data"></param>
        /// <param name="sourceFolder"></param>
        private void SetImageLayoutFromFolder(DataDisc data, string sourceFolder)
        {
            // Marks the disc as DVD-Video and sets it to be closed after writing.
            data.DvdVideo = true;
            data.CloseDisc = true;
            DataFile mainFolder = new DataFile();
            try
            {
                mainFolder.IsDirectory = true;
                // The root entry is a directory named by a single backslash, which CreateFileTree
                // then fills from the source folder.
                mainFolder.LongFilename = "\\";
                mainFolder.FilePath = "\\";

                //Create the file tree
                CreateFileTree(mainFolder, sourceFolder);

                //Create the VideoDVD copy object
                VideoDVD videoDVD = new VideoDVD();
                // Relaxed validation is set before the layout is built; if building fails, the
                // exception carries the engine error rather than the video DVD object's own error.
                videoDVD.Validation = VideoDVDValidation.Relax;
                bool ready = videoDVD.SetImageLayout(mainFolder);
                if (!ready)
                {
                    videoDVD.Dispose();
                    throw new BurnerVideoDVDException(m_engine.Error);
                }

                DataFile layout = videoDVD.ImageLayout;

                ready = data.SetImageLayout(layout);
                if (!ready)
                {
                    videoDVD.Dispose();
                    throw new BurnerDataDiscException(data.Error, data.Device);
                }



                videoDVD.Dispose();

            }
            catch
            {
                throw;
            }



        }


    }
}
