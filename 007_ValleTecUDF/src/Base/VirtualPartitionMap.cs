using System;

namespace ValleTec.UDF.Base
{
	/// <summary>
	/// Virtual Partition Map (UDF 2.2.8): a logical block number indexes the Virtual Allocation
	/// Table, whose entry is the block in the physical partition.
	/// </summary>
	internal class VirtualPartitionMap : PartitionMap2
	{
		private Vat vat;

		internal VirtualPartitionMap(byte[] data, int offset)
			: base(data, offset)
		{
		}

		internal override uint TranslateAddress(uint lba)
		{
			return base.TranslateAddress(VAT.Entries[lba]);
		}

		internal Vat VAT
		{
			get
			{
				return vat;
			}
			set
			{
				vat = value;
			}
		}
	}
}
