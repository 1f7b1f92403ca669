using System.IO;
using ValleTec.Core;
using ValleTec.UDF.DVD.IFO;

namespace ValleTec.UDF.DVD
{
    /// <summary>
    /// Limits an authored DVD to one region: writes the region mask of VIDEO_TS.IFO and
    /// VIDEO_TS.BUP so that only region RegionOverride (1 to 8) may play it. 0 leaves the disc as
    /// it is.
    /// </summary>
    public class OverrideRegionProgressItem : ProgressItem
    {
        /// <summary>
        /// The folder that holds VIDEO_TS, or the VIDEO_TS folder itself.
        /// </summary>
        public string DVDPath { get; set; }

        public byte RegionOverride { get; set; }

        public OverrideRegionProgressItem()
        {
            m_Title = Lang.GetText("TEXT_DVDEXTRAS_TITLE_REGIONOVERRIDE");
        }

        public override void OnStart()
        {
            base.OnStart();
            if (RegionOverride < 1 || RegionOverride > 8)
                return;

            string folder = DVDPath;
            if (Directory.Exists(Path.Combine(folder, "VIDEO_TS")))
                folder = Path.Combine(folder, "VIDEO_TS");
            m_From = folder;
            m_To = folder;

            VMGIfo ifo = new VMGIfo(Path.Combine(folder, "VIDEO_TS.IFO"));
            // A set bit bars a region: bit 0 is region 1.
            ifo.VMG_MAT.VMGRegionMask = 0xFF & ~(1 << (RegionOverride - 1));
            ifo.SaveIfo(folder, 0);
            Logger.WriteLine("Region mask of {0} set to 0x{1:X2}", folder, ifo.VMG_MAT.VMGRegionMask);
        }
    }
}
