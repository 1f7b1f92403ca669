namespace ValleTec.UDF.Base
{
  /// <summary>Partition map types.</summary>
  internal enum PartitionMapType : byte
  {
    /// <summary>Unspecified type or partition map has bit 6 (Metadata) set.</summary>
    Unspecified,
    /// <summary>Type 1.</summary>
    Type1,
    /// <summary>Type 2.</summary>
    Type2,
  }
}
