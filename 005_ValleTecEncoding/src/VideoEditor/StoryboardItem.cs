/*
 * Base for storyboard clips. It keeps a clip's length, trim points and volume as dependency
 * properties whose change callbacks keep them consistent. Changing Duration moves EndTime to the
 * new Duration, changing StartTime or EndTime recomputes TrimmedDuration, and Volume is forced
 * into 10–200. Because of these callbacks, assignment order matters: set Duration before StartTime
 * and EndTime, or a later Duration change discards the trimmed end.
 */
using System;
using System.Text;

using System.Windows;
using System.Xml.Serialization;

using ValleTec.Encoder;
using ValleTec.Core;

namespace ValleTec.Encoding.VideoEditor
{
    public abstract class StoryboardItem : DependencyObject
    {
        #region Duration

        /// <summary>
        /// We wrap properties in dependency properties, if one changes, the other will follow.
        /// </summary>
        public TimeSpan Duration
        {
            get { return (TimeSpan)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }
        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("Duration", typeof(TimeSpan),
            typeof(StoryboardItem), new PropertyMetadata(DurationChanged));
        /// <summary>
        /// Callbacks run only when the value actually changes. For a 30 s clip trimmed to end at 20
        /// s, setting Duration to 30 s again keeps EndTime at 20 s. Setting it to 31 s resets
        /// EndTime to 31 s and so also recomputes TrimmedDuration.
        /// </summary>
        private static void DurationChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var obj = sender as StoryboardItem;
            if (obj == null) return;
            obj.EndTime = obj.Duration;
        }

        #endregion

        #region Filename

        public string Filename
        {
            get { return (string)GetValue(FilenameProperty); }
            set { SetValue(FilenameProperty, value); }
        }
        public static readonly DependencyProperty FilenameProperty =
            DependencyProperty.Register("Filename", typeof(string), typeof(StoryboardItem));

        #endregion

        #region StartTime

        public TimeSpan StartTime
        {
            get { return (TimeSpan)GetValue(StartTimeProperty); }
            set { SetValue(StartTimeProperty, (TimeSpan)value); }
        }
        public static readonly DependencyProperty StartTimeProperty =
            DependencyProperty.Register("StartTime", typeof(TimeSpan),
            typeof(StoryboardItem), new PropertyMetadata(StartEndTimeChanged));

        #endregion

        #region EndTime

        public TimeSpan EndTime
        {
            get { return (TimeSpan)GetValue(EndTimeProperty); }
            set { SetValue(EndTimeProperty, (TimeSpan)value); }
        }
        public static readonly DependencyProperty EndTimeProperty =
            DependencyProperty.Register("EndTime", typeof(TimeSpan),
            typeof(StoryboardItem), new PropertyMetadata(StartEndTimeChanged));

        /// <summary>
        /// Update the trimmed duration property when the Start or End Times are updated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void StartEndTimeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var obj = sender as StoryboardItem;
            if (obj == null) return;

            // No ordering is enforced: StartTime 5 s and EndTime 20 s give 15 s, but StartTime 20
            // s with EndTime 5 s gives -15 s.
            obj.TrimmedDuration = obj.EndTime - obj.StartTime;
        }

        #endregion

        #region TrimmedDuration

        /// <summary>
        /// Has no callback of its own, so a value set directly stays until StartTime or EndTime
        /// next changes.
        /// </summary>
        public TimeSpan TrimmedDuration
        {
            get { return (TimeSpan)GetValue(TrimmedDurationProperty); }
            set { SetValue(TrimmedDurationProperty, value); }
        }
        public static readonly DependencyProperty TrimmedDurationProperty =
            DependencyProperty.Register("TrimmedDuration", typeof(TimeSpan), typeof(StoryboardItem));

        #endregion

        #region IsBlank
        public bool IsBlank
        {
            get { return (bool)GetValue(IsBlankProperty); }
            set { SetValue(IsBlankProperty, value); }
        }
        public static readonly DependencyProperty IsBlankProperty =
            DependencyProperty.Register("IsBlank", typeof(bool), typeof(StoryboardItem),
            new PropertyMetadata(false));
        #endregion

        #region Volume
        public double Volume
        {
            get { return (double)GetValue(VolumeProperty); }
            set { SetValue(VolumeProperty, value); }
        }
        public static readonly DependencyProperty VolumeProperty =
            DependencyProperty.Register("Volume", typeof(double), typeof(StoryboardItem),
            new PropertyMetadata(100.00, VolumeChanged));

        /// <summary>
        /// Sanity check on volume
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void VolumeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var obj = sender as StoryboardItem;
            if (obj == null) return;

            // Assigning Volume here re-enters this callback with the limited value, which then
            // passes both checks; for example, 250 becomes 200 and 5 becomes 10. The out-of-range
            // value is briefly stored before being replaced.
            if (obj.Volume < 10)
                obj.Volume = 10;

            if (obj.Volume > 200)
                obj.Volume = 200;
        }
        #endregion

        #region Constructors

        public StoryboardItem()
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="item"></param>
        public StoryboardItem(StoryboardItem item)
        {
            // Duration is copied first, so the copied EndTime below overwrites its callback's
            // reset of EndTime. TrimmedDuration is copied after StartTime and EndTime, so the
            // source's value replaces the one their callbacks computed.
            Duration = new TimeSpan(item.Duration.Ticks);
            Filename = item.Filename == null ? null : string.Copy(item.Filename);
            StartTime = new TimeSpan(item.StartTime.Ticks);
            EndTime = new TimeSpan(item.EndTime.Ticks);
            TrimmedDuration = new TimeSpan(item.TrimmedDuration.Ticks);
            IsBlank = item.IsBlank;
            Volume = item.Volume;
        }
        #endregion
    }
}
