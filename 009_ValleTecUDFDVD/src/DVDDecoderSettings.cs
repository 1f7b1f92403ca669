/*
 * Configures a stream decoder to read one title of a DVD-Video disc. The constructor copies the
 * duration, frame rate, selected audio and subtitle streams, probe limits and display size from
 * the title info, and takes the total sector count from the title's program chain. Open then
 * builds a PGCInputStream over that program chain. Progress is counted in 2048-byte sectors read
 * from that stream, so CurrentSeekUnits stays 0 until Open succeeds.
 */
using System;
using ValleTec.Core;
using ValleTec.Encoder;
using ValleTec.Encoding;
using ValleTec.Encoding.MediaPlayer;
using ValleTec.UDF.DVD.IFO;

namespace ValleTec.UDF.DVD
{
	public class DVDDecoderSettings : StreamDecoderSettings
	{
		private DVDVideoDisc m_Disc;
		private DVDTitleInfoEx m_DVDTitle;
		public double? MaxDelay { get; set; }
		public DVDDecoderSettings(DVDVideoDisc disc, DVDTitleInfoEx titleInfo, bool bakeSubtitle)
		{
			m_Disc = disc;
			m_DVDTitle = titleInfo;
			CanRead = true;
			CanSeek = true;
			CanWrite = false;
			BakeSubtitle = bakeSubtitle;
			DeInterlace = true;
			FastDecode = false;
			Duration = titleInfo.Duration;
			MaxDelay = titleInfo.MaxDelay;
			if (titleInfo.IsNTSC)
			{
				// NTSC titles get 30000/1001 (about 29.97 fps); every other title is treated as 25
				// fps.
				FrameRateNumerator = 30000;
				FrameRateDenominator = 1001;
			}
			else
			{
				FrameRateNumerator = 25;
				FrameRateDenominator = 1;
			}

			// Set audio and subtitle track ids
			TitleAudioInfo audio = titleInfo.SelectedAudioInfo;
			// When no audio track is selected, AudioStreamID is not set here.
			if (audio != null)
				AudioStreamID = audio.AudioID;

			TitleSubtitleInfo subt = titleInfo.SelectedSubtitleInfo;
			if (subt != null)
			{
				// The subtitle stream is always chosen, but it is decoded only when baking was
				// asked for.
				DecodeSubtitle = bakeSubtitle;
				IgnoreSubtitle = false;
				SubtitleStreamID = subt.SubtitleID;
				ForcedSubtitlesOnly = titleInfo.ForcedSubtitlesOnly;
			}

			// Set all streams to as high as possible and defaults
			MaxAnalyze = 390000000;
			MaxProbe = 390000000;

			// Override sizes if they are set
			if (titleInfo.ProbeSizeOverride > 0)
			{
				// A positive override replaces both limits; zero or a negative value keeps the
				// default.
				MaxAnalyze = titleInfo.ProbeSizeOverride;
				MaxProbe = titleInfo.ProbeSizeOverride;
			}

			// Fix display video sizes
			if (titleInfo.IsWidescreen )
			{
				// The height stays 480 and the width follows the aspect ratio: 854 for 16:9 and
				// 640 for 4:3.
				DisplayVideoSize = new Resolution(854, 480);
			}
			else
			{
				DisplayVideoSize = new Resolution(640, 480);
			}
			IgnoreVideo = false;
			IgnoreAudio = false;

			MediaSeekUnit = SeekUnit.Byte;
			PGC pgc = disc.Titlesets[titleInfo.Titleset].IFO.VTS_PGCITI.PGCs[titleInfo.PGCIndex];
			// The first cell whose playback time is above 1.5 s and below 10 s sets
			// DiscontinuousThreshold to 3 and ends the scan. If no cell qualifies, the threshold
			// keeps its inherited value.
			for (int i = 0; i < pgc.CellCount; i++)
			{
				TimeSpan t = pgc.CellPlayback[i].PlaybackTime;
				if (t.TotalSeconds < 10)
				{
					if (pgc.CellPlayback[i].PlaybackTime.TotalSeconds > 1.5)
					{
						DiscontinuousThreshold = 3;
						break;
					}
				}
			}
			TotalSeekUnits = pgc.TotalSectorLength;
		}

		public override bool IsWidescreen
		{
			get { return m_DVDTitle.IsWidescreen; }
		}

		public override long GetTotalProgressBytes()
		{
			double percentage = 1;
			if (TrimStopTime != null)
			{
				var ts = (TimeSpan)TrimStopTime;
				if (ts.TotalMilliseconds > 0)
					percentage = ts.TotalMilliseconds / Duration.TotalMilliseconds;
			}
			// For example, 1000 sectors with a trim stop at 30 of 60 minutes gives 1000 × 2048 ×
			// 0.5 = 1,024,000 bytes. A null or zero trim stop counts the whole title.
			return (long)((TotalSeekUnits * 2048) * percentage);
		}

		public override double CurrentSeekUnits
		{
			get
			{
				if (m_InputStream == null)
					return 0;
				// Integer division turns the byte position into whole sectors, which matches
				// TotalSeekUnits.
				return m_InputStream.Position / 2048;
			}
		}

		public override bool Open()
		{
			if (m_DVDTitle == null)
			{
				Logger.WriteLine("Cannot open the DVDDecoderSettings, the DVDTitle is null");
				return false;
			}

			if (m_Disc == null)
			{
				Logger.WriteLine("Cannot open the DVDDecoderSettings, the DVDVideoDisc is null");
				return false;
			}

			try
			{
				// Falls back to audio ID 128 when no track is selected.
				int audioID = 128;
				TitleAudioInfo audio = m_DVDTitle.SelectedAudioInfo;
				if (audio != null)
					audioID = audio.AudioID;
				m_InputStream = new ValleTec.Encoding.MediaPlayer.PGCInputStream(m_Disc, m_DVDTitle.Titleset, m_DVDTitle.PGCIndex, audioID);
			}
			catch (Exception ex)
			{
				// Failures are logged and returned as false rather than rethrown.
				Logger.WriteLine("Could not open the PGC for decoding." + ex.Message);
				return false;
			}

			return true;
		}
	}
}
