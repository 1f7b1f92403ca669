/*
 * Names the six ways two integers can be compared, from Equal to LessThanOrEqualTo.
 */
namespace ValleTec.Core.UI.Converters
{
    public enum IntCompareMode
    {
        Equal,
        NotEqual,
        GreaterThan,
        GreaterThanOrEqualTo,
        LessThan,
        LessThanOrEqualTo
    }
}
