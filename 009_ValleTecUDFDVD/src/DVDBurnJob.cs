using ValleTec.Core;

namespace ValleTec.Burning
{
    /// <summary>
    /// The DVD-Video form of DataDiscBurnJob: its burner writes a VIDEO_TS folder to a disc or an
    /// ISO file.
    /// </summary>
    public class DVDBurnJob : DataDiscBurnJob
    {
        /// <summary>
        /// Gets or sets the DVD-Video burner
        /// </summary>
        public new DVDVideoBurner CyvevioBurner
        {
            get
            {
                return base.CyvevioBurner as DVDVideoBurner;
            }
            set
            {
                base.CyvevioBurner = value;
            }
        }

        /// <summary>
        /// Gets or sets the DVD-Video burner settings
        /// </summary>
        public new DVDVideoBurnerSettings CyvevioBurnerSettings
        {
            get
            {
                return base.CyvevioBurnerSettings as DVDVideoBurnerSettings;
            }
            set
            {
                base.CyvevioBurnerSettings = value;
            }
        }
    }
}
