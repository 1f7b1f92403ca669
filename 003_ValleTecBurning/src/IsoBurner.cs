/*
 * Writes an image file to the disc in the current device and relays the DataDisc's continue,
 * progress and status events to the base burner. BurnImage configures the DataDisc and the device
 * from the settings and checks that media is present before writing. It disposes the DataDisc
 * whether the write succeeds or fails, and ejects only after success.
 */
namespace ValleTec.Burning
{
    using ValleTec.Core;
    using SolteLin.Burner;
    using System;

    /// <summary>
    /// Writes an existing image file to the disc in the current device using a CyvevioBurner
    /// DataDisc.
    /// </summary>
    public class IsoBurner : Burner
    {
        #region MSCyvevioBurner
        public void BurnImage(IsoBurnerSettings settings)
        {
            // The image targets select no device.
            if (m_device == null)
            {
                // Without a device nothing is configured, and the caller gets a BurnerException
                // with the no-device code.
                throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);
            }

            SolteLin.Burner.DataDisc dataDisc = new SolteLin.Burner.DataDisc();

            // hook up all the dataDisc events
            dataDisc.OnContinueBurn += new EventHandler<DataDiscContinueEventArgs>(this.DataCD_OnContinueBurn);
            dataDisc.OnFileStatus += new EventHandler<DataDiscFileStatusEventArgs>(this.DataCD_OnFileStatus);
            dataDisc.OnProgress += new EventHandler<DataDiscProgressEventArgs>(this.DataCD_OnProgress);
            dataDisc.OnStatus += new EventHandler<DataDiscStatusEventArgs>(this.DataCD_OnStatus);

            // The image is written from the device's next session start address. The simulate,
            // write method and close-disc options are copied from the settings.
            dataDisc.Device = m_device;
            dataDisc.SessionStartAddress = m_device.NewSessionStartAddress;
            dataDisc.SimulateBurn = settings.Simulate;
            dataDisc.WriteMethod = settings.WriteMethod;
            dataDisc.CloseDisc = settings.CloseDisc;

            // The write speed is applied to the device itself, not to the DataDisc.
            m_device.WriteSpeedKB = settings.WriteSpeedKB;

            try
            {
                string imagePath = settings.ImagePath;

                // Media presence is checked after setup, so a missing disc throws inside the try
                // and the DataDisc is still disposed.
                if (m_device.MediaState != MediaReady.Present)
                {
                    throw new BurnerException(DEVICE_NOT_READY, DEVICE_NOT_READY_TEXT);
                }

                bool success = dataDisc.WriteImageToDisc(settings.ImagePath, true);

                if (!success)
                {
                    // A false result becomes an exception that carries the DataDisc's error code.
                    throw new BurnerDataDiscException(dataDisc.Error, m_device);
                }
                dataDisc.Dispose();
            }
            catch
            {
                dataDisc.Dispose();
                // Rethrowing keeps the original exception after disposal, and the eject step below
                // is then skipped.
                throw;
            }

            // Eject happens only after a successful write, and only when the settings ask for it.
            if (settings.Eject && m_device != null)
            {
                m_device.Eject(true);
            }
        }
        #endregion

        #region DataDisc Events

        private void DataCD_OnContinueBurn(object sender, DataDiscContinueEventArgs e)
        {
            // The answer from the base burner's OnContinue is passed back, so a cancellation there
            // stops the DataDisc.
            e.Continue = OnContinue();
        }

        private void DataCD_OnFileStatus(object Sender, DataDiscFileStatusEventArgs args)
        {
        }

        /// <summary>
        /// When the dataDisc is burning, this event will be updated
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="args"></param>
        private void DataCD_OnProgress(object Sender, DataDiscProgressEventArgs args)
        {
            // For example, a position of 350 out of a total of 700 gives 35,000 / 700, which is 50
            // percent.
            OnProgress((int)((args.Position * 100) / args.All));
        }

        /// <summary>
        /// Gives the current status of the dataDisc.
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="args"></param>
        private void DataCD_OnStatus(object Sender, DataDiscStatusEventArgs args)
        {
            OnStatus(GetStatusText(args.Status));
        }

        /// <summary>
        /// The text shown for a data disc's status (also used by DataDiscBurner).
        /// </summary>
        internal static string GetStatusText(DataDiscStatus discStatus)
        {
            // Any status not listed below maps to an empty string.
            string status = "";

            switch (discStatus)
            {
                case DataDiscStatus.BuildingFileSystem:
                    status = Lang.GetText("TEXT_BURNING_STATUS_BUILDINGFILESYSTEM");
                    break;
                case DataDiscStatus.WritingFileSystem:
                    status = Lang.GetText("TEXT_BURNING_STATUS_WRITINGFILESYSTEM");
                    break;
                case DataDiscStatus.WritingImage:
                    status = Lang.GetText("TEXT_BURNING_STATUS_WRITINGIMAGE");
                    break;
                case DataDiscStatus.CachingSmallFiles:
                    status = Lang.GetText("TEXT_BURNING_STATUS_CACHINGSMALLFILES");
                    break;
                case DataDiscStatus.CachingNetworkFiles:
                    status = Lang.GetText("TEXT_BURNING_STATUS_CACHINGNETWORKFILES");
                    break;
                case DataDiscStatus.CachingCDROMFiles:
                    status = Lang.GetText("TEXT_BURNING_STATUS_CACHINGCDROMFILES");
                    break;
                case DataDiscStatus.Initializing:
                    status = Lang.GetText("TEXT_BURNING_STATUS_INITIALIZINGANDLEADIN");
                    break;
                case DataDiscStatus.Writing:
                    status = Lang.GetText("TEXT_BURNING_STATUS_WRITING");
                    break;
                case DataDiscStatus.WritingLeadOut:
                    status = Lang.GetText("TEXT_BURNING_STATUS_WRITINGLEADOUTFLUSHINGCACHE");
                    break;
            }

            return status;
        }
        #endregion
    }
}
