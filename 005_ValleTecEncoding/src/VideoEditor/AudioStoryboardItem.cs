/*
 * Represents an audio clip, or a blank clip with no source file, on the storyboard, layered on
 * StoryboardItem's timing properties. The two factory methods fill in the timing in an order that
 * relies on StoryboardItem resetting EndTime whenever Duration changes. GetDecoderSettings turns
 * the item's trim into decoder settings for encoding.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using ValleTec.Core;
using ValleTec.Encoder;

namespace ValleTec.Encoding.VideoEditor
{
    public class AudioStoryboardItem : StoryboardItem
    {
        #region Width

        /// <summary>
        /// Registered without metadata, so it reads 0.0 until set; both factory methods set it to
        /// 208.
        /// </summary>
        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(double),
            typeof(AudioStoryboardItem));

        #endregion

        #region OverlayPercent

        public double OverlayPercent
        {
            get { return (double)GetValue(OverlayPercentProperty); }
            set { SetValue(OverlayPercentProperty, value); }
        }
        public static readonly DependencyProperty OverlayPercentProperty =
            DependencyProperty.Register("OverlayPercent", typeof(double), 
            typeof(AudioStoryboardItem), new PropertyMetadata(50.00));

        #endregion

        #region Audio Info Storage

        public AudioInfo AudioInfo { get; set; }

        #endregion

        #region Construct from file info

        public static AudioStoryboardItem FromAudioInfo(AudioInfo info)
        {
            // Duration is assigned before StartTime and EndTime because its change callback sets
            // EndTime to Duration. The later StartTime and EndTime assignments make
            // StartEndTimeChanged compute TrimmedDuration, here the full info.Duration.
            return new AudioStoryboardItem()
            {
                AudioInfo = info,
                Filename = info.Filename,
                Duration = info.Duration,
                StartTime = TimeSpan.FromSeconds(0),
                EndTime = info.Duration,
                Width = 208
            };
        }

        /// <summary>
        /// Blank items have no AudioInfo; IsBlank is what makes GetDecoderSettings build an image
        /// decoder flagged to create blank audio instead of opening a file.
        /// </summary>
        public static AudioStoryboardItem BlankAudioStoryboardItem(TimeSpan duration)
        {
            return new AudioStoryboardItem()
            {
                AudioInfo = null,
                Filename = "Blank Audio",
                Duration = duration,
                StartTime = TimeSpan.FromSeconds(0),
                EndTime = duration,
                Width = 208,
                IsBlank = true,
            };
        }

        #endregion

        #region GetDecoderSettings

        public ManagedDecoderSettings GetDecoderSettings()
        {
            ManagedDecoderSettings settings = null;

            if (IsBlank)
            {
                settings = new ImageDecoderSettings("", new Size(640, 360), Duration);
                settings.GuidID = "";
                settings.CreateBlankAudio = true;
            }
            else
            {
                settings = new FileDecoderSettings(AudioInfo);
            }
            settings.TrimStartTime = StartTime;
            // An end at or past Duration is passed as TimeSpan.Zero, so only an actual shortening
            // becomes a stop time: for a 30 s clip, EndTime 20 s gives TrimStopTime 20 s, while
            // EndTime 30 s gives zero.
            if (EndTime < Duration)
                settings.TrimStopTime = EndTime;
            else
                settings.TrimStopTime = TimeSpan.Zero;

            return settings;
        }

        #endregion

        #region Clone

        /// <summary>
        /// Duration is set before EndTime in the initializer, so the callback's reset of EndTime to
        /// Duration is then overwritten with the source's trimmed end. Volume passes through the
        /// 10–200 clamp again.
        /// </summary>
        public AudioStoryboardItem Clone()
        {
            // OverlayPercent is not copied into the clone.
            return new AudioStoryboardItem()
            {
                AudioInfo = AudioInfo,
                IsBlank = IsBlank,
                Width = Width,
                Duration = Duration,
                EndTime = EndTime,
                Filename = Filename,
                StartTime = StartTime,
                Volume = Volume,
            };
        }

        #endregion
    }
}
