/*
 * ICB file type codes; most are named singly, while the START/END pairs bound byte ranges.
 */
namespace ValleTec.UDF.Base
{
  public enum eFileType
  {
    ICB_TYPE_UNSPECIFIED = 0,
    ICB_TYPE_UNALLOCATED_SPACE_ENTRY = 1,
    ICB_TYPE_PARTITION_INTEGRITY_ENTRY = 2,
    ICB_TYPE_INDIRECT_ENTRY = 3,
    ICB_TYPE_DIRECTORY = 4,
    ICB_TYPE_REGULAR_FILE = 5,
    ICB_TYPE_BLOCK_SPECIAL_DEVICE = 6,
    ICB_TYPE_CHARACTER_SPECIAL_DEVICE = 7,
    ICB_TYPE_EXTENDED_ATTRIBUTES_FILE = 8,
    ICB_TYPE_FIFO = 9,
    ICB_TYPE_ISSOCK = 10, // 0x0000000A
    ICB_TYPE_TERMINAL = 11, // 0x0000000B
    ICB_TYPE_SYMLINK = 12, // 0x0000000C
    ICB_TYPE_STREAM_DIRECTORY = 13, // 0x0000000D
    /// <summary>
    /// Values 15 to 246 have no names, so Enum.IsDefined returns false for them.
    /// </summary>
    ICB_TYPE_RESERVED_START = 14, // 0x0000000E
    ICB_TYPE_RESERVED_END = 247, // 0x000000F7
    ICB_TYPE_CUSTOM_START = 248, // 0x000000F8
    /// <summary>
    /// ICB_TYPE_VAT shares 248 with ICB_TYPE_CUSTOM_START, so a switch cannot use both labels, and
    /// ToString may return either name.
    /// </summary>
    ICB_TYPE_VAT = 248, // 0x000000F8
    ICB_TYPE_CUSTOM_END = 255, // 0x000000FF
  }
}
