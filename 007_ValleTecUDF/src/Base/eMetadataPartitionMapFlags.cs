/*
 * Metadata partition map flags have a single bit; 0 means duplicate metadata is unset.
 */
using System;

namespace ValleTec.UDF.Base
{
  [Flags]
  public enum eMetadataPartitionMapFlags
  {
    DuplicateMetadata = 1,
  }
}
