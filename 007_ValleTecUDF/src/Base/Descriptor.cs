/*
 * Base for the tagged descriptors. It keeps a tag view at the start of the raw buffer and an
 * expected tag id that each subclass sets, and IsValid needs both the id to match and the tag's
 * own check to pass.
 */
using System;

namespace ValleTec.UDF.Base
{
    public abstract class Descriptor : RawContainer
	{
		internal eTagId expectedTagId;
		/// <summary>
		/// Field initializers run before the base constructor, so this already exists when
		/// RawContainer's constructor calls the SetRawData override below.
		/// </summary>
		internal tag descriptorTag = new tag();

		internal Descriptor(byte[] data, int offset)
			: base(data, offset)
		{
		}

		internal Descriptor(byte[] data)
			: base(data)
		{
		}

		internal Descriptor()
		{
		}

		internal override void SetRawData(byte[] data, int offset)
		{
			base.SetRawData(data, offset);
			if (data != null)
			{
				descriptorTag.SetRawData(data, offset);
			}
			else
			{
				descriptorTag.SetRawData(null);
			}
		}

		internal tag DescriptorTag
		{
			get
			{
				return descriptorTag;
			}
		}

		internal virtual bool IsValid
		{
			get
			{
				// Any exception while reading the tag makes IsValid false instead of propagating.
				try
				{
					return (descriptorTag.Identifier == expectedTagId) && descriptorTag.IsValid;
				}
				catch (Exception)
				{
				}

				return false;
			}
		}
	}
}
