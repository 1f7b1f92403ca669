/*
 * Holds the settings for an overlay loaded from a file path, with starting values set by the
 * constructor. GetDecoderOverlaySettings turns them into an encoder OverlaySettings. It loads the
 * image at OverlayFilePath, wraps it in an ImageDecoderSettings at time zero, and copies the
 * overlay position, the two animation kinds and ProcessBeforeEffects into the result. The start
 * positions, durations, start time, alpha and alpha-overwrite flag stay on this object and are not
 * passed on by that method.
 */
using System;
using System.Xml.Serialization;
using System.Windows;
using ValleTec.Encoder;
using ValleTec.Core;

namespace ValleTec.Encoding.VideoEditor
{
    public class OverlaySettingsData
    {
        public string OverlayFilePath { get; set; }
        public OverlaySettingsData()
        {
            #region Background Overlay Settings

            // The animations start at None, and their positions and durations start at -1.
            // OverlayPosition also starts at (-1, -1).
            this.AnimationIn = ManagedOverlayAnimationIn.AnimIn_None;
            this.AnimInStartPosition = new Point(-1, -1);
            this.AnimInDuration = -1;

            this.AnimationOut = ManagedOverlayAnimationOut.AnimOut_None;
            this.AnimOutEndPosition = new Point(-1, -1);
            this.AnimOutStartTime = -1;
            this.AnimOutDuration = -1;

            this.OverlayPosition = new Point(-1, -1);
            this.StartTime = 0;
            this.ProcessBeforeEffects = true;
            this.OverwriteBackgroundAlpha = true;
            // 255 is the largest 8-bit value.
            this.Alpha = 255;

            #endregion
        }

        public ManagedOverlayAnimationIn AnimationIn { get; set; }
        public Point AnimInStartPosition { get; set; }
        public double AnimInDuration { get; set; }
        public ManagedOverlayAnimationOut AnimationOut { get; set; }
        public Point AnimOutEndPosition { get; set; }
        public double AnimOutStartTime { get; set; }
        public double AnimOutDuration { get; set; }
        public Point OverlayPosition { get; set; }
        public double StartTime { get; set; }
        public bool ProcessBeforeEffects { get; set; }
        public bool OverwriteBackgroundAlpha { get; set; }
        public int Alpha { get; set; }
        /// <summary>
        /// XmlSerializer skips this property, so it is empty after the data is read back from XML.
        /// GetDecoderOverlaySettings does not read or set it.
        /// </summary>
        [XmlIgnore]
        public DecoderSettings OverlayManagedDecoderSettings { get; set; }
        /// <summary>
        /// Builds new encoder settings on each call and does not change this object.
        /// </summary>
        public Encoder.OverlaySettings GetDecoderOverlaySettings()
        {
            Encoder.OverlaySettings settings = new Encoder.OverlaySettings();
            settings.OverlayPosition = this.OverlayPosition;

            // The overlay image is read from OverlayFilePath on every call, so the path must be
            // set first.
            ImageInfo overlayInfo = ImageInfo.GetFromPath(OverlayFilePath, new Size(10000, 10000));
            ImageDecoderSettings settings2 = new ImageDecoderSettings(overlayInfo, TimeSpan.Zero);
            settings.AnimationIn = this.AnimationIn;
            settings.AnimationOut = this.AnimationOut;
            settings.ProcessBeforeEffects = this.ProcessBeforeEffects;

            // Decoding starts at frame 0, with no YUV pre-conversion and no stretching, before the
            // decoder settings are attached to the result.
            settings2.VideoFrameIndex = 0;
            settings2.PreConvertToYUV = false;
            settings2.StretchVideo = false;

            settings.OverlayManagedDecoderSettings = settings2;

            return settings;
        }
    }
}
