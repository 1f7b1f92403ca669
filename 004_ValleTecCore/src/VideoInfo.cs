using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;

namespace ValleTec.Core
{
    /// <summary>
    /// The facts of a video file, read with MediaInfo: duration, size, frame rate, display size
    /// and its audio and subtitle streams.
    /// </summary>
    public class VideoInfo
    {
        /// <summary>
        /// An audio stream of the file. Index is its place among the file's streams, StreamID the
        /// container's id for it.
        /// </summary>
        public class AudioStreamInfo
        {
            public int Index { get; set; }
            public int StreamID { get; set; }
            public string Format { get; set; }
            public string Language { get; set; }
            public int SampleRate { get; set; }
            public int ChannelCount { get; set; }
            public int Bitrate { get; set; }
            public bool IsSelected { get; set; }
        }

        /// <summary>
        /// A subtitle stream of the file.
        /// </summary>
        public class SubtitleStreamInfo
        {
            public int Index { get; set; }
            public int StreamID { get; set; }
            public string Format { get; set; }
            public string Language { get; set; }
            public bool IsSelected { get; set; }
        }

        public VideoInfo()
        {
            AudioStreams = new List<AudioStreamInfo>();
            SubtitleStreams = new List<SubtitleStreamInfo>();
            Comment = "";
        }

        public string Path { get; set; }
        public TimeSpan Duration { get; set; }
        public long FileSize { get; set; }

        /// <summary>
        /// The size of the stored frame in pixels.
        /// </summary>
        public Size Resolution { get; set; }

        /// <summary>
        /// The size the video is shown at: the stored height with the width taken from the display
        /// aspect ratio, so 720x480 at 16:9 gives 853x480.
        /// </summary>
        public Size CompleteResolution { get; set; }

        public int FramerateNumerator { get; set; }
        public int FramerateDenominator { get; set; }

        /// <summary>
        /// The codec id of the video stream as the container names it, e.g. "WMV3" or "avc1".
        /// </summary>
        public string VideoCodecID { get; set; }
        public string VideoFormat { get; set; }
        public int VideoStreamID { get; set; }
        public int VideoStreamIndex { get; set; }
        public int Bitrate { get; set; }

        /// <summary>
        /// The file's comment tag, or its container format when it has none.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// The full MediaInfo report of the file.
        /// </summary>
        public string MediaInfo { get; set; }

        /// <summary>
        /// A thumbnail picture of the video, as encoded image bytes, set by the caller.
        /// </summary>
        public byte[] ThumbnailData { get; set; }

        public List<AudioStreamInfo> AudioStreams { get; private set; }
        public List<SubtitleStreamInfo> SubtitleStreams { get; private set; }

        public bool HasAudio
        {
            get { return AudioStreams.Count > 0; }
        }

        public bool HasSubtitle
        {
            get { return SubtitleStreams.Count > 0; }
        }

        /// <summary>
        /// The first audio stream marked selected, else the first one; null without audio.
        /// </summary>
        public AudioStreamInfo SelectedAudioStream
        {
            get
            {
                if (AudioStreams.Count == 0)
                    return null;
                foreach (AudioStreamInfo stream in AudioStreams)
                {
                    if (stream.IsSelected)
                        return stream;
                }
                return AudioStreams[0];
            }
        }

        /// <summary>
        /// The first subtitle stream marked selected; null when none is.
        /// </summary>
        public SubtitleStreamInfo SelectedSubtitleStream
        {
            get
            {
                foreach (SubtitleStreamInfo stream in SubtitleStreams)
                {
                    if (stream.IsSelected)
                        return stream;
                }
                return null;
            }
        }

        public bool IsWidescreen
        {
            get { return IsResolutionWidescreen(CompleteResolution); }
        }

        public string FileSizeString
        {
            get { return FileUtil.UpConvertBytes(FileSize, true); }
        }

        /// <summary>
        /// The icon the system shows for the file.
        /// </summary>
        public ImageSource Icon
        {
            get { return Util.LoadBitmap(System.Drawing.Icon.ExtractAssociatedIcon(Path).ToBitmap()); }
        }

        /// <summary>
        /// Whether a size is wider than 3:2, e.g. 16:9 (1.78) is and 4:3 (1.33) is not.
        /// </summary>
        public static bool IsResolutionWidescreen(Size resolution)
        {
            if (resolution.Height <= 0)
                return false;
            return resolution.Width / resolution.Height > 1.5;
        }

        /// <summary>
        /// Whether the file exists and holds a video stream.
        /// </summary>
        public static bool IsValidVideoPath(string path)
        {
            return HasStreams(path, mi => mi.Count_Get(StreamKind.Video) > 0);
        }

        /// <summary>
        /// Reads the facts of a media file; a file without video (e.g. an mp3) gives its general facts
        /// and audio streams with the video fields left at 0. Throws FileNotFoundException for a
        /// missing file and InvalidDataException for a file MediaInfo cannot read.
        /// </summary>
        public static VideoInfo GetFromPath(string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("The video file does not exist", path);

            VideoInfo info = new VideoInfo();
            info.Path = path;
            using (MediaInfo mi = new MediaInfo())
            {
                if (mi.Open(path) == 0)
                    throw new InvalidDataException("Unable to read the media file " + path);
                try
                {
                    info.FileSize = ReadLong(mi, StreamKind.General, 0, "FileSize", new FileInfo(path).Length);
                    info.Duration = ReadDuration(mi, StreamKind.Video, 0);
                    if (info.Duration == TimeSpan.Zero)
                        info.Duration = ReadDuration(mi, StreamKind.General, 0);
                    info.Bitrate = (int)ReadLong(mi, StreamKind.General, 0, "OverallBitRate", 0);

                    double width = ReadDouble(mi, StreamKind.Video, 0, "Width", 0);
                    double height = ReadDouble(mi, StreamKind.Video, 0, "Height", 0);
                    info.Resolution = new Size(width, height);
                    double aspect = ReadDouble(mi, StreamKind.Video, 0, "DisplayAspectRatio", 0);
                    if (aspect > 0 && height > 0)
                        info.CompleteResolution = new Size(Math.Round(height * aspect), height);
                    else
                        info.CompleteResolution = info.Resolution;

                    int numerator, denominator;
                    ReadFrameRate(mi, out numerator, out denominator);
                    info.FramerateNumerator = numerator;
                    info.FramerateDenominator = denominator;

                    info.VideoCodecID = mi.Get(StreamKind.Video, 0, "CodecID");
                    info.VideoFormat = mi.Get(StreamKind.Video, 0, "Format");
                    info.VideoStreamID = (int)ReadLong(mi, StreamKind.Video, 0, "ID", 0);
                    info.VideoStreamIndex = (int)ReadLong(mi, StreamKind.Video, 0, "StreamOrder", 0);

                    int audioCount = mi.Count_Get(StreamKind.Audio);
                    for (int i = 0; i < audioCount; i++)
                    {
                        AudioStreamInfo audio = new AudioStreamInfo();
                        audio.Index = (int)ReadLong(mi, StreamKind.Audio, i, "StreamOrder", i + 1);
                        audio.StreamID = (int)ReadLong(mi, StreamKind.Audio, i, "ID", i + 1);
                        audio.Format = mi.Get(StreamKind.Audio, i, "Format");
                        audio.Language = mi.Get(StreamKind.Audio, i, "Language");
                        audio.SampleRate = (int)ReadLong(mi, StreamKind.Audio, i, "SamplingRate", 0);
                        audio.ChannelCount = (int)ReadLong(mi, StreamKind.Audio, i, "Channel(s)", 0);
                        audio.Bitrate = (int)ReadLong(mi, StreamKind.Audio, i, "BitRate", 0);
                        audio.IsSelected = mi.Get(StreamKind.Audio, i, "Default") == "Yes";
                        info.AudioStreams.Add(audio);
                    }

                    int textCount = mi.Count_Get(StreamKind.Text);
                    for (int i = 0; i < textCount; i++)
                    {
                        SubtitleStreamInfo text = new SubtitleStreamInfo();
                        text.Index = (int)ReadLong(mi, StreamKind.Text, i, "StreamOrder", 0);
                        text.StreamID = (int)ReadLong(mi, StreamKind.Text, i, "ID", 0);
                        text.Format = mi.Get(StreamKind.Text, i, "Format");
                        text.Language = mi.Get(StreamKind.Text, i, "Language");
                        text.IsSelected = mi.Get(StreamKind.Text, i, "Forced") == "Yes";
                        info.SubtitleStreams.Add(text);
                    }

                    info.Comment = ReadComment(path, mi);
                    mi.Option("Complete", "1");
                    info.MediaInfo = mi.Inform();
                }
                finally
                {
                    mi.Close();
                }
            }
            return info;
        }

        /// <summary>
        /// The comment tag read with TagLib, else MediaInfo's comment, else the container format.
        /// </summary>
        internal static string ReadComment(string path, MediaInfo mi)
        {
            string comment = null;
            try
            {
                using (TagLib.File file = TagLib.File.Create(path))
                {
                    comment = file.Tag.Comment;
                }
            }
            catch (Exception)
            {
            }
            if (string.IsNullOrWhiteSpace(comment))
                comment = mi.Get(StreamKind.General, 0, "Comment");
            if (string.IsNullOrWhiteSpace(comment))
                comment = mi.Get(StreamKind.General, 0, "Format");
            return comment ?? "";
        }

        /// <summary>
        /// Whether the file exists and MediaInfo reads it with streams that pass the check; a file
        /// MediaInfo fails on is logged and does not pass.
        /// </summary>
        internal static bool HasStreams(string path, Func<MediaInfo, bool> check)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return false;
            try
            {
                using (MediaInfo mi = new MediaInfo())
                {
                    if (mi.Open(path) == 0)
                        return false;
                    bool valid = check(mi);
                    mi.Close();
                    return valid;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Unable to read the media info of {0}", path);
                Logger.WriteLine(ex);
                return false;
            }
        }

        /// <summary>
        /// A stream's duration; MediaInfo gives milliseconds.
        /// </summary>
        internal static TimeSpan ReadDuration(MediaInfo mi, StreamKind kind, int stream)
        {
            double ms = ReadDouble(mi, kind, stream, "Duration", 0);
            return TimeSpan.FromMilliseconds(ms);
        }

        /// <summary>
        /// A number field; the first number of a field such as "2 / 1" or "48000 / 44100" is taken.
        /// </summary>
        internal static double ReadDouble(MediaInfo mi, StreamKind kind, int stream, string parameter, double defaultValue)
        {
            string text = mi.Get(kind, stream, parameter);
            if (string.IsNullOrWhiteSpace(text))
                return defaultValue;
            text = text.Split('/')[0].Trim();
            double value;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return value;
            return defaultValue;
        }

        internal static long ReadLong(MediaInfo mi, StreamKind kind, int stream, string parameter, long defaultValue)
        {
            return (long)Math.Round(ReadDouble(mi, kind, stream, parameter, defaultValue));
        }

        /// <summary>
        /// The video frame rate as a fraction: the stream's own numerator and denominator when
        /// given, else from the decimal rate, where 29.970 gives 30000/1001 and 25 gives 25/1.
        /// </summary>
        private static void ReadFrameRate(MediaInfo mi, out int numerator, out int denominator)
        {
            numerator = (int)ReadLong(mi, StreamKind.Video, 0, "FrameRate_Num", 0);
            denominator = (int)ReadLong(mi, StreamKind.Video, 0, "FrameRate_Den", 0);
            if (numerator > 0 && denominator > 0)
                return;

            double rate = ReadDouble(mi, StreamKind.Video, 0, "FrameRate", 0);
            if (rate <= 0)
                rate = ReadDouble(mi, StreamKind.Video, 0, "FrameRate_Nominal", 0);
            if (rate <= 0)
            {
                numerator = 0;
                denominator = 0;
                return;
            }
            double ntsc = rate * 1001 / 1000;
            if (Math.Abs(ntsc - Math.Round(ntsc)) < 0.01 && Math.Abs(rate - Math.Round(rate)) > 0.01)
            {
                numerator = (int)Math.Round(ntsc) * 1000;
                denominator = 1001;
            }
            else if (Math.Abs(rate - Math.Round(rate)) < 0.001)
            {
                numerator = (int)Math.Round(rate);
                denominator = 1;
            }
            else
            {
                numerator = (int)Math.Round(rate * 1000);
                denominator = 1000;
            }
        }
    }
}
