using System;

namespace ValleTec.UDF.Base
{
  [Flags]
  public enum ePermissions : uint
  {
    /// <summary>
    /// One bit per permission, bits 0 to 14 of the File Entry's Permissions field (ECMA-167 4/14.9.5).
    /// </summary>
    OtherExecute = 1, // 0x0001
    OtherWrite = 2, // 0x0002
    OtherRead = 4, // 0x0004
    OtherAttriibute = 8, // 0x0008
    OtherDelete = 16, // 0x0010
    GroupExecute = 32, // 0x0020
    GroupWrite = 64, // 0x0040
    GroupRead = 128, // 0x0080
    GroupAttriibute = 256, // 0x0100
    GroupDelete = 512, // 0x0200
    OwnerExecute = 1024, // 0x0400
    OwnerWrite = 2048, // 0x0800
    OwnerRead = 4096, // 0x1000
    OwnerAttriibute = 8192, // 0x2000
    OwnerDelete = 16384, // 0x4000
  }
}
