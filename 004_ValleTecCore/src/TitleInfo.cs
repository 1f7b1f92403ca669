using System;
using System.Windows;

namespace ValleTec.Core
{
    /// <summary>
    /// Media title info.
    /// </summary>
    public class TitleInfo
    {

        /// <summary>
        /// Default language code for DVD's
        /// </summary>
        public static readonly SettingProperty DefaultDVDLanguageCodeProperty = SettingProperty.Register("DefaultDVDLanguageCode", typeof(byte[]), new byte[] { 0x65, 0x6E });
        /// <summary>
        /// Default language code for Bluray
        /// </summary>
        public static readonly SettingProperty DefaultBlurayLanguageCodeProperty = SettingProperty.Register("DefaultBlurayLanguageCode", typeof(String), "eng");
        /// <summary>
        /// Default max delay for vob file remux.  seconds
        /// </summary>
        public static readonly SettingProperty DefaultDefaultMaxDelayProperty = SettingProperty.Register("DefaultMaxDelay", typeof(double), 0.7);

        /// <summary>
        /// Gets or sets the Default language code.
        /// </summary>
        public static byte[] DefaultDVDLanguageCode
        {
            // The DVD code is held as a two-byte array, while the Blu-ray code is a three-letter
            // string. The two settings are not interchangeable.
            get { return (Byte[])SettingManager.GetSettingValue(TitleInfo.DefaultDVDLanguageCodeProperty); }
            set { SettingManager.SetSettingValue(DefaultDVDLanguageCodeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Default language code.
        /// </summary>
        public static String DefaultBlurayLanguageCode
        {
            get { return (String)SettingManager.GetSettingValue(TitleInfo.DefaultBlurayLanguageCodeProperty); }
            set { SettingManager.SetSettingValue(DefaultBlurayLanguageCodeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the default max delay.
        /// </summary>
        public static double DefaultMaxDelay
        {
            // The value is in seconds; the default is 0.7.
            get { return (double)SettingManager.GetSettingValue(TitleInfo.DefaultDefaultMaxDelayProperty); }
            set { SettingManager.SetSettingValue(DefaultDefaultMaxDelayProperty, value); }
        }
        /// <summary>
        /// Gets the name of the audio or video track.
        /// </summary>
        public String Name { get; set; }
        /// <summary>
        /// Gets the duration of the track
        /// </summary>
        public TimeSpan Duration { get; set; }

        /// <summary>
        /// Frame Rate numerator
        /// </summary>
        public int FramerateNumerator { get; set; }

        /// <summary>
        /// Frame Rate Denominator
        /// </summary>
        public int FramerateDenominator { get; set; }
        /// <summary>
        /// The size of the video
        /// </summary>
        public Size Resolution { get; set; }

        /// <summary>
        /// Gets if this is a single audio selection
        /// </summary>
        public bool IsSingleAudio { get; set; }

        /// <summary>
        /// Gets the virtual byte size of the track
        /// </summary>
        public Int64 ByteSize { get; set; }

        /// <summary>
        /// Forced subtitles only.
        /// </summary>
        public Boolean ForcedSubtitlesOnly { get; set; }

        /// <summary>
        /// Gets the possible audio tracks
        /// </summary>
        public TitleAudioInfo[] AudioInfo { get; set;}

        /// <summary>
        /// Gets the possible subtitle tracks
        /// </summary>
        public TitleSubtitleInfo[] SubtitleInfo { get; set; }

        /// <summary>
        /// ProbeSize override.
        /// </summary>
        public int ProbeSizeOverride { get; set; }

        /// <summary>
        /// Gets the selected audio info
        /// </summary>
        public TitleAudioInfo SelectedAudioInfo
        {
            get
            {
                // A null or empty track array gives null.
                if (AudioInfo == null)
                {
                    return null;
                }
                if (AudioInfo.Length <= 0)
                {
                    return null;
                }
                for (int i = 0; i < AudioInfo.Length; i++)
                {
                    // If several tracks are marked as selected, the first one in array order wins.
                    if (AudioInfo[i].IsSelected)
                    {
                        return AudioInfo[i];
                    }
                }
                // With no track marked, the first track is used. The result is therefore never
                // null while any audio track exists.
                return AudioInfo[0];
            }
        }

        /// <summary>
        /// Gets the selected subtitle info, can be null
        /// </summary>
        public TitleSubtitleInfo SelectedSubtitleInfo
        {
            get
            {
                if (SubtitleInfo == null)
                {
                    return null;
                }
                if (SubtitleInfo.Length <= 0)
                {
                    return null;
                }
                for (int i = 0; i < SubtitleInfo.Length; i++)
                {
                    if (SubtitleInfo[i].IsSelected)
                    {
                        return SubtitleInfo[i];
                    }
                }
                // Unlike audio, subtitles have no fallback. The result is null unless a track is
                // marked as selected, so no subtitle is used.
                return null;
            }
        }
    }
}
