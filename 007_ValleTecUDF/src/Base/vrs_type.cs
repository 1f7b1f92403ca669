namespace ValleTec.UDF.Base
{
  /// <summary>
  /// Volume Recognition Info.
  /// </summary>
  public enum vrs_type
  {
    /// <summary>
    /// -1 marks an unrecognized entry. The known kinds start at zero.
    /// </summary>
    eVRSUnknown = -1, // 0xFFFFFFFF
    eBEA01 = 0,
    eBOOT2 = 1,
    eCD001 = 2,
    eCDW02 = 3,
    eNSR02 = 4,
    eNSR03 = 5,
    eTEA01 = 6,
  }
}
