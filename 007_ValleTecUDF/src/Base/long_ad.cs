using System;

namespace ValleTec.UDF.Base
{
	/// <summary>
	/// Long allocation descriptor (ECMA-167 4/14.14.2): an extent with its own partition reference.
	/// </summary>
	internal class long_ad : ad
	{
		protected lb_addr extentLocation = new lb_addr();

		internal long_ad(byte[] data, int offset)
			: base(data, offset)
		{
		}

		internal long_ad(byte[] data)
			: base(data)
		{
		}

		internal long_ad()
		{
		}

		internal override void SetRawData(byte[] data, int offset)
		{
			base.SetRawData(data, offset);
			if (data != null)
			{
				extentLocation.SetRawData(data, offset + 4);
			}
			else
			{
				extentLocation.SetRawData(null);
			}
		}

		internal override void SetPartitionMap(GenericPartitionMap currentPartitionMap, LogicalVolumeDescriptor volume)
		{
			PartitionMap = volume.PartitionMaps[ExtentLocation.PartitionReferenceNumber];
		}

		internal override uint Length
		{
			get
			{
				return UInt32.MaxValue >> 2 & GetUInt32(0);
			}
		}

		internal override ExtentType Type
		{
			get
			{
				return (ExtentType)(byte)(GetUInt32(0) >> 30);
			}
		}

		internal lb_addr ExtentLocation
		{
			get
			{
				return extentLocation;
			}
		}

		internal override uint Position
		{
			get
			{
				return ExtentLocation.LogicalBlockNumber;
			}
		}

		internal override uint ObjectSize
		{
			get
			{
				return 16;
			}
		}
	}
}
