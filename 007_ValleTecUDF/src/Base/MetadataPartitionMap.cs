using System;
using System.Collections.Generic;
using System.IO;

namespace ValleTec.UDF.Base
{
	/// <summary>
	/// Metadata Partition Map (UDF 2.2.10): the logical blocks of the metadata partition are the
	/// blocks of the metadata file (or its mirror), which is recorded in the physical partition.
	/// </summary>
	internal class MetadataPartitionMap : PartitionMap2
	{
		private List<ad> metadataExtents;

		internal MetadataPartitionMap(byte[] data, int offset)
			: base(data, offset)
		{
		}

		/// <summary>
		/// Reads the allocation descriptors of the metadata file, or of its mirror when the file
		/// cannot be read.
		/// </summary>
		internal void ReadMetadata(LogicalVolumeDescriptor volume, ReadSectorsDelegate reader)
		{
			GenericPartitionMap physical = null;
			foreach (GenericPartitionMap map in volume.PartitionMaps)
			{
				PartitionMap1 pm1 = map as PartitionMap1;
				if (pm1 != null && pm1.PartitionNumber == PartitionNumber)
					physical = pm1;
			}

			if (physical == null)
				throw new InvalidDataException("Metadata partition has no physical partition");

			foreach (uint location in new uint[] { MetadataFileLocation, MetadataMirrorFileLocation })
			{
				try
				{
					byte[] rawFileEntry = new byte[volume.LogicalBlockSize];
					reader(physical.TranslateAddress(location), (UInt16)volume.SectorInBlock, rawFileEntry, 0);

					FileEntry fileEntry = new FileEntry(null, rawFileEntry);
					if (!fileEntry.IsValid)
						fileEntry = new ExtendedFileEntry(null, rawFileEntry);

					if (!fileEntry.IsValid)
						continue;

					List<ad> extents = fileEntry.ReadAllocationDescriptors(physical, volume, reader);
					if (extents == null)
						continue;

					metadataExtents = extents;
					return;
				}
				catch (Exception)
				{
				}
			}

			throw new InvalidDataException("Failed to read Metadata File");
		}

		internal override uint TranslateAddress(uint lba)
		{
			uint blockSize = LogicalVolume.LogicalBlockSize;
			foreach (ad extent in metadataExtents)
			{
				uint blocks = extent.Length / blockSize;
				if (lba < blocks)
					return extent.PartitionMap.TranslateAddress(extent.Position + lba);

				lba -= blocks;
			}

			throw new InvalidDataException("Block is outside the Metadata File");
		}

		internal UInt32 MetadataFileLocation
		{
			get
			{
				return GetUInt32(40);
			}
		}

		internal UInt32 MetadataMirrorFileLocation
		{
			get
			{
				return GetUInt32(44);
			}
		}
	}
}
