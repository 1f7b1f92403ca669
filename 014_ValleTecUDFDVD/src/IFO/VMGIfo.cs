/*
 * Parses VIDEO_TS.IFO from memory into its manager tables and writes edited tables back. The
 * constructor reads VMG_MAT at byte 0 first because every other table's position comes from its
 * sector pointers. It then builds each table whose pointer is nonzero at pointer × 2048. SaveIfo
 * overlays each present table's bytes onto a copy of the held file image, so bytes outside the
 * tables stay as read, and writes that image under both the IFO and BUP names.
 */
using System;
using System.IO;

namespace ValleTec.UDF.DVD.IFO
{
    /// <summary>
    /// VIDEO_TS.IFO: the manager tables, each read from the sector its pointer in VMG_MAT names.
    /// A table whose pointer is 0 is not present and stays null.
    /// </summary>
    public class VMGIfo
    {
        /// <summary>
        /// The whole file image. SaveIfo starts from it and then replaces it with what it saved, so
        /// a second save keeps the first save's bytes.
        /// </summary>
        private byte[] m_IfoData;

        public VMG_MAT_DataTable VMG_MAT { get; private set; }
        public VMG_PTT_SRPT_DataTable VMG_PTT_SRPT { get; private set; }
        public PGCI_UT_DataTable VMGM_PGCI_UT { get; private set; }
        public VTS_ATRT_DataTable VMG_VTS_ATRT { get; private set; }
        public VMG_TXTDT_MG_DataTable VMG_TXTDT_MG { get; private set; }
        public C_ADT_DataTable VMGM_C_ADT { get; private set; }
        public VOBU_ADMAP_DataTable VMGM_VOBU_ADMAP { get; private set; }

        public VMGIfo(string path)
            : this(File.ReadAllBytes(path))
        {
        }

        public VMGIfo(byte[] ifoData)
        {
            m_IfoData = ifoData;
            // Opened read-only, so parsing cannot change the held image.
            using (MemoryStream input = new MemoryStream(m_IfoData, false))
            {
                VMG_MAT = new VMG_MAT_DataTable(input, 0);
                // A start sector of 3, for example, puts the table at byte 3 × 2048 = 6144.
                if (VMG_MAT.VMG_PTT_SRPT_StartSector != 0)
                    VMG_PTT_SRPT = new VMG_PTT_SRPT_DataTable(input, VMG_MAT.VMG_PTT_SRPT_StartSector * 2048);
                if (VMG_MAT.VMGM_PGCI_UT_StartSector != 0)
                    VMGM_PGCI_UT = new PGCI_UT_DataTable(input, VMG_MAT.VMGM_PGCI_UT_StartSector * 2048);
                if (VMG_MAT.VMG_VTS_ATRT_StartSector != 0)
                    VMG_VTS_ATRT = new VTS_ATRT_DataTable(input, VMG_MAT.VMG_VTS_ATRT_StartSector * 2048);
                if (VMG_MAT.VMG_TXTDT_MG_StartSector != 0)
                    VMG_TXTDT_MG = new VMG_TXTDT_MG_DataTable(input, VMG_MAT.VMG_TXTDT_MG_StartSector * 2048);
                if (VMG_MAT.VMGM_C_ADT_StartSector != 0)
                    VMGM_C_ADT = new C_ADT_DataTable(input, VMG_MAT.VMGM_C_ADT_StartSector * 2048);
                if (VMG_MAT.VMGM_VOBU_ADMAP_StartSector != 0)
                    VMGM_VOBU_ADMAP = new VOBU_ADMAP_DataTable(input, VMG_MAT.VMGM_VOBU_ADMAP_StartSector * 2048);
            }
        }

        /// <summary>
        /// Writes the IFO with every table's edits as VIDEO_TS.IFO and VIDEO_TS.BUP into the
        /// folder. The index is the titleset number, 0 for the manager.
        /// </summary>
        public void SaveIfo(string folder, int index)
        {
            byte[] data = (byte[])m_IfoData.Clone();
            // This stream wraps a fixed array and cannot grow, so a table whose bytes would reach
            // past the file's length makes the write throw.
            using (MemoryStream output = new MemoryStream(data, true))
            {
                foreach (IFODataTable table in new IFODataTable[] { VMG_MAT, VMG_PTT_SRPT, VMGM_PGCI_UT, VMG_VTS_ATRT, VMG_TXTDT_MG, VMGM_C_ADT, VMGM_VOBU_ADMAP })
                {
                    if (table != null)
                        table.WriteTo(output);
                }
            }
            m_IfoData = data;
            File.WriteAllBytes(Path.Combine(folder, "VIDEO_TS.IFO"), data);
            File.WriteAllBytes(Path.Combine(folder, "VIDEO_TS.BUP"), data);
        }
    }
}
