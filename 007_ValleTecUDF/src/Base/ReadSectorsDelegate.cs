namespace ValleTec.UDF.Base
{
  /// <summary>Read sectors delegate prototype.</summary>
  /// <param name="lba">A <see cref="T:System.UInt32" /> value that represets start sector No.</param>
  /// <param name="numSectors">A <see cref="T:System.UInt16" /> value that represents number of sectors to be read.</param>
  /// <param name="data">A <see cref="T:System.Byte" /><c>[]</c> array that contains the read sectors.</param>
  /// <param name="offset">A <see cref="T:System.Int32" /> value that represents offset in the data array where sectors should be copied.</param>
  /// <remarks>The data array should be big enough to contains at least numSectors * 2048 + index bytes.</remarks>
  public delegate void ReadSectorsDelegate(uint lba, ushort numSectors, byte[] data, int offset);
}
