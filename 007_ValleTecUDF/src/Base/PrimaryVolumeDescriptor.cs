using System;
using System.Collections.Generic;

namespace ValleTec.UDF.Base
{
	/// <summary>
	/// Primary Volume Descriptor (ECMA-167 3/10.1). Two descriptors with the same volume identifier,
	/// volume set identifier and descriptor character set describe the same volume.
	/// </summary>
	internal class PrimaryVolumeDescriptor : Descriptor, IComparer<PrimaryVolumeDescriptor>
	{
		protected charspec descriptorCharacterSet = new charspec();

		int IComparer<PrimaryVolumeDescriptor>.Compare(PrimaryVolumeDescriptor x, PrimaryVolumeDescriptor y)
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

			int c = x.VolumeIdentifier.CompareTo(y.VolumeIdentifier);
			if (c != 0)
			{
				return c;
			}

			c = x.VolumeSetIdentifier.CompareTo(y.VolumeSetIdentifier);
			if (c != 0)
			{
				return c;
			}

			return ((IComparer<charspec>)x.DescriptorCharacterSet).Compare(x.DescriptorCharacterSet, y.DescriptorCharacterSet);
		}

		internal PrimaryVolumeDescriptor(byte[] data, int offset)
			: base(data, offset)
		{
			expectedTagId = eTagId.TAGID_PRIMARY_VOLUME_DESCRIPTOR;
		}

		internal PrimaryVolumeDescriptor(byte[] data)
			: this(data, 0)
		{
		}

		internal PrimaryVolumeDescriptor()
			: this(null, 0)
		{
		}

		internal override void SetRawData(byte[] data, int offset)
		{
			base.SetRawData(data, offset);
			if (data != null)
			{
				descriptorCharacterSet.SetRawData(data, offset + 200);
			}
			else
			{
				descriptorCharacterSet.SetRawData(null);
			}
		}

		internal UInt32 VolumeDescriptorSequenceNumber
		{
			get
			{
				return GetUInt32(16);
			}
		}

		internal String VolumeIdentifier
		{
			get
			{
				return GetString(24, 32);
			}
		}

		internal String VolumeSetIdentifier
		{
			get
			{
				return GetString(72, 128);
			}
		}

		internal charspec DescriptorCharacterSet
		{
			get
			{
				return descriptorCharacterSet;
			}
		}
	}
}
