/*
 * Reads a UDF file system from an optical drive chosen by drive letter and resolves paths to files
 * on it. OpenDisc opens the Cdrom and calls ReadDiskInfo, which gathers geometry, session and
 * track data and works out the sector count. It then checks the volume recognition sequence, finds
 * the anchor pointer and parses the main volume descriptor sequence, or the reserve one if that
 * fails, into one root directory per file set descriptor. The roots list and currentVolume pick
 * the tree that RootDirectory, OpenFile and FileOrFolderExists walk. All sector reads go through
 * Read, partition maps turn logical block numbers into sector addresses, and ReadVAT loads the
 * table used by virtual partition maps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZENNEDEX.NativeIO;
using ValleTec.UDF.Base;

namespace ValleTec.UDF.Reader
{
    using UDF = ValleTec.UDF.Base.UDF;

    public class UDFDisc : IDisposable
    {
		/// <summary>
		/// Stays Unknown until ReadDiskInfo stores the result of RecognizeDisс; ReadDiskInfo throws
		/// rather than keep Unknown.
		/// </summary>
		protected UDFFormat format = UDFFormat.Unknown;
		/// <summary>
		/// Timeout passed to the drive by Read, FastRead and the ReadSectors overloads that take no
		/// timeout.
		/// </summary>
		protected uint defaultTimeout = 60;

        /// <summary>
        /// Bytes skipped at the start of the last session before volume recognition begins; with
        /// 2048-byte sectors this is 16 sectors.
        /// </summary>
        private const int ReservedAreaSize = 32768;

        protected DISK_GEOMETRY diskGeometry;
        protected CDROM_TOC_SESSION_DATA lastSession;
        public Cdrom drive;
        private bool disposed;
        protected uint sectorCount;
        /// <summary>
        /// One root directory per file set found; null until ReadDiskInfo succeeds, and
        /// CurrentVolume indexes into it.
        /// </summary>
        protected List<UDFFile> roots;
        protected int currentVolume;
        protected DISK_INFORMATION diskInformation;
        protected TRACK_INFORMATION2 lastTrackInfo;

        /// <summary>
        /// Cleared by ReadDiskInfo and rebuilt by every ProcessVolumeDescriptorSequence call, so
        /// after a fallback it holds the reserve sequence's primary volume descriptors.
        /// </summary>
        private List<PrimaryVolumeDescriptor> primaryVolumeList;

        private char driveLetter;
        public char DriveLetter
        {
            get { return driveLetter; }
            protected set { driveLetter = value; }
        }

        public UDFFormat Format
        {
            get { return format; }
        }

        public UInt32 SectorSize
        {
            // Gives 0 before any geometry is read; the divisions by SectorSize elsewhere then
            // fail, and ReadDiskInfo's catch turns that case into a sector count of 0.
            get { return (diskGeometry != null) ? diskGeometry.BytesPerSector : 0; }
        }

        protected UInt32 VolumeRecognitionSpace
        {
            // Recognition starts at the first track of the last session, so a multisession disc is
            // read from its newest session.
            get { return lastSession.track.Address; }
        }

        protected UInt32 ReservedAreaSectorСount
        {
            // Example: 32768 / 2048 = 16 sectors.
            get { return ReservedAreaSize / SectorSize; }
        }

        protected UInt32 VolumeRecognitionArea
        {
            // Example: a last session starting at sector 0 with 2048-byte sectors gives sector 16
            // as the first recognition sector.
            get { return VolumeRecognitionSpace + ReservedAreaSectorСount; }
        }

        public UInt32 DefaultTimeout
        {
            get { return defaultTimeout; }
            set { defaultTimeout = value; }
        }

        public UInt64 SectorCount
        {
            get { return sectorCount; }
        }

        public int VolumeCount
        {
            get { return (roots != null) ? roots.Count : 0; }
        }

        public int CurrentVolume
        {
            get { return currentVolume; }
            set
            {
                // Accepts only 0 to VolumeCount - 1; with no roots every value throws.
                if ((value >= this.VolumeCount) || (value < 0))
                    throw new IndexOutOfRangeException();

                this.currentVolume = value;
            }
        }

        public UDFFile RootDirectory
        {
            // Indexes roots directly, so it throws until a disc has been read successfully.
            get { return roots[currentVolume]; }
        }

        public String VolumeName
        {
            // Uses the first primary volume descriptor in list order, or an empty string when none
            // was found.
            get { return (primaryVolumeList == null || primaryVolumeList.Count < 1) ? "" : primaryVolumeList[0].VolumeIdentifier; }
        }

        public UDFDisc()
        {
            // Creates the drive object without opening it; OpenDisc must run before any read.
            drive = new Cdrom();
        }

        public UDFDisc(char drive)
            : this()
        {
            this.OpenDisc(drive);
        }

        /// <summary>
        /// The drive is opened before ReadDiskInfo queries it, and currentVolume goes back to 0
        /// because a new roots list replaces the old one. Throws InvalidDataException if the disc
        /// is not recognised as UDF.
        /// </summary>
        public void OpenDisc(char drive)
        {
            this.DriveLetter = drive; 
            this.drive.Open(drive);
            this.currentVolume = 0;
            ReadDiskInfo();
        }

        public void Close()
        {
            // Only closes the drive; the parsed roots and descriptors stay in memory.
            this.drive.Close();
        }

        #region Dispose Implementation
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The drive is disposed only on an explicit Dispose call, not from the finalizer, because
        /// by then the managed drive object may already have been finalized.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.drive != null)
                        drive.Dispose();
                }

                disposed = true;
            }
        }
        #endregion

        ~UDFDisc()
        {
            Dispose(false);
        }

        /// <summary>
        /// Bytes requested are count times SectorSize, e.g. 3 sectors of 2048 bytes give 6144. A
        /// new buffer is allocated only when data is null; a supplied buffer must have that many
        /// bytes free from offset. The whole request goes to the drive as a single transfer, unlike
        /// Read, and the computed length is returned.
        /// </summary>
        public Int32 ReadSectors(UInt32 sector, ref Byte[] data, UInt16 count, Int32 offset, UInt32 timeout)
        {
            Int32 readReturnBytes = (Int32)count * (Int32)SectorSize;

            if (data == null)
                data = new Byte[readReturnBytes];
            
            drive.Read(sector,
                    count,
                    (UInt32)readReturnBytes,
                    data,
                    offset, 
                    timeout);

            return readReturnBytes;
        }

        public Int32 ReadSectors(UInt32 sector, ref Byte[] data, UInt16 count)
        {
            return ReadSectors(sector, ref data, count, 0, this.defaultTimeout);
        }

        public Int32 ReadSectors(UInt32 sector, ref Byte[] data, UInt16 count, UInt32 timeout)
        {
            return ReadSectors(sector, ref data, count, 0, timeout);
        }

        /// <summary>
        /// Takes bytes 1 to 5 of a volume structure descriptor as ASCII, the five-character
        /// standard identifier such as "BEA01".
        /// </summary>
        protected static string GetDescriptiorId(Byte[] sector)
        {
            String stringId = System.Text.ASCIIEncoding.ASCII.GetString(sector, 1, 5);

            return stringId;
        }

        /// <summary>
        /// Each step depends on the one before it: geometry sets SectorSize, the last session fixes
        /// where recognition starts, and the sector count is needed for the anchor search and VAT
        /// fallback.
        /// </summary>
        protected void ReadDiskInfo()
        {
            primaryVolumeList = null;

            diskGeometry = drive.Geometry;
            lastSession = drive.LastSession;
            diskInformation = drive.DiskInfo;
            // Information for the last track of the last session; ReadVAT uses its last recorded
            // address when that address is marked valid.
            lastTrackInfo = this.drive.ReadTrackInformation(diskInformation.LastSessionLastTrack);

            try
            {
                // Any exception here, including division by a zero SectorSize, leaves the count at
                // 0 so the geometry fallback below runs.
                this.sectorCount = (UInt32)(drive.length / this.SectorSize);
            }
            catch
            {
                this.sectorCount = 0;
            }
            if (this.sectorCount == 0)
            {
                // Fallback from geometry, e.g. 1000 cylinders × 1 track × 300 sectors gives 300000
                // sectors.
                this.sectorCount = (UInt32)(diskGeometry.Cylinders * diskGeometry.TracksPerCylinder * diskGeometry.SectorsPerTrack);
            }

            this.format = RecognizeDisс();
            if (this.format == UDFFormat.Unknown)
                throw new InvalidDataException("This is not UDF disk");

            // Needs sectorCount, because two of the candidate anchor locations count back from the
            // last sector.
            AnchorVolumeDescriptorPointer anchorVolumeDescriptorPointer = FindAnchorPointer();            
            if (anchorVolumeDescriptorPointer == null)
                throw new InvalidDataException("Anchor Volume Descriptor Pointer was not found.");
            
            // The reserve sequence is tried only when the main one yields no roots.
            roots = ProcessVolumeDescriptorSequence(anchorVolumeDescriptorPointer.MainVolumeDescriptorSequenceExtent);
            if (roots == null)
            {
                roots = ProcessVolumeDescriptorSequence(anchorVolumeDescriptorPointer.ReserveVolumeDescriptorSequenceExtent);
                if (roots == null)
                    throw new InvalidDataException("Partition and Logical Volume were not found.");
            }
        }

        /// <summary>
        /// Reads each sector of the extent and tries it as a partition, logical volume or primary
        /// volume descriptor, in that order; the first valid match decides its type. For
        /// duplicates, the descriptor with the higher sequence number wins. Any exception, or
        /// finding no file set, makes the method return null instead of a partial list.
        /// </summary>
        internal List<UDFFile> ProcessVolumeDescriptorSequence(extent_ad vds)
        {
            List<UDFFile> rootList = new List<UDFFile>();
            Dictionary<ushort, PartitionDescriptor> partitons = new Dictionary<ushort, PartitionDescriptor>();
            List<LogicalVolumeDescriptor> logicalVolumes = new List<LogicalVolumeDescriptor>();
            primaryVolumeList = new List<PrimaryVolumeDescriptor>();

            try
            {
                var location = vds.Location;

                int sectorSize = (int)this.SectorSize;
                // End sector, exclusive. Example: a 32768-byte extent at sector 32 with 2048-byte
                // sectors covers sectors 32 to 47; a trailing part sector is dropped.
                uint endOfВolume = (UInt32)(vds.Length / sectorSize + location);
                PartitionDescriptor partitionDescriptor = new PartitionDescriptor();
                LogicalVolumeDescriptor logicalVolumeDescriptor = new LogicalVolumeDescriptor();
                PrimaryVolumeDescriptor primaryVolumeDescriptor = new PrimaryVolumeDescriptor();

                for (; location < endOfВolume; location++)
                {
                    Byte[] rawSector = new byte[sectorSize];

                    Read(location, 1, rawSector, 0);

                    partitionDescriptor.SetRawData(rawSector);
                    if (partitionDescriptor.IsValid)
                    {
                        UInt16 partNum = partitionDescriptor.PartitionNumber;
                        // Partitions are keyed by partition number; a later copy replaces an
                        // earlier one only if its sequence number is higher.
                        if (!partitons.ContainsKey(partNum))
                            partitons.Add(partNum, partitionDescriptor);
                        else if (partitons[partNum].VolumeDescriptorSequenceNumber
                                    < partitionDescriptor.VolumeDescriptorSequenceNumber)
                            partitons[partNum] = partitionDescriptor;

                        // A fresh object is needed because the stored one would otherwise be
                        // overwritten by the next SetRawData call.
                        partitionDescriptor = new PartitionDescriptor();
                        continue;
                    }

                    logicalVolumeDescriptor.SetRawData(rawSector);
                    // Sectors per logical block, e.g. 2048 / 2048 = 1; ReadFileEntry reads this
                    // many sectors for one block.
                    logicalVolumeDescriptor.SectorInBlock = logicalVolumeDescriptor.LogicalBlockSize / (UInt32)sectorSize;

                    if (logicalVolumeDescriptor.IsValid)
                    {
                        // Matching uses the descriptor's own IComparer implementation; a result of
                        // 0 counts as the same logical volume.
                        var index = logicalVolumes.FindIndex(delegate(LogicalVolumeDescriptor item)
                        {
                            return (((IComparer<LogicalVolumeDescriptor>)item).Compare(item, logicalVolumeDescriptor) == 0);
                        });

                        if (index < 0)
                            logicalVolumes.Add(logicalVolumeDescriptor);
                        else if (logicalVolumes[index].VolumeDescriptorSequenceNumber
                                       < logicalVolumeDescriptor.VolumeDescriptorSequenceNumber)
                            logicalVolumes[index] = logicalVolumeDescriptor;

                        // Replaced for the same reason as the partition descriptor: the stored
                        // instance must not be overwritten.
                        logicalVolumeDescriptor = new LogicalVolumeDescriptor();
                        continue;
                    }

                    primaryVolumeDescriptor.SetRawData(rawSector);
                    if (primaryVolumeDescriptor.IsValid)
                    {
                        var index = primaryVolumeList.FindIndex(delegate(PrimaryVolumeDescriptor item)
                        {
                            return (((IComparer<PrimaryVolumeDescriptor>)item).Compare(item, primaryVolumeDescriptor) == 0);
                        });

                        if (index < 0)
                            primaryVolumeList.Add(primaryVolumeDescriptor);
                        else if (primaryVolumeList[index].VolumeDescriptorSequenceNumber
                                    < primaryVolumeDescriptor.VolumeDescriptorSequenceNumber)
                            primaryVolumeList[index] = primaryVolumeDescriptor;

                        // Replaced so the instance stored in primaryVolumeList is not overwritten
                        // by the next sector.
                        primaryVolumeDescriptor = new PrimaryVolumeDescriptor();
                    }
                }
                foreach (LogicalVolumeDescriptor lvd in logicalVolumes)
                {
                    // Links each partition map to its partition descriptor, with Read passed in as
                    // the sector reader.
                    lvd.PopulatePartitions(partitons, Read);

                    foreach (GenericPartitionMap gpm in lvd.PartitionMaps)
                    {
                        VirtualPartitionMap vpm = gpm as VirtualPartitionMap;
                        if (vpm != null)
                        {
                            try
                            {
                                // The VAT is looked up through the map at the virtual map's
                                // partition number; if reading fails the error is ignored and the
                                // map is left without a new VAT.
                                vpm.VAT = ReadVAT(lvd.PartitionMaps[vpm.PartitionNumber]);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }

                    //parse FSD
                    long_ad fileSetDescriptorLocation = lvd.FileSetDescriptorLocation;
                    // The file set descriptor's partition reference number picks the map, and
                    // TranslateAddress converts its logical block number to a sector.
                    GenericPartitionMap pm = lvd.PartitionMaps[fileSetDescriptorLocation.ExtentLocation.PartitionReferenceNumber];
                    PartitionDescriptor partition = pm.Partition;
                    uint fsdLocation = pm.TranslateAddress(fileSetDescriptorLocation.ExtentLocation.LogicalBlockNumber);

                    // Example: a 4096-byte extent with 2048-byte sectors gives 2 sectors, each
                    // checked as a possible file set descriptor.
                    UInt16 numSectors = (UInt16)((UInt64)fileSetDescriptorLocation.Length / (UInt32)sectorSize);
                    Byte[] rawFSD = new Byte[numSectors * sectorSize];

                    Read(fsdLocation, numSectors, rawFSD, 0);

                    for (Int32 index = 0; index < numSectors; index++)
                    {
                        FileSetDescriptor fileSetDescriptor = new FileSetDescriptor(rawFSD, sectorSize * index);

                        // Sectors with a valid tag of another type are skipped. A sector whose tag
                        // is not valid goes on to the IsValid check, and a throw there makes the
                        // whole method return null.
                        if (fileSetDescriptor.DescriptorTag.IsValid
                            && fileSetDescriptor.DescriptorTag.Identifier != eTagId.TAGID_FILE_SET_DESCRIPTOR)
                            continue;

                        if (!fileSetDescriptor.IsValid)
                            throw new InvalidDataException("Failed to read File Set Descriptor");

                        //parse root directory
                        UDFFile root = new UDFFile(this, lvd, fileSetDescriptor.RootDirectoryICB.ExtentLocation, null);

                        // The root ICB must describe a directory, or the sequence is rejected.
                        if (root.FileEntry.IcbTag.FileType != eFileType.ICB_TYPE_DIRECTORY)
                            throw new InvalidDataException("Failed to find Root Directory");

                        rootList.Add(root);
                    }
                }
            }
            catch (Exception)
            {
                // Discards any roots already collected, which lets ReadDiskInfo fall back to the
                // reserve sequence.
                return null;
            }

            if (rootList.Count == 0)
                return null;

            return rootList;
        }

        /// <summary>
        /// Reads descriptors one sector at a time from VolumeRecognitionArea until one has an
        /// unknown id or cannot be parsed. BEA01 opens an extended area, TEA01 closes it, and a
        /// second BEA01 while one is open gives Unknown. NSR02 or NSR03 seen inside an open area
        /// sets the format, and a later one overrides an earlier one. Example: BEA01, NSR03, TEA01,
        /// then a blank sector gives v2_5.
        /// </summary>
        internal UDFFormat RecognizeDisс()
        {
            UDFFormat format = UDFFormat.Unknown;
            Byte[] rawSector = new Byte[this.SectorSize];
            vrs_type id;
            Boolean bea = false;
            VolumeStructureDescriptor volumeStructureDescriptor = new VolumeStructureDescriptor();
            UInt32 volumeRecognitionArea = this.VolumeRecognitionArea;

            // There is no fixed limit; the loop ends only on an unknown id or a parse exception.
            // Exceptions from Read itself are outside the try and reach the caller.
            for (; ; volumeRecognitionArea++)
            {
                Read(volumeRecognitionArea, 1, rawSector, 0);
                
                try
                {
                    volumeStructureDescriptor.SetRawData(rawSector);
                    id = volumeStructureDescriptor.Id;

                    if (id == vrs_type.eVRSUnknown)
                        break;
                }
                catch (Exception)
                {
                    break;
                }

                switch (volumeStructureDescriptor.Id)
                {
                    case vrs_type.eBEA01: 
                        if (bea)
                            return UDFFormat.Unknown;
                        bea = true;
                        break;

                    case vrs_type.eTEA01: 
                        bea = false; 
                        break;

                    case vrs_type.eNSR02:
                        if (bea) format = UDFFormat.v2_0; 
                        break;

                    case vrs_type.eNSR03:
                        if (bea) format = UDFFormat.v2_5; 
                        break;
                }
            }

            return format;
        }

        /// <summary>
        /// Tries the candidate sectors in order and returns the first valid anchor pointer, or null
        /// if none is valid.
        /// </summary>
        internal AnchorVolumeDescriptorPointer FindAnchorPointer()
        {
            AnchorVolumeDescriptorPointer anchorVolumeDescriptorPointer 
                                                = new AnchorVolumeDescriptorPointer();

            Byte[] rawSector = new Byte[this.SectorSize];

            // Example: with sectorCount 100000 the sectors tried are 256, 99999, 99743 and 512.
            UInt32[] locations = new UInt32[]
                                { 
                                    256, 
                                    sectorCount - 1, 
                                    (sectorCount - 1) - 256,
                                    512 
                                };

            foreach (UInt32 location in locations)
            {
                rawSector.Initialize();
                Read(location, 1, rawSector, 0);
                anchorVolumeDescriptorPointer.SetRawData(rawSector);
                if (anchorVolumeDescriptorPointer.IsValid)
                    return anchorVolumeDescriptorPointer;
            }

            return null;
        }

        /// <summary>
        /// Reads one logical block at the translated address and parses it as a FileEntry, then as
        /// an ExtendedFileEntry if that is not valid; throws if neither is valid.
        /// </summary>
        internal FileEntry ReadFileEntry(lb_addr icb, LogicalVolumeDescriptor volume)
        {
            GenericPartitionMap gpm = volume.PartitionMaps[icb.PartitionReferenceNumber];
            uint location = gpm.TranslateAddress(icb.LogicalBlockNumber);
            // Buffer holds one logical block, matching the SectorInBlock sectors read, e.g. 2048
            // bytes for one sector.
            Byte[] rawFileEntry = new Byte[volume.LogicalBlockSize];

            Read(location, (UInt16)volume.SectorInBlock, rawFileEntry, 0);

            FileEntry fileEntry = new FileEntry(icb, rawFileEntry);

            if (!fileEntry.IsValid)
                fileEntry = new ExtendedFileEntry(icb, rawFileEntry);

            if (!fileEntry.IsValid)
                throw new InvalidDataException("Failed to read File Entry");
            
            return fileEntry;
        }

        /// <summary>
        /// Splits a request into transfers of at most 64 MiB. With 2048-byte sectors,
        /// sectorsPerTransfer is 32768. Example: 40000 sectors need 2 transfers, 32768 sectors at
        /// offset and then 7232 sectors at offset + 64 MiB, with lba moved on by 32768 between
        /// them. The data buffer must hold numSectors × SectorSize bytes from offset.
        /// </summary>
        public void Read(UInt32 lba, UInt16 numSectors, Byte[] data, int offset)
        {
            const int maxTransferLength = 64 * 1024 * 1024; // 64mb

            UInt16 sectorsPerTransfer = (UInt16)(maxTransferLength / this.SectorSize);
            int numTransfers = numSectors / sectorsPerTransfer;

            // Rounds the transfer count up when the sectors do not divide evenly.
            if ((numTransfers * sectorsPerTransfer) != numSectors)
                numTransfers++;

            int remainDataLength = data.Length - offset;
            
            for (int  index = 0; index < numTransfers; index++, remainDataLength -= maxTransferLength, numSectors -= sectorsPerTransfer)
            {
                UInt16 sectors = (numSectors > sectorsPerTransfer) ?
                                    sectorsPerTransfer : numSectors;
                drive.Read(lba,
                    sectors,
                    (UInt32)(sectors * this.SectorSize),
                    data,
                    (offset + index * maxTransferLength),
                    this.defaultTimeout);
                lba += sectors;
            }

        }

        /// <summary>
        /// Passes the unmanaged buffer straight to the drive as a single request with the default
        /// timeout.
        /// </summary>
        internal void FastRead(UInt32 lba, UInt16 numSectors, UInt32 transferLength, IntPtr data, Int32 offset)
        {
            drive.FastRead(lba, numSectors, transferLength, data, offset, this.defaultTimeout);
        }

        /// <summary>
        /// Strips a drive prefix such as "D:\" when the colon is at index 1, then matches each path
        /// segment case-insensitively against the current directory's items. Example:
        /// "D:\Docs\a.txt" becomes the segments DOCS and A.TXT. A segment under a non-directory or
        /// a missing name throws FileNotFoundException, and an empty path returns the root.
        /// </summary>
        public UDFFile OpenFile(String fileName)
        {
            // c:\file.fil -> file.fil
            if (fileName.IndexOf(':') == 1)
                fileName = fileName.Remove(0, 3);

            UDFFile file = this.RootDirectory;

            String[] list = fileName.ToUpper().Split(UDFFile.PathDelimiters, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (String item in list)
            {
                if (!file.IsDirectory)
                    throw new FileNotFoundException();

                FileIdentifierDescriptor fileIdentifierDescriptor = null;

                foreach (FileIdentifierDescriptor child in file.Items)
                {
                    if (child.FileIdentifier.ToUpper() == item)
                    {
                        fileIdentifierDescriptor = child;
                        break;
                    }
                }

                if (fileIdentifierDescriptor == null)
                    throw new FileNotFoundException();

                file = new UDFFile(this, file.Volume, fileIdentifierDescriptor.Icb.ExtentLocation, fileIdentifierDescriptor);
            }

            return file;
        }

        /// <summary>
        /// Follows the same walk as OpenFile but returns false when a name is missing; it still
        /// throws FileNotFoundException when a non-final segment is a file.
        /// </summary>
        public Boolean FileOrFolderExists(String fileName)
        {
            // c:\file.fil -> file.fil
            if (fileName.IndexOf(':') == 1)
                fileName = fileName.Remove(0, 3);

            UDFFile file = this.RootDirectory;

            String[] list = fileName.ToUpper().Split(UDFFile.PathDelimiters, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (String item in list)
            {
                if (!file.IsDirectory)
                    throw new FileNotFoundException();

                FileIdentifierDescriptor fileIdentifierDescriptor = null;

                foreach (FileIdentifierDescriptor child in file.Items)
                {
                    if (child.FileIdentifier.ToUpper() == item)
                    {
                        fileIdentifierDescriptor = child;
                        break;
                    }
                }

                if (fileIdentifierDescriptor == null)
                    return false;

                file = new UDFFile(this, file.Volume, fileIdentifierDescriptor.Icb.ExtentLocation, fileIdentifierDescriptor);
            }

            return true;
        }

        /// <summary>
        /// Finds the VAT at the last recorded address of the last track when that address is marked
        /// valid, otherwise at the last sector. The entry there must be a FileEntry or
        /// ExtendedFileEntry of type ICB_TYPE_CUSTOM_START. Its header fields are then read in
        /// fixed order through a stream, followed by one 32-bit entry per remaining 4 bytes.
        /// </summary>
        internal Vat ReadVAT(GenericPartitionMap partition)
        {
            Vat vat = new Vat();

            uint vatLocation;
            if(this.lastTrackInfo != null && this.lastTrackInfo.LRA_V)
                vatLocation = this.lastTrackInfo.LastRecordedAddress;
            else
                vatLocation = (uint)this.SectorCount - 1;

            uint sectorSize = this.SectorSize;
            Byte[] rawFileEntry = new Byte[sectorSize];

            Read(vatLocation, 1, rawFileEntry, 0);

            FileEntry fileEntry = new FileEntry(null, rawFileEntry);

            if (!fileEntry.IsValid)
            {
                fileEntry = new ExtendedFileEntry(null, rawFileEntry);

                if (!fileEntry.IsValid)
                    throw new InvalidDataException("Failed to read VAT");
            }

            if (fileEntry.IcbTag.FileType != eFileType.ICB_TYPE_CUSTOM_START)
                throw new InvalidDataException("Failed to read VAT");

            // The file is built from the entry already read, bound to the given partition, so its
            // data is read through that partition map.
            UDFFile vatFile = new UDFFile(this, partition.LogicalVolume, partition, fileEntry);

            UDFInputStream udfInputStream = new UDFInputStream(this, vatFile, null);

            Byte[] buffer = new Byte[4];

            udfInputStream.Read(buffer, 0, 2);
            UInt16 lengthHeader = UDF.ToUInt16(buffer, 0);

            udfInputStream.Read(buffer, 0, 2);
            UInt16 lengthImpUse = UDF.ToUInt16(buffer, 0);

            Byte[] identifier = new Byte[128];
            udfInputStream.Read(identifier, 0, identifier.Length);

            vat.LogicalVolumeIdentifier = UDF.GetString(identifier, 0, identifier.Length);

            udfInputStream.Read(buffer, 0, 4);
            vat.PreviousVatIcb = UDF.ToUInt32(buffer, 0);

            udfInputStream.Read(buffer, 0, 4);
            vat.NumberOfFiles = UDF.ToUInt32(buffer, 0);

            udfInputStream.Read(buffer, 0, 4);
            vat.NumberOfDirectories = UDF.ToUInt32(buffer, 0);

            udfInputStream.Read(buffer, 0, 2);
            vat.MinimumUdfReadRevision = UDF.ToUInt16(buffer, 0);

            udfInputStream.Read(buffer, 0, 2);
            vat.MinimumUdfWriteRevision = UDF.ToUInt16(buffer, 0);

            udfInputStream.Read(buffer, 0, 2);
            vat.MaximumUdfWriteRevision = UDF.ToUInt16(buffer, 0);

            // Skips two bytes between the maximum write revision and the implementation use area.
            udfInputStream.Position += 2;

            vat.ImplementationUse = new Byte[lengthImpUse];
            udfInputStream.Read(vat.ImplementationUse, 0, lengthImpUse);

            // Entries start at the offset given by the header length, however much of the header
            // was read above.
            udfInputStream.Seek(lengthHeader, SeekOrigin.Begin);

            long byteCount = udfInputStream.Length;
            // The VAT length must be at least the header length and no more than the size of the
            // disc.
            if (byteCount < lengthHeader || byteCount > (long)this.sectorCount * sectorSize)
                throw new InvalidDataException("Failed to read VAT");

            // Example: length 1176 with a 152-byte header gives (1176 - 152) / 4 = 256 entries.
            int entriesCount = (int)((byteCount - lengthHeader) / 4);
            uint[] destinations = new uint[entriesCount];

            for (int index = 0; index < entriesCount; index++)
            {
                udfInputStream.Read(buffer, 0, 4);
                destinations[index] = UDF.ToUInt32(buffer, 0);
            }

            vat.Entries = destinations;

            return vat;
        }
    }
}
