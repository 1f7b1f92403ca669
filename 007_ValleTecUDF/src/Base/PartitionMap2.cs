using System;

namespace ValleTec.UDF.Base
{
	/// <summary>
	/// Type 2 Partition Map (ECMA-167 3/10.7.3) as UDF 2.2.8-2.2.10 lays it out: the partition type
	/// identifier names the kind (virtual, sparable, metadata).
	/// </summary>
	internal class PartitionMap2 : GenericPartitionMap
	{
		protected EntityID partitionTypeIdentifier = new EntityID();

		internal PartitionMap2(byte[] data, int offset)
			: base(data, offset)
		{
		}

		internal override void SetRawData(byte[] data, int offset)
		{
			base.SetRawData(data, offset);
			if (data != null)
			{
				partitionTypeIdentifier.SetRawData(data, offset + 4);
			}
			else
			{
				partitionTypeIdentifier.SetRawData(null);
			}
		}

		internal EntityID PartitionTypeIdentifier
		{
			get
			{
				return partitionTypeIdentifier;
			}
		}

		internal UInt16 PartitionNumber
		{
			get
			{
				return GetUInt16(38);
			}
		}
	}
}
