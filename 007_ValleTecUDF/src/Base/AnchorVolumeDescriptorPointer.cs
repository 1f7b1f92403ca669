/*
 * Wraps an anchor volume descriptor pointer. After the shared 16-byte tag, two 8-byte extent_ad
 * records at offsets 16 and 24 describe the main and reserve volume descriptor sequences. The
 * child views share the parent's buffer, so each SetRawData call moves them together.
 */
namespace ValleTec.UDF.Base
{
	internal class AnchorVolumeDescriptorPointer : Descriptor
	{
		protected extent_ad mainVolumeDescriptorSequenceExtent = new extent_ad();
		protected extent_ad reserveVolumeDescriptorSequenceExtent = new extent_ad();

		internal AnchorVolumeDescriptorPointer(byte[] data, int offset)
			: base(data, offset)
		{
			expectedTagId = eTagId.TAGID_ANCHOR_VOLUME_DESCRIPTOR_POINTER;
		}

		internal AnchorVolumeDescriptorPointer(byte[] data)
			: this(data, 0)
		{
		}

		internal AnchorVolumeDescriptorPointer()
			: this(null, 0)
		{
		}

		/// <summary>
		/// Runs after the base call so the tag is placed first; a null buffer clears both extents
		/// rather than pointing them at offsets into nothing.
		/// </summary>
		internal override void SetRawData(byte[] data, int offset)
		{
			base.SetRawData(data, offset);
			if (data != null)
			{
				mainVolumeDescriptorSequenceExtent.SetRawData(data, offset + 16);
				reserveVolumeDescriptorSequenceExtent.SetRawData(data, offset + 24);
			}
			else
			{
				mainVolumeDescriptorSequenceExtent.SetRawData(null);
				reserveVolumeDescriptorSequenceExtent.SetRawData(null);
			}
		}

		internal extent_ad MainVolumeDescriptorSequenceExtent
		{
			get
			{
				return mainVolumeDescriptorSequenceExtent;
			}
		}

		internal extent_ad ReserveVolumeDescriptorSequenceExtent
		{
			get
			{
				return reserveVolumeDescriptorSequenceExtent;
			}
		}
	}
}
