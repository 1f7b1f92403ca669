/*
 * Parses a titleset's VTS_nn_0.IFO from memory into its tables and writes edited tables back, the
 * same way the manager IFO is handled. VTSI_MAT is read first at byte 0 since it holds the sector
 * pointers for the eight other tables, and each of those is built at pointer × 2048 only when its
 * pointer is nonzero. The menu and title cell address tables and VOBU maps share their types but
 * come from separate pointers. SaveIfo overlays present tables on a copy of the held image and
 * writes the result to IFO and BUP files named from the index.
 */
using System;
using System.IO;

namespace ValleTec.UDF.DVD.IFO
{
    /// <summary>
    /// VTS_nn_0.IFO: the titleset tables, each read from the sector its pointer in VTSI_MAT
    /// names. A table whose pointer is 0 is not present and stays null.
    /// </summary>
    public class VTSIfo
    {
        /// <summary>
        /// The file image as read, or as last saved. SaveIfo copies it so that bytes no table
        /// covers are written back unchanged.
        /// </summary>
        private byte[] m_IfoData;

        public VTSI_MAT_DataTable VTSI_MAT { get; private set; }
        public VTS_PTT_SRPT_DataTable VTS_PTT_SRPT { get; private set; }
        public VTS_PGCITI_DataTable VTS_PGCITI { get; private set; }
        public PGCI_UT_DataTable VTSM_PGCI_UT { get; private set; }
        public VTS_TMAP_DataTable VTS_TMAP { get; private set; }
        public C_ADT_DataTable VTSM_C_ADT { get; private set; }
        public VOBU_ADMAP_DataTable VTSM_VOBU_ADMAP { get; private set; }
        public C_ADT_DataTable VTS_C_ADT { get; private set; }
        public VOBU_ADMAP_DataTable VTS_VOBU_ADMAP { get; private set; }

        public VTSIfo(string path)
            : this(File.ReadAllBytes(path))
        {
        }

        public VTSIfo(byte[] ifoData)
        {
            m_IfoData = ifoData;
            // The read-only stream keeps parsing from altering the held image.
            using (MemoryStream input = new MemoryStream(m_IfoData, false))
            {
                VTSI_MAT = new VTSI_MAT_DataTable(input, 0);
                if (VTSI_MAT.VTS_PTT_SRPT_StartSector != 0)
                    VTS_PTT_SRPT = new VTS_PTT_SRPT_DataTable(input, VTSI_MAT.VTS_PTT_SRPT_StartSector * 2048);
                if (VTSI_MAT.VTS_PGCIT_StartSector != 0)
                    VTS_PGCITI = new VTS_PGCITI_DataTable(input, VTSI_MAT.VTS_PGCIT_StartSector * 2048);
                if (VTSI_MAT.VTSM_PGCI_UT_StartSector != 0)
                    VTSM_PGCI_UT = new PGCI_UT_DataTable(input, VTSI_MAT.VTSM_PGCI_UT_StartSector * 2048);
                if (VTSI_MAT.VTS_TMAPT_StartSector != 0)
                    VTS_TMAP = new VTS_TMAP_DataTable(input, VTSI_MAT.VTS_TMAPT_StartSector * 2048);
                if (VTSI_MAT.VTSM_C_ADT_StartSector != 0)
                    VTSM_C_ADT = new C_ADT_DataTable(input, VTSI_MAT.VTSM_C_ADT_StartSector * 2048);
                if (VTSI_MAT.VTSM_VOBU_ADMAP_StartSector != 0)
                    VTSM_VOBU_ADMAP = new VOBU_ADMAP_DataTable(input, VTSI_MAT.VTSM_VOBU_ADMAP_StartSector * 2048);
                if (VTSI_MAT.VTS_C_ADT_StartSector != 0)
                    VTS_C_ADT = new C_ADT_DataTable(input, VTSI_MAT.VTS_C_ADT_StartSector * 2048);
                if (VTSI_MAT.VTS_VOBU_ADMAP_StartSector != 0)
                    VTS_VOBU_ADMAP = new VOBU_ADMAP_DataTable(input, VTSI_MAT.VTS_VOBU_ADMAP_StartSector * 2048);
            }
        }

        /// <summary>
        /// Writes the IFO with every table's edits as VTS_nn_0.IFO and VTS_nn_0.BUP into the
        /// folder, nn being the titleset index.
        /// </summary>
        public void SaveIfo(string folder, int index)
        {
            byte[] data = (byte[])m_IfoData.Clone();
            using (MemoryStream output = new MemoryStream(data, true))
            {
                // Tables go back in this order, so where two tables' byte ranges overlap, the
                // later table's bytes are what end up in the file.
                foreach (IFODataTable table in new IFODataTable[] { VTSI_MAT, VTS_PTT_SRPT, VTS_PGCITI, VTSM_PGCI_UT, VTS_TMAP, VTSM_C_ADT, VTSM_VOBU_ADMAP, VTS_C_ADT, VTS_VOBU_ADMAP })
                {
                    if (table != null)
                        table.WriteTo(output);
                }
            }
            m_IfoData = data;
            // Index 3 gives VTS_03_0, so the files are VTS_03_0.IFO and VTS_03_0.BUP. The name
            // comes only from index, not from the path the IFO was read from.
            string name = string.Format("VTS_{0:00}_0", index);
            File.WriteAllBytes(Path.Combine(folder, name + ".IFO"), data);
            File.WriteAllBytes(Path.Combine(folder, name + ".BUP"), data);
        }
    }
}
