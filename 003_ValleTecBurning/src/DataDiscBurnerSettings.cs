namespace ValleTec.Burning
{
    /// <summary>
    /// Settings of a data disc burn: to the selected drive or, with ToISO, to the image file ISOPath.
    /// </summary>
    public class DataDiscBurnerSettings : BurnSettings
    {
        public bool ToISO = false;
        public string ISOPath = "";
        public string VolumeName = "";
    }
}
