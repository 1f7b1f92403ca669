using System.Collections.Generic;
using ValleTec.Core;

namespace ValleTec.Burning
{
    /// <summary>
    /// Job that writes an existing image file to disc.
    /// </summary>
    public class BurnIsoJob : BurnJob
    {



        protected override void OnStart()
        {
            base.OnStart();

            List<ProgressItem> items = new List<ProgressItem>();

            
            // With ImgBurn the whole chain is one item fed directly from the image path, and no
            // CyvevioBurner chain is built.
            if (UseImgBurn)
            {
                // Assumes the settings are IsoBurnerSettings. Any other type gives null here and
                // fails on the next access.
                IsoBurnerSettings settings = CyvevioBurnerSettings as IsoBurnerSettings;
                ImgBurnProgressItem progressItem = new ImgBurnProgressItem(ImgBurnDispatcher);
                progressItem.InputImage = settings.ImagePath;
                items.Add(progressItem);
            }
            else
            {
                items.AddRange(GetBurningChain());
            }
            ProgressItems = items.ToArray();
        }
    }
}
