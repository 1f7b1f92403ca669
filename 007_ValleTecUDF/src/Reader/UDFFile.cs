using System;
using System.Collections.Generic;
using ValleTec.UDF.Base;

namespace ValleTec.UDF.Reader
{
    /// <summary>
    /// A file or directory of a UDF volume: its File Entry and, for a directory, the File
    /// Identifier Descriptors it holds.
    /// </summary>
    public class UDFFile
    {
        /// <summary>
        /// The characters that separate the names of a path.
        /// </summary>
        public static readonly char[] PathDelimiters = new char[] { '\\', '/' };

        private UDFDisc disc;
        private LogicalVolumeDescriptor volume;
        private GenericPartitionMap partitionMap;
        private FileEntry fileEntry;
        private List<FileIdentifierDescriptor> items;

        internal UDFFile(UDFDisc disc, LogicalVolumeDescriptor volume, lb_addr icb, FileIdentifierDescriptor fileIdentifier)
            : this(disc, volume, volume.PartitionMaps[icb.PartitionReferenceNumber], disc.ReadFileEntry(icb, volume))
        {
        }

        internal UDFFile(UDFDisc disc, LogicalVolumeDescriptor volume, GenericPartitionMap partitionMap, FileEntry fileEntry)
        {
            this.disc = disc;
            this.volume = volume;
            this.partitionMap = partitionMap;
            this.fileEntry = fileEntry;
        }

        internal FileEntry FileEntry
        {
            get { return fileEntry; }
        }

        internal LogicalVolumeDescriptor Volume
        {
            get { return volume; }
        }

        internal GenericPartitionMap PartitionMap
        {
            get { return partitionMap; }
        }

        public Boolean IsDirectory
        {
            get { return fileEntry.IcbTag.FileType == eFileType.ICB_TYPE_DIRECTORY; }
        }

        /// <summary>
        /// The entries of a directory (its parent as "..", deleted entries left out); empty for a file.
        /// </summary>
        public List<FileIdentifierDescriptor> Items
        {
            get
            {
                if (items == null)
                {
                    items = new List<FileIdentifierDescriptor>();
                    if (IsDirectory)
                    {
                        Byte[] data;
                        using (UDFInputStream stream = new UDFInputStream(disc, this, null))
                        {
                            data = new Byte[stream.Length];
                            stream.Read(data, 0, data.Length);
                        }

                        foreach (FileIdentifierDescriptor item in FileIdentifierDescriptor.ExtractList(fileEntry.Address, new ArraySegment<byte>(data)))
                        {
                            if ((item.FileCharacteristics & eFileCharacteristcs.UDF_FILE_DELETED) == 0)
                                items.Add(item);
                        }
                    }
                }

                return items;
            }
        }
    }
}
