/*
 * Groups the settings for one overlay: in and out animations with their timings, position, start
 * time, alpha, processing-order flags and the overlay's own decoder settings.
 */
using System.Text;
using System.Xml.Serialization;




using System.Windows;

namespace ValleTec.Encoder
{
    public class OverlaySettings
    {
        public ManagedOverlayAnimationIn AnimationIn;
        public double AnimInDuration;

        public double AnimOutStartTime;
        public double AnimOutDuration;

        public System.Windows.Point OverlayPosition;
        public double StartTime;
        public bool ProcessBeforeEffects;

        public bool OverwriteBackgroundAlpha;
        public ManagedOverlayAnimationOut AnimationOut;
        public int Alpha;
        public DecoderSettings OverlayManagedDecoderSettings;

        /// <summary>
        /// Position and start time default to -1, not zero; AnimOutStartTime and AnimOutDuration
        /// are not set here and stay at the field default of 0.
        /// </summary>
        public OverlaySettings()
        {
            OverlayPosition.X = -1;
            OverlayPosition.Y = -1;
            StartTime = -1;
            ProcessBeforeEffects = true;
            OverwriteBackgroundAlpha = true;

            AnimationIn = ManagedOverlayAnimationIn.AnimIn_None;
            AnimationOut = ManagedOverlayAnimationOut.AnimOut_None;
            OverlayManagedDecoderSettings = null;

            Alpha = 255;

            AnimInDuration = 0;
        }
    }




}
