/*
 * Byte-backed allocation descriptor kinds 0 to 3; these fit within
 * eICBFlags.AllocationDescriptorType's mask 7.
 */
namespace ValleTec.UDF.Base
{
  public enum eAllocatorDescriptorType : byte
  {
    Short,
    Long,
    Extended,
    Embedded,
  }
}
