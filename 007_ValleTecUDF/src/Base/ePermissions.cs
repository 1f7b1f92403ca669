using System;

namespace ValleTec.UDF.Base
{
  [Flags]
  public enum ePermissions : uint
  {
    /// <summary>
    /// The values are consecutive integers from 0 to 14, one per permission, and OtherExecute
    /// equals zero. Testing OtherExecute with HasFlag is always true.
    /// </summary>
    OtherExecute = 0,
    OtherWrite = 1,
    OtherRead = 2,
    OtherAttriibute = 3,
    OtherDelete = 4,
    GroupExecute = 5,
    GroupWrite = 6,
    GroupRead = 7,
    GroupAttriibute = 8,
    GroupDelete = 9,
    OwnerExecute = 10, // 0x0000000A
    OwnerWrite = 11, // 0x0000000B
    OwnerRead = 12, // 0x0000000C
    OwnerAttriibute = 13, // 0x0000000D
    OwnerDelete = 14, // 0x0000000E
  }
}
