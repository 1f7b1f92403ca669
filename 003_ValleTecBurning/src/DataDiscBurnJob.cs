using System.Collections.Generic;
using ValleTec.Core;

namespace ValleTec.Burning
{
    /// <summary>
    /// Data disc job that can target a disc, an ISO file, or ImgBurn via a temporary ISO.
    /// </summary>
    public class DataDiscBurnJob : BurnJob
    {

        /// <summary>
        /// Gets or sets the data disc burner
        /// </summary>
        public new DataDiscBurner CyvevioBurner
        {
            get
            {
                return base.CyvevioBurner as DataDiscBurner;
            }
            set
            {
                base.CyvevioBurner = value;
            }
        }

        /// <summary>
        /// Gets or sets the data disc burner settings
        /// </summary>
        public new DataDiscBurnerSettings CyvevioBurnerSettings
        {
            get
            {
                return base.CyvevioBurnerSettings as DataDiscBurnerSettings;
            }
            set
            {
                base.CyvevioBurnerSettings = value;
            }
        }



        /// <summary>
        /// Gets the burning chain for this job
        /// </summary>
        protected override ProgressItem[] GetBurningChain()
        {
            List<ProgressItem> items = new List<ProgressItem>();


            // BurnToIso takes precedence over UseImgBurn. With both set, the ISO goes to ISOPath.
            if (BurnToIso)
            {
                CyvevioBurnerSettings.ToISO = true;
                CyvevioBurnerSettings.ISOPath = this.ISOPath;
            }
            else if (UseImgBurn)
            {
                // ImgBurn burns from a file, so CyvevioBurner first writes a temporary ISO.
                CyvevioBurnerSettings.ToISO = true;
                CyvevioBurnerSettings.ISOPath = TempManager.GetTempFile("ISO");
            }



            // The settings must be changed before the base chain is built, so that it writes to
            // the ISO.
            items.AddRange(base.GetBurningChain());


            // The ImgBurn item must come after the ISO creation item, because it reads that file.
            if (UseImgBurn)
            {
                ImgBurnProgressItem progressItem = new ImgBurnProgressItem(ImgBurnDispatcher);
                progressItem.InputImage = CyvevioBurnerSettings.ISOPath;
                items.Add(progressItem);
            }

            return items.ToArray();
        }


    }
}
