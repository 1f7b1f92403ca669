using System;
using System.IO;
using System.Windows.Media;

namespace ValleTec.Core
{
    /// <summary>
    /// The facts of an audio file, read with MediaInfo.
    /// </summary>
    public class AudioInfo
    {
        public string Path { get; set; }

        /// <summary>
        /// The file's name without its folder.
        /// </summary>
        public string Filename
        {
            get { return System.IO.Path.GetFileName(Path); }
        }
        public TimeSpan Duration { get; set; }
        public long FileSize { get; set; }

        /// <summary>
        /// The audio format, e.g. "MPEG Audio", "AAC" or "FLAC".
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// Bits per second.
        /// </summary>
        public int Bitrate { get; set; }
        public int SampleRate { get; set; }
        public int AudioChannelCount { get; set; }

        /// <summary>
        /// The full MediaInfo report of the file.
        /// </summary>
        public string MediaInfo { get; set; }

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
        /// Whether the file exists and holds audio but no video.
        /// </summary>
        public static bool IsValidAudioPath(string path)
        {
            return VideoInfo.HasStreams(path, mi => mi.Count_Get(StreamKind.Audio) > 0 && mi.Count_Get(StreamKind.Video) == 0);
        }

        /// <summary>
        /// Reads the facts of the first audio stream of a file. Throws FileNotFoundException for
        /// a missing file and InvalidDataException for a file without audio.
        /// </summary>
        public static AudioInfo GetFromPath(string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("The audio file does not exist", path);

            AudioInfo info = new AudioInfo();
            info.Path = path;
            using (MediaInfo mi = new MediaInfo())
            {
                if (mi.Open(path) == 0)
                    throw new InvalidDataException("Unable to read the media file " + path);
                try
                {
                    if (mi.Count_Get(StreamKind.Audio) == 0)
                        throw new InvalidDataException("The file has no audio: " + path);

                    info.FileSize = VideoInfo.ReadLong(mi, StreamKind.General, 0, "FileSize", new FileInfo(path).Length);
                    info.Duration = VideoInfo.ReadDuration(mi, StreamKind.Audio, 0);
                    if (info.Duration == TimeSpan.Zero)
                        info.Duration = VideoInfo.ReadDuration(mi, StreamKind.General, 0);
                    info.Format = mi.Get(StreamKind.Audio, 0, "Format");
                    info.Bitrate = (int)VideoInfo.ReadLong(mi, StreamKind.Audio, 0, "BitRate", 0);
                    if (info.Bitrate == 0)
                        info.Bitrate = (int)VideoInfo.ReadLong(mi, StreamKind.General, 0, "OverallBitRate", 0);
                    info.SampleRate = (int)VideoInfo.ReadLong(mi, StreamKind.Audio, 0, "SamplingRate", 0);
                    info.AudioChannelCount = (int)VideoInfo.ReadLong(mi, StreamKind.Audio, 0, "Channel(s)", 0);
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
    }
}
