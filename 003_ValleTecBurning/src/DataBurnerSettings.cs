using SolteLin.Burner;

namespace ValleTec.Burning
{
    public class DataBurnerSettings : DataDiscBurnerSettings
    {

        /// <summary>
        /// Adds to the last complete session instead of starting a new disc. It is ignored for ISO
        /// output.
        /// </summary>
        public bool LoadLastTrack = false;
        /// <summary>
        /// This is the root of the file tree structure to burn
        /// </summary>
        public DataFile DataRoot;

        /// <summary>
        /// Gets or sets the image type
        /// </summary>
        public ImageType ImageType = ImageType.UdfIso;
        /// <summary>
        /// Passed unchanged to DataDisc.ImageConstraints.
        /// </summary>
        public int ImageConstraints = 0;
        public bool TranslateFilenames = false;
        public bool AddVersionToIsoNames = false; 
        public bool Bootable = false;
        public BootEmulation BootEmulation;
        public string BootImageFile;
        public int BootLoadSegment;
        /// <summary>
        /// Cast to ushort when burning. Used only when Bootable is true.
        /// </summary>
        public int BootSectorCount = 4;
        public bool CacheNetworkFiles = false;
        public bool CacheCDROMFiles = false;
        public bool CacheSmallFiles = true;
        /// <summary>
        /// Used only when CacheSmallFiles is true.
        /// </summary>
        public int SmallFileCacheSize = 20000;
        public int SmallFileThresholdSize = 10;

      



    }
}
