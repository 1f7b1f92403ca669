/*
 * Byte-backed extent kinds with implicit values 0 to 3, in declaration order.
 */
namespace ValleTec.UDF.Base
{
  public enum ExtentType : byte
  {
    RecordedAndAllocated,
    NotRecordedButAllocated,
    NotRecordedNotAllocated,
    Continuation,
  }
}
