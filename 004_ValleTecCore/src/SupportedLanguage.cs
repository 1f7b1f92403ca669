/*
 * Lists the selectable languages with fixed numbers, starting at English as 0.
 */
namespace ValleTec.Core
{
    public enum SupportedLanguage
    {
        English = 0,
        French = 1,
        German = 2,
        Italian = 3,
        Spanish = 4,
        TestData = 5,
    }
}
