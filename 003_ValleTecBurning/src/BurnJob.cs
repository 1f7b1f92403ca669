using System.Windows.Threading;
using ValleTec.Core;

namespace ValleTec.Burning
{
    /// <summary>
    /// A job that ends in a burn: CyvevioBurner (with its device selected) burns with
    /// CyvevioBurnerSettings. Subclasses put GetBurningChain after their own steps.
    /// </summary>
    public class BurnJob : ProgressItemJob
    {
        public BurnJob()
            : base()
        {
            UseImgBurn = false;
            BurnToIso = false;
            ISOPath = "";
            VolumeName = "";
            // The process steps (ImgBurn, authoring) report on the thread that made the job.
            ImgBurnDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Gets or sets the burner that writes the disc or image
        /// </summary>
        public Burner CyvevioBurner { get; set; }

        /// <summary>
        /// Gets or sets the settings of the burn
        /// </summary>
        public BurnSettings CyvevioBurnerSettings { get; set; }

        /// <summary>
        /// Burns with ImgBurn (the "ImgBurn" target of Burner.EnumerateDevices) from an image file.
        /// </summary>
        public bool UseImgBurn { get; set; }

        /// <summary>
        /// Writes an image file to ISOPath instead of a disc (the "ISO image" target).
        /// </summary>
        public bool BurnToIso { get; set; }

        public string ISOPath { get; set; }

        public string VolumeName { get; set; }

        /// <summary>
        /// Dispatcher of the process steps of the job (ImgBurn and the like).
        /// </summary>
        public Dispatcher ImgBurnDispatcher { get; set; }

        /// <summary>
        /// The size of the burn, for the progress of the burn step.
        /// </summary>
        public double BytesToBurn { get; set; }

        /// <summary>
        /// Gets the burning chain for this job: one burn step of CyvevioBurner with
        /// CyvevioBurnerSettings.
        /// </summary>
        protected virtual ProgressItem[] GetBurningChain()
        {
            CyvevioBurnProgressItem burnItem = new CyvevioBurnProgressItem();
            burnItem.Burner = CyvevioBurner;
            burnItem.Settings = CyvevioBurnerSettings;
            burnItem.BytesToBurn = BytesToBurn;
            return new ProgressItem[] { burnItem };
        }
    }
}
