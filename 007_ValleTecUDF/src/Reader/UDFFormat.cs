/*
 * Unknown is -1, so default(UDFFormat) is v2_0, not Unknown.
 */
namespace ValleTec.UDF.Reader
{
  public enum UDFFormat
  {
    Unknown = -1,
    v2_0 = 0,
    v2_5 = 1,
  }
}
