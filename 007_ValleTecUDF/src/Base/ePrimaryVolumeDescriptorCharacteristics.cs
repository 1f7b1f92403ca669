/*
 * Volume descriptor characteristics are ushort-backed, and only bit 0 is named.
 */
using System;

namespace ValleTec.UDF.Base
{
  [Flags]
  public enum ePrimaryVolumeDescriptorCharacteristics : ushort
  {
    VolumeSetIdentification = 1,
  }
}
