using System;

namespace ValleTec.UDF.Base
{
	/// <summary>
	/// Type 1 Partition Map (ECMA-167 3/10.7.2): logical blocks map straight onto the partition.
	/// </summary>
	internal class PartitionMap1 : GenericPartitionMap
	{
		internal PartitionMap1(byte[] data, int offset)
			: base(data, offset)
		{
		}

		internal UInt16 PartitionNumber
		{
			get
			{
				return GetUInt16(4);
			}
		}
	}
}
