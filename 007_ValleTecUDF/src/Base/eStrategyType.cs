/*
 * Strategy kinds 0 to 4; default(eStrategyType) is NotSpecified, since it is 0.
 */
namespace ValleTec.UDF.Base
{
  public enum eStrategyType
  {
    NotSpecified,
    Strategy1,
    Strategy2,
    Strategy3,
    Strategy4,
  }
}
