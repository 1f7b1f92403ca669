/*
 * Holds a copy of a text overlay's layout, animations, text, font and brushes in a form
 * XmlSerializer can write. The second constructor fills it from a TextOverlaySettings, and CopyTo
 * writes it back into one. The XmlInclude attributes declare the concrete brush and transform
 * types that may sit behind the abstract Brush properties and their transforms. FontFamily is
 * skipped by the serializer and saved through FontFamilyString as its Source name instead. Brushes
 * and the font family are assigned, not cloned, so the save data and the settings hold the same
 * objects.
 */
using System.Windows;
using System.Windows.Media;
using ValleTec.Encoder;
using System.Xml.Serialization;

namespace ValleTec.Encoding.VideoEditor
{
    [XmlInclude(typeof(MatrixTransform))]
    [XmlInclude(typeof(SolidColorBrush))]
    [XmlInclude(typeof(LinearGradientBrush))]
    public class TextOverlaySaveData
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Z { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public double Opacity { get; set; }
        public double RotationAngle { get; set; }
        public bool FlipVertical { get; set; }
        public bool FlipHorizontal { get; set; }
        public ManagedOverlayAnimationIn AnimationIn { get; set; }
        public ManagedOverlayAnimationOut AnimationOut { get; set; }
        public string Text { get; set; }
        [XmlIgnore]
        public FontFamily FontFamily { get; set; }
        /// <summary>
        /// FontFamily must be set before writing, since the getter reads its Source. Setting a name
        /// builds a new FontFamily from it.
        /// </summary>
        public string FontFamilyString
        {
            get { return this.FontFamily.Source; }
            set
            {
                this.FontFamily = new FontFamily(value);
            }
        }
        /// <summary>
        /// FontStyle and FontWeight are stored apart from IsBold and IsItalic, and nothing here
        /// keeps the two pairs in agreement.
        /// </summary>
        public FontStyle FontStyle { get; set; }
        public FontWeight FontWeight { get; set; }
        public bool IsBold { get; set; }
        public bool IsItalic { get; set; }
        public bool IsUnderline { get; set; }
        public Brush Stroke { get; set; }
        public Brush Fill { get; set; }
        public double FontSize { get; set; }
        /// <summary>
        /// ushort limits the thickness to 0 through 65535.
        /// </summary>
        public ushort StrokeThickness { get; set; }
        public TextOverlaySaveData()
        {
        }
        /// <summary>
        /// Copies every saved property from the settings, including the Fill and Stroke brush
        /// references.
        /// </summary>
        public TextOverlaySaveData(TextOverlaySettings data)
        {
            this.AnimationIn = data.AnimationIn;
            this.AnimationOut = data.AnimationOut;
            this.Fill = data.Fill;
            this.FlipHorizontal = data.FlipHorizontal;
            this.FlipVertical = data.FlipVertical;
            this.FontFamily = data.FontFamily;
            this.FontSize = data.FontSize;
            this.FontStyle = data.FontStyle;
            this.FontWeight = data.FontWeight;
            this.Height = data.Height;
            this.IsBold = data.IsBold;
            this.IsItalic = data.IsItalic;
            this.IsUnderline = data.IsUnderline;
            this.Opacity = data.Opacity;
            this.RotationAngle = data.RotationAngle;
            this.Stroke = data.Stroke;
            this.StrokeThickness = data.StrokeThickness;
            this.Text = data.Text;
            this.Width = data.Width;
            this.X = data.X;
            this.Y = data.Y;
            this.Z = data.Z;
        }
        /// <summary>
        /// Overwrites each listed property on the target. Any target property not listed here keeps
        /// its value.
        /// </summary>
        public void CopyTo(TextOverlaySettings data)
        {
            data.AnimationIn = this.AnimationIn;
            data.AnimationOut = this.AnimationOut;
            data.Fill = this.Fill;
            data.FlipHorizontal = this.FlipHorizontal;
            data.FlipVertical = this.FlipVertical;
            data.FontFamily = this.FontFamily;
            data.FontSize = this.FontSize;
            data.FontStyle = this.FontStyle;
            data.FontWeight = this.FontWeight;
            data.Height = this.Height;
            data.IsBold = this.IsBold;
            data.IsItalic = this.IsItalic;
            data.IsUnderline = this.IsUnderline;
            data.Opacity = this.Opacity;
            data.RotationAngle = this.RotationAngle;
            data.Stroke = this.Stroke;
            data.StrokeThickness = this.StrokeThickness;
            data.Text = this.Text;
            data.Width = this.Width;
            data.X = this.X;
            data.Y = this.Y;
            data.Z = this.Z;
        }
    }
}
