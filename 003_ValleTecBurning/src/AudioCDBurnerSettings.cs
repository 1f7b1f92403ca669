using System.Collections.Generic;

namespace ValleTec.Burning
{
    /// <summary>
    /// Settings of an audio CD burn: one track per file, in order.
    /// </summary>
    public class AudioCDBurnerSettings : BurnSettings
    {
        public List<string> Files = new List<string>();
    }
}
