using System;

namespace ValleTec.UDF.Base
{
  [Flags]
  public enum eICBFlags : ushort
  {
    /// <summary>
    /// This is a three-bit mask, not a single flag. Read it as flags &amp;
    /// AllocationDescriptorType. Every other member is a single bit from 8 upward.
    /// </summary>
    AllocationDescriptorType = 7,
    DirectorySorting = 8,
    NonRelocatable = 16, // 0x0010
    Archive = 32, // 0x0020
    Setuid = 64, // 0x0040
    Setgid = 128, // 0x0080
    Sticky = 256, // 0x0100
    Contiguous = 512, // 0x0200
    System = 1024, // 0x0400
    Transformed = 2048, // 0x0800
    Multiversions = 4096, // 0x1000
    Stream = 8192, // 0x2000
  }
}
