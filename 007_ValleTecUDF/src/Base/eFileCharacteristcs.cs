/*
 * Combinable file characteristic bits; for example, an existing directory is 1 | 2 = 3.
 */
using System;

namespace ValleTec.UDF.Base
{
  [Flags]
  public enum eFileCharacteristcs
  {
    UDF_FILE_EXISTS = 1,
    UDF_FILE_DIRECTORY = 2,
    UDF_FILE_DELETED = 4,
    UDF_FILE_PARENT = 8, // 0x00000008
    UDF_FILE_METADATA = 16, // 0x00000010
  }
}
