/*
 * Record formats are byte values 0 to 11, assigned by position, so inserting a member renumbers
 * all later ones.
 */
namespace ValleTec.UDF.Base
{
  public enum eRecordFormat : byte
  {
    NotSpecified,
    PaddedFixedLength,
    FixedLength,
    VariableLength8,
    VariableLength16,
    VariableLength16MSB,
    VariableLength32,
    StreamPrint,
    StreamLF,
    StreamCR,
    StreamCRLF,
    StreamLFCR,
  }
}
