/*
 * Converts storyboard items into two XML-friendly forms and back again. StoryboardVideoData is
 * filled from a VideoStoryboardItem by FromStoryboardItem and later turned by GetDecoder into a
 * ManagedDecoderSettings, choosing an image, file or generated black-frame source and mapping each
 * edit setting onto the decoder. VideoStoryboardSaveData is built from an item by its constructor
 * and written back with CopyTo, so a saved project can restore the item's settings and overlays.
 * Both classes keep most TimeSpan and Rect values behind [XmlIgnore] and let XmlSerializer see
 * them only as tick counts or invariant-culture strings.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Xml.Serialization;
using ValleTec.Core;
using ValleTec.Encoder;
using ValleTec.Encoding;

namespace ValleTec.Encoding.VideoEditor
{
    /// <summary>
    /// Flat copy of one storyboard item's edit settings, made so that the item can be rebuilt as
    /// decoder settings without holding on to the item itself.
    /// </summary>
    public class StoryboardVideoData
    {
        /// <summary>
        /// Starting from Rect.Empty keeps the zoom string properties null until a pan is copied in,
        /// and zero times mean an untouched instance has no trim, transition or duration.
        /// </summary>
        public StoryboardVideoData()
        {
            StartTime = TimeSpan.Zero;
            EndTime = TimeSpan.Zero;
            Duration = TimeSpan.Zero;
            TransitionDuration = TimeSpan.Zero;
            EffectZoomStartRect = Rect.Empty;
            EffectZoomEndRect = Rect.Empty;

            PreEncodedPath = null;
        }

        public bool Stretch { get; set; }

        public int Brighten { get; set; }

        public int Contrast { get; set; }

        public Rect CropRect { get; set; }

        public double EffectZoomDuration { get; set; }

        public double AudioMixRatio { get; set; }
        /// <summary>
        /// Copied from the item by FromStoryboardItem but marked [XmlIgnore], so XmlSerializer
        /// leaves it out of the XML output.
        /// </summary>
        [XmlIgnore]
        public string PreEncodedPath { get; set; }
        [XmlIgnore]
        public Rect EffectZoomStartRect { get; set; }

        /// <summary>
        /// XML form of EffectZoomStartRect: an empty rect becomes null, and XmlSerializer omits a
        /// null string, so on reading the setter is never called and the constructor's Rect.Empty
        /// stays. Invariant culture keeps the separator independent of the machine, e.g. a rect at
        /// 10,20 sized 300x200 is written as "10,20,300,200" and parsed back by Rect.Parse.
        /// </summary>
        public string EffectZoomStartString
        {
            get
            {
                if (EffectZoomStartRect.IsEmpty)
                    return null;
                return EffectZoomStartRect.ToString(CultureInfo.InvariantCulture);
            }

            set
            {
                if (value == null)
                {
                    EffectZoomStartRect = Rect.Empty;
                }
                else
                {
                    EffectZoomStartRect = Rect.Parse(value);
                }
            }
        }
        [XmlIgnore]
        public Rect EffectZoomEndRect { get; set; }

        /// <summary>
        /// Same null-for-empty string round trip as EffectZoomStartString, applied to the end rect
        /// of the zoom.
        /// </summary>
        public string EffectZoomEndString
        {
            get
            {
                if (EffectZoomEndRect.IsEmpty)
                    return null;
                return EffectZoomEndRect.ToString(CultureInfo.InvariantCulture);
            }

            set
            {
                if (value == null)
                {
                    EffectZoomEndRect = Rect.Empty;
                }
                else
                {
                    EffectZoomEndRect = Rect.Parse(value);
                }
            }
        }

        public int Effect3DIndex { get; set; }

        public bool Is3D { get; set; }

        public bool IsAudioMuted { get; set; }

        public bool IsBlank { get; set; }

        public bool IsDeinterlaced { get; set; }

        public bool IsFadingIn { get; set; }

        public bool IsFadingOut { get; set; }

        public bool IsGrayscale { get; set; }

        public bool IsImage { get; set; }

        public bool IsNegative { get; set; }

        public bool IsStabilized { get; set; }

        public bool IsVideo { get; set; }

        public int Saturation { get; set; }

        public int Sharpen { get; set; }

        public float AudioVolume { get; set; }

        public string BackgroundPath { get; set; }

        public int TransitionType { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// All text settings are [XmlIgnore], so they live only in memory after FromStoryboardItem
        /// and are never written out by XmlSerializer.
        /// </summary>
        [XmlIgnore]
        public string TextItemText { get; set; }
        [XmlIgnore]
        public string TextFont { get; set; }
        [XmlIgnore]
        public bool TextIsBold { get; set; }
        [XmlIgnore]
        public bool TextIsItalic { get; set; }
        [XmlIgnore]
        public bool TextIsUnderline { get; set; }
        [XmlIgnore]
        public int TextColorRed { get; set; }
        [XmlIgnore]
        public int TextColorGreen { get; set; }
        [XmlIgnore]
        public int TextColorBlue { get; set; }
        [XmlIgnore]
        public int TextColorAlpha { get; set; }
        [XmlIgnore]
        public int TextOutlineColorRed { get; set; }
        [XmlIgnore]
        public int TextOutlineColorGreen { get; set; }
        [XmlIgnore]
        public int TextOutlineColorBlue { get; set; }
        [XmlIgnore]
        public int TextOutlineColorAlpha { get; set; }
        [XmlIgnore]
        public double TextFontSize { get; set; }
        [XmlIgnore]
        public int TextOutlineSize { get; set; }
        [XmlIgnore]
        public int TextPosition { get; set; }
        [XmlIgnore]
        public double TextOpacity { get; set; }
        /// <summary>
        /// Holds item overlays first and screen overlays after them, in the order
        /// FromStoryboardItem writes them. GetDecoder enumerates it directly, so it must be set
        /// before that call.
        /// </summary>
        public OverlaySettingsData[] OverlaySettings { get; set; }
        /// <summary>
        /// Serialized only through StartTimeTicks; one tick is 100 ns, so a start of 2.5 s is
        /// stored as 25,000,000.
        /// </summary>
        [XmlIgnore]
        public TimeSpan StartTime { get; set; }

        /// <summary>
        /// Rebuilds StartTime exactly from the tick count, so the round trip loses no precision.
        /// </summary>
        public Int64 StartTimeTicks
        {
            get
            {
                return StartTime.Ticks;
            }
            set
            {
                StartTime = new TimeSpan(value);
            }
        }

        [XmlIgnore]
        public TimeSpan EndTime { get; set; }

        public Int64 EndTimeTicks
        {
            get
            {
                return EndTime.Ticks;
            }
            set
            {
                EndTime = new TimeSpan(value);
            }
        }
        [XmlIgnore]
        public TimeSpan TransitionDuration { get; set; }

        public Int64 TransitionDurationTicks
        {
            get
            {
                return TransitionDuration.Ticks;
            }
            set
            {
                TransitionDuration = new TimeSpan(value);
            }
        }
        [XmlIgnore]
        public TimeSpan Duration { get; set; }

        public Int64 DurationTicks
        {
            get
            {
                return Duration.Ticks;
            }
            set
            {
                Duration = new TimeSpan(value);
            }
        }

        /// <summary>
        /// Snapshots every setting of the item, including the text item's font and colors, so
        /// item.TextItem and its brushes must be non-null. Image items keep only their screen
        /// overlays, while other items keep overlays followed by screen overlays.
        /// </summary>
        public static StoryboardVideoData FromStoryboardItem(VideoStoryboardItem item)
        {
            StoryboardVideoData d = new StoryboardVideoData();

            d.Brighten = item.Brighten;
            d.Contrast = item.Contrast;
            d.CropRect = item.CropRect;
            d.Duration = item.Duration;
            // The pan is copied only when both ends are set, and it always spans the whole item:
            // an 8 s item gives EffectZoomDuration 8.0.
            if (!item.PanStart.IsEmpty && !item.PanEnd.IsEmpty)
            {
                d.EffectZoomStartRect = item.PanStart.Bounds;
                d.EffectZoomEndRect = item.PanEnd.Bounds;
                d.EffectZoomDuration = item.Duration.TotalSeconds;
            }
            d.Effect3DIndex = item.Effect3DIndex;
            d.EndTime = item.EndTime;
            d.Is3D = item.Is3D;
            d.IsAudioMuted = item.IsAudioMuted;
            d.IsBlank = item.IsBlank;
            d.IsDeinterlaced = item.IsDeinterlaced;
            d.IsFadingIn = item.IsFadingIn;
            d.IsFadingOut = item.IsFadingOut;
            d.IsGrayscale = item.IsGrayscale;
            d.IsImage = item.IsImage;
            d.IsNegative = item.IsNegative;
            d.IsStabilized = item.IsStabilized;
            d.IsVideo = item.IsVideo;
            d.Saturation = item.Saturation;
            d.Sharpen = item.Sharpen;
            d.StartTime = item.StartTime;
            d.Stretch = item.Stretch;
            d.TransitionDuration = item.TransitionDuration;
            d.TransitionType = (int)item.TransitionType;
            d.AudioVolume = item.AudioVolume;
            d.AudioMixRatio = item.AudioMixRatio;
            d.TextItemText = item.TextItem.Text;
            // The font is kept only as its ToString text, and each color is split into separate
            // channel bytes, 0 to 255.
            d.TextFont = item.TextItem.Font.ToString();
            d.TextIsBold = item.TextItem.IsBold;
            d.TextIsItalic = item.TextItem.IsItalic;
            d.TextIsUnderline = item.TextItem.IsUnderline;
            d.TextColorRed = item.TextItem.FontBrush.Color.R;
            d.TextColorGreen = item.TextItem.FontBrush.Color.G;
            d.TextColorBlue = item.TextItem.FontBrush.Color.B;
            d.TextColorAlpha = item.TextItem.FontBrush.Color.A;
            d.TextOutlineColorRed = item.TextItem.FontOutlineBrush.Color.R;
            d.TextOutlineColorGreen = item.TextItem.FontOutlineBrush.Color.G;
            d.TextOutlineColorBlue = item.TextItem.FontOutlineBrush.Color.B;
            d.TextOutlineColorAlpha = item.TextItem.FontOutlineBrush.Color.A;
            d.TextFontSize = item.TextItem.FontSize;
            d.TextOutlineSize = item.TextItem.OutlineSize;
            d.TextPosition = (int)item.TextItem.TextPosition;
            d.TextOpacity = item.TextItem.Opacity;
            // One index runs across both overlay loops so the screen overlays land right after the
            // item overlays in the shared array.
            int i = 0;

            // Sized for screen overlays only, which is final for images; non-image items
            // reallocate below. A video with 3 overlays and 2 screen overlays gets length 5,
            // overlays at 0 to 2 and screen overlays at 3 and 4.
            d.OverlaySettings = new OverlaySettingsData[item.ScreenOverlays.Count];
            OverlaySettingsData od;

            if (!item.IsImage)
            {
                d.OverlaySettings = new OverlaySettingsData[item.Overlays.Count + item.ScreenOverlays.Count];

                foreach (OverlaySettings s in item.Overlays)
                {
                    od = s.GetOverlaySettingsData();
                    d.OverlaySettings[i] = od;
                    i++;
                }
            }
            foreach (OverlaySettings os in item.ScreenOverlays)
            {
                od = os.GetOverlaySettingsData();
                // Screen overlays are flagged so they are not processed before the effects, unlike
                // item overlays which keep their own flag.
                od.ProcessBeforeEffects = false;
                d.OverlaySettings[i] = od;
                i++;
            }
            // A video source takes precedence; without VideoInfo the item must have ImageInfo, or
            // this line throws.
            if (item.VideoInfo != null)
            {
                d.Path = item.VideoInfo.Path;
            }
            else
            {
                d.Path = item.ImageInfo.Path;
            }
            d.PreEncodedPath = item.PreEncodedPath;
            d.BackgroundPath = item.BackgroundPath;

            return d;
        }

        /// <summary>
        /// Picks a source by checking IsBlank, then IsVideo, then IsImage, and fills decoder
        /// settings from the stored values. If none of the three flags is set, d stays null and the
        /// first trim assignment throws a NullReferenceException.
        /// </summary>
        public ManagedDecoderSettings GetDecoder()
        {
            ManagedDecoderSettings d = null;
            bool doCrop = false;
            TimeSpan splitduration;

            // A blank item gets a real source: a 640x360 all-black bitmap saved to a new temp .bmp
            // file and shown for Duration, never cropped.
            if (IsBlank)
            {
                string blachPath = TempManager.GetTempFile("bmp");

                using (Bitmap b = new Bitmap(640, 360))
                {
                    using (Graphics g = Graphics.FromImage(b))
                    {
                        g.FillRectangle(Brushes.Black, 0, 0, 640, 360);
                    }
                    b.Save(blachPath, System.Drawing.Imaging.ImageFormat.Bmp);
                }
                ImageInfo ii = ImageInfo.GetFromPath(blachPath);
                d = new ImageDecoderSettings(ii, Duration);
                doCrop = false;

            }
            else if (IsVideo)
            {
                VideoInfo vi = VideoInfo.GetFromPath(Path);
                d = new FileDecoderSettings(vi);
                // Crop is only requested when the rect trims the source. For a 1920x1080 video, a
                // crop of 0,0,1920,1000 crops because 1000 < 1080, while 0,0,1920,1080 does not.
                doCrop = CropRect.Top > 0 || CropRect.Left > 0 || CropRect.Height < vi.CompleteResolution.Height || CropRect.Width < vi.CompleteResolution.Width;

            }
            else if (IsImage)
            {
                ImageInfo ii = ImageInfo.GetFromPath(Path);
                d = new ImageDecoderSettings(ii, Duration);
                // Same test as for video, measured against the image's own size.
                doCrop = CropRect.Top > 0 || CropRect.Left > 0 || CropRect.Height < ii.ImageSize.Height || CropRect.Width < ii.ImageSize.Width;

            }

            d.TrimStartTime = StartTime;
            d.TrimStopTime = EndTime;
            d.HasAudio = !IsAudioMuted;

            // The crop rect is only handed over when cropping is on; otherwise the decoder's crop
            // rect is left as it was.
            if (doCrop)
            {
                d.CropRect = CropRect;
                d.CropVideo = doCrop;
            }
            else
            {
                d.CropVideo = false;
            }

            // The trimmed span of a video: start 10 s and end 25 s give 15 s.
            splitduration = EndTime - StartTime;
            d.Transition = (TransitionType)TransitionType;
            // A video transition is capped at the trimmed span (a 20 s transition on that 15 s
            // span becomes 15 s) and Stretch is passed on. Image and blank sources are capped at
            // Duration instead and never get Stretch.
            if (IsVideo)
            {
                if (TransitionDuration < splitduration)
                {
                    d.TransitionDuration = TransitionDuration;
                }
                else
                {
                    d.TransitionDuration = splitduration;
                }
                d.StretchVideo = Stretch;
            }
            else
            {
                if (TransitionDuration < Duration)
                {
                    d.TransitionDuration = TransitionDuration;
                }
                else
                {
                    d.TransitionDuration = Duration;
                }
            }

            d.GrayScale = IsGrayscale;
            d.PhotoNegative = IsNegative;

            // Brightness is passed unchanged, while contrast and saturation go through
            // VideoStoryboardItem.GetTweakIntensity.
            d.Brightness = (double)Brighten;

            d.Contrast = VideoStoryboardItem.GetTweakIntensity(Contrast);
            d.Saturation = VideoStoryboardItem.GetTweakIntensity(Saturation);

            // Sharpen is scaled by 0.01, so a value of 50 becomes a focus amount of 0.5.
            d.FocusAmount = (0.01) * Sharpen;

            d.DeInterlace = IsDeinterlaced;
            d.AudioVolume = AudioVolume;
            d.AudioMixRatio = AudioMixRatio;

            // Fades are on or off only; when on they are a fixed 5 seconds regardless of clip
            // length.
            if (IsFadingIn)
            {
                d.FadeInDuration = TimeSpan.FromSeconds(5);
            }
            else
            {
                d.FadeInDuration = TimeSpan.FromSeconds(0);
            }

            if (IsFadingOut)
            {
                d.FadeOutDuration = TimeSpan.FromSeconds(5);
            }
            else
            {
                d.FadeOutDuration = TimeSpan.FromSeconds(0);
            }

            // Index 0 stacks vertically, 1 horizontally and 2 gives red-cyan anaglyph; any other
            // index leaves all three false. When Is3D is false these flags are not touched at all.
            if (Is3D)
            {
                d.StackVertical = Effect3DIndex == 0;
                d.StackHorizontal = Effect3DIndex == 1;
                d.AnaglyphRedCyan = Effect3DIndex == 2;
            }


            // Zoom is applied only when both rects are set, matching the rule FromStoryboardItem
            // uses when copying the pan.
            if (!EffectZoomStartRect.IsEmpty)
            {
                if (!EffectZoomEndRect.IsEmpty)
                {
                    d.EffectZoomStartRect = this.EffectZoomStartRect;
                    d.EffectZoomEndRect = this.EffectZoomEndRect;
                    d.EffectZoomDuration = EffectZoomDuration;
                }
            }

            // Each stored overlay is converted in array order, item overlays before screen
            // overlays.
            foreach (var item in this.OverlaySettings)
            {
                d.OverlayList.Add(item.GetDecoderOverlaySettings());
            }
            d.OverlayList.Reverse();

            // Image paths are tested before video paths; a path that is neither leaves no
            // background. An image background lasts this item's Duration, while a video background
            // has no duration set here.
            if (BackgroundPath != null)
            {
                if (ImageInfo.IsValidImagePath(BackgroundPath))
                {
                    d.BackgroundDecoderSettings = new ImageDecoderSettings(ImageInfo.GetFromPath(BackgroundPath), this.Duration);
                }
                else if (VideoInfo.IsValidVideoPath(BackgroundPath))
                {
                    d.BackgroundDecoderSettings = new FileDecoderSettings(VideoInfo.GetFromPath(BackgroundPath));
                }
            }

            return d;
        }
    }

    /// <summary>
    /// This class is the serialized version of VideoStoryboardItem. This class is used for 
    /// saving VideoStoryboardItem objects in XML format.
    /// </summary>
    [XmlInclude(typeof(TextOverlaySaveData)), XmlInclude(typeof(ImageOverlaySaveData))]
    public class VideoStoryboardSaveData
    {
        /// <summary>
        /// Saved as TransitionDurationTicks; FromTicks rebuilds the exact TimeSpan, e.g. 10,000,000
        /// ticks is 1 s.
        /// </summary>
        [XmlIgnore]
        public TimeSpan TransitionDuration { get; set; }

        public long TransitionDurationTicks
        {
            get
            {
                return TransitionDuration.Ticks;
            }
            set
            {
                TransitionDuration = TimeSpan.FromTicks(value);
            }
        }

        [XmlIgnore]
        public Rect CropRect { get; set; }

        /// <summary>
        /// Unlike the zoom strings, the crop is always written, using invariant culture so the
        /// saved text does not depend on the machine's locale.
        /// </summary>
        public string CropRectString
        {
            get
            {
                return CropRect.ToString(CultureInfo.InvariantCulture);
            }
            set
            {
                CropRect = Rect.Parse(value);
            }
        }
        [XmlIgnore]
        public TimeSpan Duration { get; set; }

        public long DurationTicks
        {
            get
            {
                return Duration.Ticks;
            }
            set
            {
                Duration = TimeSpan.FromTicks(value);
            }
        }
        [XmlIgnore]
        public TimeSpan StartTime { get; set; }

        public long StartTimeTicks
        {
            get
            {
                return StartTime.Ticks;
            }
            set
            {
                StartTime = TimeSpan.FromTicks(value);
            }
        }

        [XmlIgnore]
        public TimeSpan EndTime { get; set; }

        public long EndTimeTicks
        {
            get
            {
                return EndTime.Ticks;
            }
            set
            {
                EndTime = TimeSpan.FromTicks(value);
            }
        }
        /// <summary>
        /// Each pan rect is saved as four separate doubles so it can be rebuilt member by member in
        /// CopyTo.
        /// </summary>
        public double PanStartX { get; set; }

        public double PanStartY { get; set; }

        public double PanStartHeight { get; set; }

        public double PanStartWidth { get; set; }

        public double PanEndX { get; set; }

        public double PanEndY { get; set; }

        public double PanEndHeight { get; set; }

        public double PanEndWidth { get; set; }

        /// <summary>
        /// The baked crop is stored the same way, as four doubles.
        /// </summary>
        public double BakedCropX { get; set; }

        public double BakedCropY { get; set; }

        public double BakedCropHeight { get; set; }

        public double BakedCropWidth { get; set; }

        public string Path { get; set; }

        public TransitionType TransitionType { get; set; }

        public int Brighten { get; set; }

        public int Sharpen { get; set; }

        public int Contrast { get; set; }

        public int Saturation { get; set; }

        public bool IsGrayscale { get; set; }

        public bool IsNegative { get; set; }

        public bool IsDeinterlaced { get; set; }

        public bool Is3D { get; set; }

        public int Effect3DIndex { get; set; }

        public bool IsStabilized { get; set; }

        public bool IsFadingIn { get; set; }

        public bool IsFadingOut { get; set; }

        public double DisplayHeight { get; set; }

        public double DisplayWidth { get; set; }

        public bool HasAudio { get; set; }

        public bool IsAudioMuted { get; set; }

        public float AudioVolume { get; set; }

        public double AudioMixRatio { get; set; }

        public bool IsVideo { get; set; }

        public bool IsImage { get; set; }

        public double RotationAngle { get; set; }

        public double ScaleX { get; set; }

        public double ScaleY { get; set; }

        public bool Stretch { get; set; }

        public double Opacity { get; set; }

        public string BackgroundPath { get; set; }

        /// <summary>
        /// Entries are TextOverlaySaveData or ImageOverlaySaveData; the XmlInclude attributes on
        /// the class let XmlSerializer write these types into an object array.
        /// </summary>
        public object[] Overlays { get; set; }

        public object[] ScreenOverlays { get; set; }



        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object before
        /// filling in its properties.
        /// </summary>
        public VideoStoryboardSaveData()
        {
        }

        /// <summary>
        /// Duration is saved only for images; videos take their length from the file. An image
        /// saves ImageInfo.OriginalPath, while any other item saves VideoInfo.Path, so the matching
        /// info must be non-null.
        /// </summary>
        public VideoStoryboardSaveData(VideoStoryboardItem item)
        {
            IsImage = item.IsImage;
            IsVideo = item.IsVideo;

            AudioMixRatio = item.AudioMixRatio;
            AudioVolume = item.AudioVolume;
            Brighten = item.Brighten;
            Contrast = item.Contrast;
            CropRect = item.CropRect;
            DisplayHeight = item.DisplayHeight;
            DisplayWidth = item.DisplayWidth;
            Effect3DIndex = item.Effect3DIndex;
            HasAudio = item.HasAudio;
            Is3D = item.Is3D;
            IsAudioMuted = item.IsAudioMuted;
            IsDeinterlaced = item.IsDeinterlaced;
            IsFadingIn = item.IsFadingIn;
            IsFadingOut = item.IsFadingOut;
            IsGrayscale = item.IsGrayscale;
            IsNegative = item.IsNegative;
            IsStabilized = item.IsStabilized;
            PanEndX = item.PanEnd.X;
            PanEndY = item.PanEnd.Y;
            PanEndHeight = item.PanEnd.Height;
            PanEndWidth = item.PanEnd.Width;
            PanStartX = item.PanStart.X;
            PanStartY = item.PanStart.Y;
            PanStartHeight = item.PanStart.Height;
            PanStartWidth = item.PanStart.Width;
            Saturation = item.Saturation;
            Sharpen = item.Sharpen;
            RotationAngle = item.RotationAngle;
            ScaleX = item.ScaleX;
            ScaleY = item.ScaleY;
            Opacity = item.Opacity;
            BackgroundPath = item.BackgroundPath;
            Stretch = item.Stretch;

            BakedCropX = item.BakedImageCrop.X;
            BakedCropY = item.BakedImageCrop.Y;
            BakedCropHeight = item.BakedImageCrop.Height;
            BakedCropWidth = item.BakedImageCrop.Width;

            TransitionDuration = item.TransitionDuration;
            TransitionType = item.TransitionType;

            if (IsImage)
            {
                Duration = item.Duration;
                Path = item.ImageInfo.OriginalPath;
            }
            else
            {
                Path = item.VideoInfo.Path;
            }

            // Entries are matched by type; an overlay that is neither text nor image stays null. A
            // list of text, image and other overlays becomes TextOverlaySaveData,
            // ImageOverlaySaveData and null.
            Overlays = new object[item.Overlays.Count];
            for (int textCount = 0; textCount < item.Overlays.Count; textCount++)
            {
                if (item.Overlays[textCount] is TextOverlaySettings)
                {
                    Overlays[textCount] = new TextOverlaySaveData(item.Overlays[textCount] as TextOverlaySettings);
                }
                if (item.Overlays[textCount] is ImageOverlaySettings)
                {
                    Overlays[textCount] = new ImageOverlaySaveData(item.Overlays[textCount] as ImageOverlaySettings);
                }
            }

            ScreenOverlays = new object[item.ScreenOverlays.Count];
            for (int textCount = 0; textCount < item.ScreenOverlays.Count; textCount++)
            {
                if (item.ScreenOverlays[textCount] is TextOverlaySettings)
                {
                    ScreenOverlays[textCount] = new TextOverlaySaveData(item.ScreenOverlays[textCount] as TextOverlaySettings);
                }
                if (item.ScreenOverlays[textCount] is ImageOverlaySettings)
                {
                    ScreenOverlays[textCount] = new ImageOverlaySaveData(item.ScreenOverlays[textCount] as ImageOverlaySettings);
                }
            }
        }

        /// <summary>
        /// Writes the saved settings onto an existing item and rebuilds its overlay lists from
        /// scratch. Path, IsImage, IsVideo, HasAudio-independent start and end times are not
        /// written back here, so the item must already have its source.
        /// </summary>
        public void CopyTo(VideoStoryboardItem item)
        {
            item.AudioMixRatio = AudioMixRatio;
            item.AudioVolume = AudioVolume;
            item.Brighten = Brighten;
            item.Contrast = Contrast;
            item.CropRect = CropRect;
            item.DisplayHeight = DisplayHeight;
            item.DisplayWidth = DisplayWidth;
            item.Effect3DIndex = Effect3DIndex;
            item.HasAudio = HasAudio;
            item.Is3D = Is3D;
            item.IsAudioMuted = IsAudioMuted;
            item.IsDeinterlaced = IsDeinterlaced;
            item.IsFadingIn = IsFadingIn;
            item.IsFadingOut = IsFadingOut;
            item.IsGrayscale = IsGrayscale;
            item.IsNegative = IsNegative;
            item.IsStabilized = IsStabilized;
            // The pan and baked crop are updated through their members rather than replaced, so
            // these objects on the item must already exist.
            item.PanEnd.X = PanEndX;
            item.PanEnd.Y = PanEndY;
            item.PanEnd.Width = PanEndWidth;
            item.PanEnd.Height = PanEndHeight;
            item.PanStart.X = PanStartX;
            item.PanStart.Y = PanStartY;
            item.PanStart.Width = PanStartWidth;
            item.PanStart.Height = PanStartHeight;
            item.Saturation = Saturation;
            item.Sharpen = Sharpen;
            item.TransitionDuration = TransitionDuration;
            item.TransitionType = TransitionType;
            item.RotationAngle = RotationAngle;
            item.ScaleX = ScaleX;
            item.ScaleY = ScaleY;
            item.Opacity = Opacity;
            item.BackgroundPath = BackgroundPath;
            item.BakedImageCrop.X = BakedCropX;
            item.BakedImageCrop.Y = BakedCropY;
            item.BakedImageCrop.Height = BakedCropHeight;
            item.BakedImageCrop.Width = BakedCropWidth;

            item.Stretch = Stretch;
            // Both lists are cleared first so loading into a reused item does not keep its old
            // overlays.
            item.Overlays.Clear();
            item.ScreenOverlays.Clear();

            // Duration is only restored for images, using the item's own IsImage flag rather than
            // the saved one.
            if (item.IsImage)
            {
                item.Duration = Duration;
            }

            // Null entries match neither type and are skipped, so the rebuilt list can be shorter
            // than the saved array.
            for (int j = 0; j < Overlays.Length; j++)
            {
                if (Overlays[j] is TextOverlaySaveData)
                {
                    TextOverlaySettings t = new TextOverlaySettings();
                    (Overlays[j] as TextOverlaySaveData).CopyTo(t);
                    item.Overlays.Add(t);
                }
                if (Overlays[j] is ImageOverlaySaveData)
                {
                    ImageOverlaySettings i = new ImageOverlaySettings();
                    // An image overlay saved without a path is dropped instead of being added
                    // empty.
                    if ((Overlays[j] as ImageOverlaySaveData).Path != null)
                    {
                        (Overlays[j] as ImageOverlaySaveData).CopyTo(i);
                        item.Overlays.Add(i);
                    }
                }
            }

            // Same rebuild for screen overlays, with the same skip rules for null entries and
            // image overlays without a path.
            for (int j = 0; j < ScreenOverlays.Length; j++)
            {
                if (ScreenOverlays[j] is TextOverlaySaveData)
                {
                    TextOverlaySettings t = new TextOverlaySettings();
                    (ScreenOverlays[j] as TextOverlaySaveData).CopyTo(t);
                    item.ScreenOverlays.Add(t);
                }
                if (ScreenOverlays[j] is ImageOverlaySaveData)
                {
                    ImageOverlaySettings i = new ImageOverlaySettings();
                    if ((ScreenOverlays[j] as ImageOverlaySaveData).Path != null)
                    {
                        (ScreenOverlays[j] as ImageOverlaySaveData).CopyTo(i);
                        item.ScreenOverlays.Add(i);
                    }
                }
            }
        }
    }
}
