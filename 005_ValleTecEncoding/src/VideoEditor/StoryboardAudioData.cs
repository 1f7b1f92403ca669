/*
 * Carries an audio clip's storyboard state in plain, XML-serializable form and rebuilds decoder
 * settings from it, volume included. Each TimeSpan is marked XmlIgnore and exposed through a long
 * tick-count twin, which XmlSerializer writes and reads instead; on load, the tick setter rebuilds
 * the TimeSpan. FromStoryboardItem captures an AudioStoryboardItem. AudioStoryboardSaveData is a
 * narrower record of trim, path, overlay percent and volume that can be written back onto an
 * existing item.
 */
using System;
using System.Text;
using System.Xml.Serialization;

using ValleTec.Core;
using ValleTec.Encoder;
using System.Windows;

namespace ValleTec.Encoding.VideoEditor
{
    public class StoryboardAudioData
    {

        /// <summary>
        /// TransitionDuration is left at its zero default; FromStoryboardItem does not set it.
        /// </summary>
        public StoryboardAudioData()
        {
            StartTime = TimeSpan.Zero;
            EndTime = TimeSpan.Zero;
            Duration = TimeSpan.Zero;
        }

        #region IsBlank
        public bool IsBlank { get; set; }
        #endregion

        #region Path
        public string Path { get; set; }
        #endregion

        #region Overlay Percent
        /// <summary>
        /// Has no default of its own, so it reads 0 unless copied from an item, whose
        /// OverlayPercent defaults to 50.
        /// </summary>
        public double OverlayPercent { get; set; }
        #endregion

        #region Volume
        /// <summary>
        /// Unlike StoryboardItem.Volume, this is not clamped to 10–200, so a value loaded from XML
        /// is used as stored.
        /// </summary>
        public double Volume { get; set; }
        #endregion

        #region StartTime

        [XmlIgnore]
        public TimeSpan StartTime { get; set; }
        public long StartTimeTicks
        {
            get { return StartTime.Ticks; }
            set { StartTime = new TimeSpan(value); }
        }

        #endregion

        #region EndTime

        [XmlIgnore]
        public TimeSpan EndTime { get; set; }
        public long EndTimeTicks
        {
            get { return EndTime.Ticks; }
            set { EndTime = new TimeSpan(value); }
        }

        #endregion

        #region TransitionDuration

        [XmlIgnore]
        public TimeSpan TransitionDuration { get; set; }
        public long TransitionDurationTicks
        {
            get { return TransitionDuration.Ticks; }
            set { TransitionDuration = new TimeSpan(value); }
        }

        #endregion        

        #region Duration

        [XmlIgnore]
        public TimeSpan Duration { get; set; }
        public long DurationTicks
        {
            get { return Duration.Ticks; }
            set { Duration = new TimeSpan(value); }
        }
        #endregion

        #region FromStoryboardItem

        public static StoryboardAudioData FromStoryboardItem(AudioStoryboardItem item)
        {
            var p = new StoryboardAudioData();

            p.Duration = item.Duration;
            p.StartTime = item.StartTime;
            p.EndTime = item.EndTime;
            p.IsBlank = item.IsBlank;
            p.OverlayPercent = item.OverlayPercent;
            p.Volume = item.Volume;

            if (item.AudioInfo != null)
                p.Path = item.AudioInfo.Path;
            return p;
        }
        #endregion

        #region GetDecoder


        public ManagedDecoderSettings GetDecoder()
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
                AudioInfo info = AudioInfo.GetFromPath(Path);
                settings = new FileDecoderSettings(info);
            }
            settings.TrimStartTime = StartTime;
            // EndTime is passed unchanged, without the Zero substitution
            // AudioStoryboardItem.GetDecoderSettings makes when the end reaches the full duration.
            settings.TrimStopTime = EndTime;

            // Volume is a percentage: 100 gives 1.0f, 50 gives 0.5f and 200 gives 2.0f.
            settings.AudioVolume = (float)(Volume / 100.0);

            return settings;
        }
        #endregion
    }

    #region Audio Serializer Class
    /// <summary>
    /// A simple serializer class for saving timeline data
    /// </summary>
    public class AudioStoryboardSaveData
    {

        #region Properties

        [XmlIgnore]
        public TimeSpan StartTime { get; set; }
        public long StartTimeTicks
        {
            get { return StartTime.Ticks; }
            set { StartTime = TimeSpan.FromTicks(value); }
        }

        [XmlIgnore]
        public TimeSpan EndTime { get; set; }
        public long EndTimeTicks
        {
            get { return EndTime.Ticks; }
            set { EndTime = TimeSpan.FromTicks(value); }
        }

        public string Path { get; set; }
        public double OverlayPercent { get; set; }
        public double Volume { get; set; }

        #endregion

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances while
        /// reading.
        /// </summary>
        public AudioStoryboardSaveData() { }

        public AudioStoryboardSaveData(AudioStoryboardItem item)
        {
            EndTime = item.EndTime;
            OverlayPercent = item.OverlayPercent;
            // Blank clips have no AudioInfo, so Path stays null for them.
            if (item.AudioInfo != null)
                Path = item.AudioInfo.Path;
            StartTime = item.StartTime;
            Volume = item.Volume;
        }

        /// <summary>
        /// Duration must already be set on the item, because assigning it afterwards would reset
        /// EndTime through DurationChanged. Setting StartTime and EndTime recomputes
        /// TrimmedDuration, and Volume is clamped to 10–200.
        /// </summary>
        public void CopyTo(AudioStoryboardItem item)
        {
            item.StartTime = StartTime;
            item.EndTime = EndTime;
            item.OverlayPercent = OverlayPercent;
            item.Volume = Volume;
        }        
    }
    #endregion

}
