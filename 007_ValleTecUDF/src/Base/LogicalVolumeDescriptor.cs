/*
 * Parses a UDF Logical Volume Descriptor from a raw byte buffer. SetRawData points fixed-offset
 * sub-structures (character set, domain and implementation identifiers, integrity extent, file set
 * location) at slices of that buffer, while scalar fields are read on demand through base-class
 * getters. PopulatePartitions can only do useful work after raw data is set. It walks the
 * variable-length partition map table, links each recognised map to its partition descriptor and
 * to this volume, then loads metadata or a sparing table through the supplied sector reader.
 * Descriptors can also be ordered by identifier, then by character set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ValleTec.UDF.Base
{
	/// <summary>
	/// Logical Volume Descriptor.
	/// This class represents a Logical Volume Descriptor, defined in UDF 2.60 spec, section 2.2.4.
	/// </summary>
	internal class LogicalVolumeDescriptor : Descriptor, IComparer<LogicalVolumeDescriptor>
	{

		/// <summary>
		/// Null descriptors, and those without raw data, sort before ones that have data, and two
		/// such empty descriptors compare equal. Real descriptors are ordered by volume identifier
		/// first and by character set only on a tie.
		/// </summary>
		int IComparer<LogicalVolumeDescriptor>.Compare(LogicalVolumeDescriptor x, LogicalVolumeDescriptor y)
		{
			if (object.ReferenceEquals(x, y))
			{
				return 0;
			}
			else if (x == null)
			{
				return -1;
			}
			else if (y == null)
			{
				return 1;
			}
			else if (x.raw == null && y.raw == null)
			{
				return 0;
			}
			else if (x.raw == null)
			{
				return -1;
			}
			else if (y.raw == null)
			{
				return 1;
			}
			else // -> We have real data to compare
			{
				// Compare logical volume identifiers
				int c = x.LogicalVolumeIdentifier.CompareTo(y.LogicalVolumeIdentifier);
				if (c != 0)
				{
					return c;
				}

				// Compare descriptor character sets
				c = ((IComparer<charspec>)x.DescriptorCharacterSet).Compare(x.DescriptorCharacterSet, y.DescriptorCharacterSet);
				return c;
			}
		}
		#region Fields
		protected charspec descriptorCharacterSet = new charspec();

		protected EntityID domainIdentifier = new EntityID();

		protected EntityID implementationIdentifier = new EntityID();

		protected extent_ad integritySequenceExtent = new extent_ad();

		protected long_ad fileSetDescriptorLocation = new long_ad();

		private GenericPartitionMap[] partitionMaps;

		private uint sectorInBlock;
		#endregion

		#region Constructors
		internal LogicalVolumeDescriptor(byte[] data, int offset)
			: base(data, offset)
		{
			this.expectedTagId = eTagId.TAGID_LOGICAL_VOLUME_DESCRIPTOR;
		}

		internal LogicalVolumeDescriptor(byte[] data) : this(data, 0) { }

		internal LogicalVolumeDescriptor() : this(null, 0) { }
		#endregion

		#region Methods
		internal override void SetRawData(byte[] data, int offset)
		{
			base.SetRawData(data, offset);
			if (data != null)
			{
				// Offsets are relative to the descriptor start. The file set location reads the
				// same 16 bytes at 248 that LogicalVolumeContentsUse exposes.
				descriptorCharacterSet.SetRawData(data, offset + 20);
				domainIdentifier.SetRawData(data, offset + 216);
				implementationIdentifier.SetRawData(data, offset + 272);
				integritySequenceExtent.SetRawData(data, offset + 432);
				fileSetDescriptorLocation.SetRawData(data, offset + 248);
				// This is the number of 2048-byte sectors per logical block. For example, a
				// 2048-byte block gives 1 and a 4096-byte block gives 2.
				this.SectorInBlock = LogicalBlockSize / 2048;
			}
			else
			{
				// With null data the sub-structures are cleared, but SectorInBlock keeps whatever
				// value it had before.
				descriptorCharacterSet.SetRawData(null);
				domainIdentifier.SetRawData(null);
				implementationIdentifier.SetRawData(null);
				integritySequenceExtent.SetRawData(null);
				fileSetDescriptorLocation.SetRawData(null);
			}
		}

		/// <summary>
		/// Raw data must already be set, otherwise the map array ends up empty. Every partition
		/// number found in a map must be a key in list, or the dictionary indexer throws
		/// KeyNotFoundException.
		/// </summary>
		internal void PopulatePartitions(Dictionary<ushort, PartitionDescriptor> list, ReadSectorsDelegate reader)
		{
			List<GenericPartitionMap> maps = new List<GenericPartitionMap>();

			uint begin = 440;
			uint count = MapTableLength;
			// This one instance is reused only to read each map's type and length header before
			// the concrete map object is built.
			GenericPartitionMap gpm = new GenericPartitionMap();
			for (uint offset = 0; offset < count; )
			{
				uint addr = begin + offset;
				// The loop stops early if the 2-byte header would run past the buffer. It also
				// stops on a zero length, which would otherwise never advance offset, or on a map
				// that overruns the buffer.
				if (this.raw == null || (long)this.rawOffset + addr + 2 > this.raw.Length)
				{
					break;
				}
				gpm.SetRawData(this.raw, (int)(this.rawOffset + addr));
				PartitionMapType pmt = gpm.PartitionMapType;
				byte length = gpm.PartitionMapLength;
				if (length == 0 || (long)this.rawOffset + addr + length > this.raw.Length)
				{
					break;
				}
				// Offset is advanced before the switch, so every branch, unknown types included,
				// moves to the next map.
				offset += length;//--------------iteration step-------^^^^^^^^^^
				switch (pmt)
				{
					case PartitionMapType.Type1:
						PartitionMap1 pm1 = new PartitionMap1(this.raw, (int)(this.rawOffset + addr));
						ushort pNum = pm1.PartitionNumber;
						pm1.Partition = list[pNum];
						pm1.LogicalVolume = this;
						maps.Add(pm1);
						break;
					case PartitionMapType.Type2:
						VirtualPartitionMap vpm = new VirtualPartitionMap(this.raw, (int)(this.rawOffset + addr));
						EntityID eid = vpm.PartitionTypeIdentifier;
						string id = eid.Identifier;
						// Type 2 maps are told apart by the identifier string of their partition
						// type EntityID.
						switch (id)
						{
							case "*UDF Virtual Partition":
								pNum = vpm.PartitionNumber;
								vpm.Partition = list[pNum];
								vpm.LogicalVolume = this;
								maps.Add(vpm);
								break;
							case "*UDF Sparable Partition":
								SparablePartitionMap spm = new SparablePartitionMap(this.raw, (int)(this.rawOffset + addr));
								pNum = spm.PartitionNumber;
								spm.Partition = list[pNum];
								spm.LogicalVolume = this;
								maps.Add(spm);
								break;
							case "*UDF Metadata Partition":
								MetadataPartitionMap mpm = new MetadataPartitionMap(this.raw, (int)(this.rawOffset + addr));
								pNum = mpm.PartitionNumber;
								mpm.Partition = list[pNum];
								mpm.LogicalVolume = this;
								maps.Add(mpm);
								break;
							default:
								// A null entry stands for an unrecognised map, so each later map
								// stays at the index matching its position in the table.
								maps.Add(null);
								break;
						}
						break;
					default:
						maps.Add(null);
						break;
				}
				// continue with for::iteration step
			}

			this.PartitionMaps = maps.ToArray();

			// Metadata and sparing tables are loaded only after the complete PartitionMaps array
			// has been assigned.
			foreach (var pm in this.PartitionMaps)
			{
				if (pm != null)
				{
					MetadataPartitionMap mpm = pm as MetadataPartitionMap;
					if (mpm != null)
					{
						mpm.ReadMetadata(this, reader);
					}
					else
					{
						SparablePartitionMap spm = pm as SparablePartitionMap;
						if (spm != null)
						{
							// find and read sparing table v
							SparingTable st = null;
							// Sector size times the sector count must cover the sparing table. For
							// example, a 4096-byte block with SectorInBlock 2 gives 2048-byte
							// sectors. A 3000-byte table then gives 3000/2048 = 1, which is
							// rounded up to 2 sectors, so the buffer is 4096 bytes.
							uint sectorSize = this.LogicalBlockSize / this.SectorInBlock;
							uint raw2readSize = spm.SizeOfEachSparingTable;
							uint blocks2readSize = raw2readSize / sectorSize;
							if (blocks2readSize * sectorSize != raw2readSize)
							{
								blocks2readSize++;
							}
							uint raw2readSize2 = blocks2readSize * sectorSize;
							ushort sectors2readCount = (ushort)(raw2readSize2 / sectorSize);
							byte[] raw2read = new byte[raw2readSize2];

							// Each recorded copy is tried in order, and the first one that both
							// reads and parses wins. If every copy fails, st stays null.
							foreach (var loc in spm.LocationsOfSparingTables)
							{
								try
								{
									reader(loc, sectors2readCount, raw2read, 0);
									st = new SparingTable(raw2read);
								}
								catch (Exception)
								{
									continue;
								}
								break;
							}

							spm.EffectiveSparingTable = st;
							// find and read sparing table ^
						}
					}
				}
			}
		}
		#endregion

		#region Properties

		internal uint VolumeDescriptorSequenceNumber { get { return this.GetUInt32(16); } }

		#region Character Set
		internal charspec DescriptorCharacterSet { get { return descriptorCharacterSet; } }
		#endregion
		internal string LogicalVolumeIdentifier { get { return this.GetString(84, 128); } }
		internal uint LogicalBlockSize { get { return this.GetUInt32(212); } }

		#region Domain Identifier
		internal EntityID DomainIdentifier { get { return domainIdentifier; } }
		#endregion

		// 248
		internal ArraySegment<byte> LogicalVolumeContentsUse { get { return this.GetArraySegment(248, 16); } }
		// 264
		internal uint MapTableLength { get { return this.GetUInt32(264); } }
		// 268
		internal uint NumberOfPartitionMaps { get { return this.GetUInt32(268); } }

		#region Implementation Identifier
		internal EntityID ImplementationIdentifier { get { return implementationIdentifier; } }
		#endregion

		// 304
		internal ArraySegment<byte> ImplementationUse { get { return this.GetArraySegment(304, 128); } }
		// 432
		internal extent_ad IntegritySequenceExtent { get { return integritySequenceExtent; } }

		// 440
		internal ArraySegment<byte> RawPartitionMaps { get { return this.GetArraySegment(440, (int)this.MapTableLength); } }

		internal long_ad FileSetDescriptorLocation { get { return fileSetDescriptorLocation; } }
		#endregion

		internal GenericPartitionMap[] PartitionMaps
		{
			get { return partitionMaps; }
			set { partitionMaps = value; }
		}

		/// <summary>
		/// This value is set from LogicalBlockSize in SetRawData and is used as the divisor when
		/// sizing sparing table reads.
		/// </summary>
		internal uint SectorInBlock
		{
			get { return sectorInBlock; }
			set { sectorInBlock = value; }
		}
	}
}
