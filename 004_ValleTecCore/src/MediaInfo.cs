using TagLib;

namespace ValleTec.Core
{
    public delegate bool ValidateSettingCallback(
    SettingProperty property,
    object value);

    public delegate void SettingChangedCallback(
        SettingProperty property,
        object value);

    public enum StreamKind
    {
        General,
        Video,
        Audio,
        Text,
        Chapters,
        Image,
    }

    public enum InfoKind
    {
        Name,
        Text,
        Measure,
        Options,
        NameText,
        MeasureText,
        Info,
        HowTo,
    }

    public enum InfoOptions
    {
        ShowInInform,
        Support,
        ShowInSupported,
        TypeOfValue,
    }

    /// <summary>
    /// Values are distinct bits, so options can be combined with bitwise OR.
    /// </summary>
    public enum InfoFileOptions
    {
        FileOption_Nothing = 0x00,
        FileOption_Recursive = 0x01,
        FileOption_CloseAll = 0x02,
        FileOption_Max = 0x04,
    }

    /// <summary>
    /// Values are distinct bits, so one value can hold several of these states together.
    /// </summary>
    public enum Status
    {
        None = 0x00,
        Accepted = 0x01,
        Filled = 0x02,
        Updated = 0x04,
        Finalized = 0x08,
    }

    public enum LogLevel
    {
        None = 0,
        Low = 1,
        Medium = 2,
        Full = 3,
        /// <summary>
        /// Debug sits at 10, above Full, leaving room for levels in between; comparisons by number
        /// still rank it highest.
        /// </summary>
        Debug = 10,
    }

    public enum ImageInfoFormat
    {
        /// <summary>
        /// -1 stands for a format that is not recognised; the known formats count up from 0.
        /// </summary>
        FORMAT_UNKNOWN = -1,
        FORMAT_JPEG = 0,
        FORMAT_GIF = 1,
        FORMAT_PNG = 2,
        FORMAT_BMP = 3,
        FORMAT_PCX = 4,
        FORMAT_IFF = 5,
        FORMAT_RAS = 6,
        FORMAT_PBM = 7,
        FORMAT_PGM = 8,
        FORMAT_PPM = 9,
        FORMAT_PSD = 10,
    }
}
