namespace ValleTec.UDF.Base
{
  /// <summary>
  /// Record display attributes.
  /// </summary>
  public enum RecordDisplayAttributes : byte
  {
    /// <summary>
    /// Values run from 0 to 3 in declaration order, and a raw byte outside that range still casts
    /// without error.
    /// </summary>
    NotSpecified,
    CharacterImaging1,
    CharacterImaging2,
    CharacterImaging3,
  }
}
