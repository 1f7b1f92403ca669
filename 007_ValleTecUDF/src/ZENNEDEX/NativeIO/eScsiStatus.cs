namespace ZENNEDEX.NativeIO
{
  /// <summary>
  /// One byte wide, so a raw status byte casts straight to this enum. Values with no member still
  /// cast without error.
  /// </summary>
  public enum eScsiStatus : byte
  {
    Good = 0,
    CheckCondition = 2,
    ConditionMet = 4,
    Busy = 8,
    Intermediate = 16, // 0x10
    IntermediateConditionMet = 20, // 0x14
    /// <summary>
    /// Some member names here spell C with a non-Latin letter, so typing them with Latin letters
    /// will not resolve.
    /// </summary>
    ReservationСonflict = 24, // 0x18
    СommandTerminated = 34, // 0x22
    QueueFull = 40, // 0x28
    ACAСctive = 48, // 0x30
    TaskAborted = 64, // 0x40
  }
}
