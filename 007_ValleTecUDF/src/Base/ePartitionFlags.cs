/*
 * Partition flags are ushort-backed; only bit 0 (Allocated) is named here.
 */
using System;

namespace ValleTec.UDF.Base
{
  [Flags]
  public enum ePartitionFlags : ushort
  {
    Allocated = 1,
  }
}
