using System.Collections.Generic;
using ValleTec.Core;

namespace ValleTec.Burning
{
    /// <summary>
    /// Data disc job whose progress items are exactly the burning chain.
    /// </summary>
    public class DataBurnJob  : DataDiscBurnJob
    {

        /// <summary>
        /// Occurs when starting the job
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();


            List<ProgressItem> items = new List<ProgressItem>();


            //Get the burning chain 
            ProgressItems = GetBurningChain();
        }
    }
}
