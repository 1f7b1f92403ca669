/*
 * Disc kinds. ImageCreator records CD or DVD when it images a disc.
 */
namespace ValleTec.Burning
{
    public enum MediaType
    {
        None,
        CD,
        DVD,
        Bluray
    }
}
