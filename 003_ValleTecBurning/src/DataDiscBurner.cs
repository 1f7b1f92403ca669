using System;
using SolteLin.Burner;

namespace ValleTec.Burning
{
    /// <summary>
    /// Base of the burners that write a DataDisc: to the disc in the current device or, with
    /// ToISO, to an image file.
    /// </summary>
    public class DataDiscBurner : Burner
    {
        /// <summary>
        /// Creates a DataDisc hooked to this burner's events, set up for the device (none when
        /// writing to an ISO) and the burn settings.
        /// </summary>
        public DataDisc CreateDataDisc(BurnSettings settings)
        {
            DataDiscBurnerSettings dataSettings = settings as DataDiscBurnerSettings;
            bool toIso = dataSettings != null && dataSettings.ToISO;

            DataDisc data = new DataDisc();
            data.OnContinueBurn += new EventHandler<DataDiscContinueEventArgs>(DataDisc_OnContinueBurn);
            data.OnProgress += new EventHandler<DataDiscProgressEventArgs>(DataDisc_OnProgress);
            data.OnStatus += new EventHandler<DataDiscStatusEventArgs>(DataDisc_OnStatus);

            data.Device = toIso ? null : m_device;
            data.SimulateBurn = settings.Simulate;
            data.WriteMethod = settings.WriteMethod;
            data.CloseDisc = settings.CloseDisc;

            if (data.Device != null && settings.WriteSpeedKB > 0)
            {
                m_device.WriteSpeedKB = settings.WriteSpeedKB;
            }
            return data;
        }

        /// <summary>
        /// Writes the DataDisc to ISOPath (ToISO) or to the disc in the current device, then
        /// ejects the disc when asked.
        /// </summary>
        public void BurnDataDisc(DataDisc data, DataDiscBurnerSettings settings)
        {
            bool success;
            if (settings.ToISO)
            {
                success = data.WriteToImageFile(settings.ISOPath);
            }
            else
            {
                if (m_device == null)
                {
                    throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);
                }
                if (m_device.MediaState != MediaReady.Present)
                {
                    throw new BurnerException(DEVICE_NOT_READY, DEVICE_NOT_READY_TEXT);
                }
                success = data.WriteToDisc(true);
            }

            if (!success)
            {
                throw new BurnerDataDiscException(data.Error, m_device);
            }

            if (settings.Eject && !settings.ToISO && m_device != null)
            {
                m_device.Eject(true);
            }
        }

        /// <summary>
        /// Burns the files and folders of inputPath as a disc of the given image type.
        /// </summary>
        protected void BurnFolder(DataDiscBurnerSettings settings, string inputPath, ImageType imageType)
        {
            if (settings.ToISO == false && m_device == null)
            {
                throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);
            }

            DataDisc data = null;
            try
            {
                data = CreateDataDisc(settings);
                data.ImageType = imageType;
                SetVolumeProperties(data, settings.VolumeName);

                DataFile root = new DataFile();
                root.IsDirectory = true;
                root.LongFilename = "\\";
                root.FilePath = "\\";
                CreateFileTree(root, inputPath);

                if (!data.SetImageLayout(root))
                {
                    throw new BurnerDataDiscException(data.Error, data.Device);
                }

                BurnDataDisc(data, settings);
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
        /// Runs burn on another data disc burner that uses this burner's engine and device and
        /// reports through this burner's callbacks.
        /// </summary>
        protected void BurnWith(DataDiscBurner burner, Action burn)
        {
            burner.m_engine = m_engine;
            burner.m_device = m_device;
            burner.m_isOpen = m_isOpen;
            burner.Status += new BurnerCallback.Status(OnStatus);
            burner.Progress += new BurnerCallback.Progress(OnProgress);
            burner.Continue += new BurnerCallback.Continue(OnContinue);
            try
            {
                burn();
            }
            finally
            {
                // The engine and device stay with this burner.
                burner.m_device = null;
                burner.m_engine = null;
                burner.m_isOpen = false;
            }
        }

        #region DataDisc Events

        private void DataDisc_OnContinueBurn(object sender, DataDiscContinueEventArgs e)
        {
            e.Continue = OnContinue();
        }

        private void DataDisc_OnProgress(object sender, DataDiscProgressEventArgs args)
        {
            OnProgress((int)((args.Position * 100) / Math.Max(1, args.All)));
        }

        private void DataDisc_OnStatus(object sender, DataDiscStatusEventArgs args)
        {
            OnStatus(IsoBurner.GetStatusText(args.Status));
        }

        #endregion
    }
}
