/*
 * Builds stream-decoder settings for a media file on disk, fills them from a VideoInfo or
 * AudioInfo probe, and then serves the file as a FileStream through the inherited stream I/O.
 * Every constructor ends in one of two Load overloads, which record the path, size and media
 * report and set the stream, track and frame-rate options. Open must run before the inherited Read
 * and Seek, because it creates m_InputStream. The seek-unit properties read that stream's length
 * and position, while GetTotalProgressBytes needs only the size that Load captured.
 */
using System;
using System.IO;
using ValleTec.Encoder;
using ValleTec.Core;
using ValleTec.Encoding.MediaPlayer;

namespace ValleTec.Encoding
{
    public class FileDecoderSettings : StreamDecoderSettings
    {
        private string m_FilePath;
        private long m_FileSize;
        private string m_MediaInfo;

        /// <summary>
        /// The path is tried as video first, so a file that both checks accept is loaded as video.
        /// A path that neither check accepts throws ArgumentException before any field is set.
        /// </summary>
        public FileDecoderSettings(string path)
        {
            if (VideoInfo.IsValidVideoPath(path))
                Load(VideoInfo.GetFromPath(path));
            else if (AudioInfo.IsValidAudioPath(path))
                Load(AudioInfo.GetFromPath(path));
            else
                throw new ArgumentException(string.Format("The input path {0} must be a valid video or audio file.", path));
        }

        public FileDecoderSettings(VideoInfo info)
        {
            Load(info);
        }

        public FileDecoderSettings(AudioInfo info)
        {
            Load(info);
        }

        /// <summary>
        /// Sets up audio only: video is ignored, no display size or frame rate is set, and the
        /// output sample rate and channel count copy the source's values.
        /// </summary>
        private void Load(AudioInfo info)
        {
            m_FilePath = info.Path;
            CanRead = true;
            CanSeek = true;
            CanWrite = false;
            DeInterlace = false;
            FastDecode = false;
            IgnoreVideo = true;
            IgnoreAudio = false;
            Duration = info.Duration;
            OutputAudioSampleRate = info.SampleRate;
            OutputAudioChannels = info.AudioChannelCount;
            m_FileSize = info.FileSize;
            m_MediaInfo = info.MediaInfo;
        }

        /// <summary>
        /// Sets the display size from the complete resolution, then selects audio and subtitles,
        /// then sets a frame rate that always ends up positive and no higher than 120 fps.
        /// </summary>
        private void Load(VideoInfo info)
        {
            m_FilePath = info.Path;
            CanRead = true;
            CanSeek = true;
            CanWrite = false;
            DeInterlace = false;
            FastDecode = false;

            DisplayVideoSize = new Resolution((int)info.CompleteResolution.Width, (int)info.CompleteResolution.Height);
            IgnoreVideo = false;
            Duration = info.Duration;

            IgnoreAudio = true;
            if (info.HasAudio)
            {
                VideoInfo.AudioStreamInfo ai = info.SelectedAudioStream;
                IgnoreAudio = false;
                
                OutputAudioSampleRate = ai.SampleRate;
                OutputAudioChannels = ai.ChannelCount;

                // Specify the stream ID
                AudioStreamID = ai.StreamID;
                AudioStreamIndex = ai.Index;
            }

            if (info.HasSubtitle)
            {
                VideoInfo.SubtitleStreamInfo si = info.SelectedSubtitleStream;
                // A file can report subtitles and still have no stream selected. Only a selected
                // stream sets the decode and bake flags and the stream ID and index.
                if (si != null)
                {
                    DecodeSubtitle = true;
                    BakeSubtitle = true;
                    IgnoreSubtitle = false;
                    // Specify the stream ID
                    SubtitleStreamID = si.StreamID;
                    SubtitleStreamIndex = si.Index;
                }
            }

            // Cap these values at around 6 mins, otherwise WMV video fails to load at all
            if (info.VideoCodecID == "WMV3")
            {
                MaxAnalyze = 390000000;
                MaxProbe = 390000000;
                VideoStreamID = info.VideoStreamID;
            }

            FrameRateNumerator = info.FramerateNumerator;
            FrameRateDenominator = info.FramerateDenominator;
            // get around some crappy configs that send bogus framerates
            if (FrameRateNumerator <= 0 || FrameRateDenominator <= 0)
            {
                FrameRateNumerator = 30000;
                FrameRateDenominator = 1001;
            }

            double frameRate = (double)FrameRateNumerator / (double)FrameRateDenominator;
            // This check runs after the fallback, so it catches rates that are positive but huge.
            // For example, 1000000/1 gives 1,000,000 fps and is reset to 30000/1001 (about 29.97),
            // while 60000/1001 (about 59.94) is kept.
            if (frameRate > 120)
            {
                Logger.WriteLine("Invalid framerate {0} for {1} resetting to 29.97fps", frameRate, info.Path);
                FrameRateNumerator = 30000;
                FrameRateDenominator = 1001;
            }

            m_FileSize = info.FileSize;
            m_MediaInfo = info.MediaInfo;
        }

        /// <summary>
        /// Scales the file size by the share of the duration that comes before the trim stop. A 100
        /// MB file that runs 10 minutes and stops at 5 minutes reports 50 MB. A null or zero stop
        /// time leaves the factor at 1, which is the whole file.
        /// </summary>
        public override long GetTotalProgressBytes()
        {
            double prog = 1.0;
            if (TrimStopTime != null)
            {
                TimeSpan t = (TimeSpan)TrimStopTime;
                if (t.TotalMilliseconds > 0)
                    prog = t.TotalMilliseconds / Duration.TotalMilliseconds;
            }

            double size = (double)m_FileSize;
            return (long)(size * prog);
        }

        public override double TotalSeekUnits
        {
            get
            {
                if (m_InputStream == null)
                    return 0;
                // Byte-based units divide the stream length with integer division, so 13,000 bytes
                // in TSUnit give 2 and the partial tail is dropped. Any other unit reports the
                // duration in seconds.
                if (MediaSeekUnit == SeekUnit.TSUnit)
                    return m_InputStream.Length / 6144;
                if (MediaSeekUnit == SeekUnit.Sector)
                    return m_InputStream.Length / 2048;
                if (MediaSeekUnit == SeekUnit.Byte)
                    return m_InputStream.Length;
                return Duration.TotalSeconds;
            }
        }

        public override double CurrentSeekUnits
        {
            get
            {
                if (m_InputStream == null)
                    return 0;
                // Unlike the total, the position is divided as a double, so 9,216 bytes in TSUnit
                // read as 1.5.
                if (MediaSeekUnit == SeekUnit.TSUnit)
                    return m_InputStream.Position / 6144.0;
                if (MediaSeekUnit == SeekUnit.Sector)
                    return m_InputStream.Position / 2048.0;
                if (MediaSeekUnit == SeekUnit.Byte)
                    return m_InputStream.Position;
                return base.CurrentSeekUnits;
            }
        }

        public override bool Open()
        {
            if (!string.IsNullOrWhiteSpace(m_FilePath))
            {
                // The media report is built here only when Load did not receive one. A failure is
                // only logged and leaves the report null, so opening still goes on, and Close runs
                // in every case.
                if (m_MediaInfo == null)
                {
                    MediaInfo mi = new MediaInfo();
                    try
                    {
                        mi.Open(m_FilePath);
                        mi.Option("Complete");
                        m_MediaInfo = mi.Inform();
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLine("Could not load the file with media info: " + ex.Message);
                    }
                    finally
                    {
                        mi.Close();
                    }

                }
                if (m_MediaInfo != null)
                {
                    Logger.WriteLine("Loading the Media Info for {0}", m_FilePath);
                    Logger.WriteHeader("Media Info");
                    Logger.WriteLine(m_MediaInfo);
                    Logger.WriteFooter("Media Info");
                }

                try
                {
                    // Read access with FileShare.Read lets other readers open the file at the same
                    // time, but any later open for writing is refused while this stream is open.
                    m_InputStream = new FileStream(m_FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                catch (Exception ex)
                {
                    Logger.WriteLine("Could not open the input file for decoding.  " + ex.Message);
                    // Returning false leaves m_InputStream null, so the inherited Read and Seek
                    // return -1 until Open succeeds.
                    return false;
                }

                return true;
            }
            else
            {
                Logger.WriteLine("No input file specified for decoding.");
                return false;
            }
        }
    }
}
