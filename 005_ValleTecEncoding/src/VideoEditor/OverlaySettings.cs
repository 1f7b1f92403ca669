/*
 * Holds the placement and appearance of one overlay as WPF dependency properties and converts them
 * into the OverlaySettingsData passed to the encoder. Subclasses extend both directions.
 * GetOverlaySettingsData is overridden to add to the base result. Clone creates the subclass
 * instance and then calls the virtual CopyTo, whose override copies its own fields before calling
 * this base copy. As a DependencyObject, an instance can only be read or written on the thread
 * that created it.
 */
using System.Text;
using System.Windows;
using System.Xml.Serialization;

using ValleTec.Core;
using ValleTec.Encoder;

namespace ValleTec.Encoding.VideoEditor
{
    public class OverlaySettings : DependencyObject
    {
        #region Dependency Properties

        #region Start Position

        /// <summary>
        /// X and Y become the overlay position in GetOverlaySettingsData, while Z is only copied by
        /// CopyTo. None of the three has metadata, so each defaults to 0.
        /// </summary>
        public int X
        {
            get { return (int)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }
        public static readonly DependencyProperty XProperty =
            DependencyProperty.Register("X", typeof(int), typeof(OverlaySettings));



        public int Y
        {
            get { return (int)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }
        public static readonly DependencyProperty YProperty =
            DependencyProperty.Register("Y", typeof(int), typeof(OverlaySettings));


        public int Z
        {
            get { return (int)GetValue(ZProperty); }
            set { SetValue(ZProperty, value); }
        }
        public static readonly DependencyProperty ZProperty =
            DependencyProperty.Register("Z", typeof(int), typeof(OverlaySettings));

        #endregion

        #region Size

        /// <summary>
        /// Height and Width default to 0.0; ImageOverlaySettings uses them as the image's rendered
        /// size before rotation.
        /// </summary>
        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }
        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", typeof(double), typeof(OverlaySettings));

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(double), typeof(OverlaySettings));

        #endregion
              
        #region Opacity
        public double Opacity
        {
            get { return (double)GetValue(OpacityProperty); }
            set { SetValue(OpacityProperty, value); }
        }
        public static readonly DependencyProperty OpacityProperty =
            DependencyProperty.Register("Opacity", typeof(double),
            typeof(OverlaySettings), new PropertyMetadata(1.00));
        #endregion

        #region Rotation
        public double RotationAngle
        {
            get { return (double)GetValue(RotationAngleProperty); }
            set { SetValue(RotationAngleProperty, value); }
        }
        public static readonly DependencyProperty RotationAngleProperty =
            DependencyProperty.Register("RotationAngle", typeof(double),
            typeof(OverlaySettings), new PropertyMetadata(0.00));
        #endregion

        #region Flip

        /// <summary>
        /// The flip flags are copied by CopyTo but are not passed into OverlaySettingsData by the
        /// base GetOverlaySettingsData.
        /// </summary>
        public bool FlipVertical
        {
            get { return (bool)GetValue(FlipVerticalProperty); }
            set { SetValue(FlipVerticalProperty, value); }
        }
        public static readonly DependencyProperty FlipVerticalProperty =
            DependencyProperty.Register("FlipVertical", typeof(bool),
            typeof(OverlaySettings), new PropertyMetadata(false));

        public bool FlipHorizontal
        {
            get { return (bool)GetValue(FlipHorizontalProperty); }
            set { SetValue(FlipHorizontalProperty, value); }
        }
        public static readonly DependencyProperty FlipHorizontalProperty =
            DependencyProperty.Register("FlipHorizontal", typeof(bool),
            typeof(OverlaySettings), new PropertyMetadata(false));

        #endregion

        #region Animation
        /// <summary>
        /// The None defaults make a new overlay start with no in or out animation.
        /// </summary>
        public ManagedOverlayAnimationIn AnimationIn
        {
            get { return (ManagedOverlayAnimationIn)GetValue(AnimationInProperty); }
            set { SetValue(AnimationInProperty, value); }
        }
        public static readonly DependencyProperty AnimationInProperty =
            DependencyProperty.Register("AnimationIn", typeof(ManagedOverlayAnimationIn), 
            typeof(OverlaySettings), new UIPropertyMetadata(ManagedOverlayAnimationIn.AnimIn_None));

        public ManagedOverlayAnimationOut AnimationOut
        {
            get { return (ManagedOverlayAnimationOut)GetValue(AnimationOutProperty); }
            set { SetValue(AnimationOutProperty, value); }
        }
        public static readonly DependencyProperty AnimationOutProperty =
            DependencyProperty.Register("AnimationOut", typeof(ManagedOverlayAnimationOut),
            typeof(OverlaySettings), new UIPropertyMetadata(ManagedOverlayAnimationOut.AnimOut_None));

        #endregion

        #region IsVisible
        /// <summary>
        /// IsVisible defaults to true and is the one property CopyTo does not copy, so clones start
        /// visible.
        /// </summary>
        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }
        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register("IsVisible", typeof(bool),
            typeof(OverlaySettings), new PropertyMetadata(true));
        #endregion

        #endregion
        #region GetOverlaySettingsData

        /// <summary>
        /// Alpha is Opacity times 255, truncated toward zero: 1.0 gives 255 and 0.5 gives 127 (from
        /// 127.5). Nothing clamps it, so 1.2 would give 306. Only X and Y feed OverlayPosition;
        /// size and rotation are applied by overrides such as ImageOverlaySettings.
        /// </summary>
        public virtual OverlaySettingsData GetOverlaySettingsData()
        {
            return new OverlaySettingsData()
            {
                AnimationIn = AnimationIn,
                AnimationOut = AnimationOut,
                OverlayPosition = new Point((double)X, (double)Y),
                Alpha = (int)(255.00 * Opacity)
            };
        }
        #endregion

        #region Clone

        /// <summary>
        /// Subclasses override this to create their own type; the shared copying happens in CopyTo.
        /// </summary>
        public virtual OverlaySettings Clone()
        {
            OverlaySettings settings = new OverlaySettings();
            CopyTo(settings);
            return settings;
        }

        /// <summary>
        /// Overrides copy their own fields and then call this. The target may be any
        /// OverlaySettings, and each assignment goes through the target's dependency properties.
        /// </summary>
        public virtual void CopyTo(OverlaySettings settings)
        {
            settings.AnimationIn = AnimationIn;
            settings.AnimationOut = AnimationOut;
            settings.FlipHorizontal = FlipHorizontal;
            settings.FlipVertical = FlipVertical;
            settings.Height = Height;
            settings.Opacity = Opacity;
            settings.RotationAngle = RotationAngle;
            settings.Width = Width;
            settings.X = X;
            settings.Y = Y;
            settings.Z = Z;
        }

        #endregion
    }
}
