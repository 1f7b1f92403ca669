using System;
using ValleTec.Core;
using ValleTec.Encoder;
using ValleTec.Encoding;
using ValleTec.Encoding.MediaPlayer;

namespace ValleTec.UDF.BluRay
{
	/// <summary>
	/// Decoder source for one title: reads the title's playlist as a byte stream and reports
	/// progress in 6144-byte units.
	/// </summary>
	public class BluRayDecoderSettings : StreamDecoderSettings
	{
		#region fields
		BluRayVideoDisc m_Disc;
		BlurayTitleInfo m_BlurayTitle;
		#endregion

		#region Construtors

		public BluRayDecoderSettings (BluRayVideoDisc disc, BlurayTitleInfo info, bool bake)
		{
			m_Disc = disc;
			m_BlurayTitle = info;
			CanRead = true;
			CanSeek = true;
			CanWrite = false;

			BakeSubtitle = bake;
			DeInterlace = true;
			FastDecode = false;

			DisplayVideoSize = new Resolution ((int)info.Resolution.Width, (int)info.Resolution.Height);

			IgnoreVideo = false;
			IgnoreAudio = false;

			Duration = info.Duration;

			AudioStreamID = m_BlurayTitle.SelectedAudioInfo.AudioID;
			TitleSubtitleInfo titleSubInfo = m_BlurayTitle.SelectedSubtitleInfo;
			if (titleSubInfo != null && BakeSubtitle) {
				DecodeSubtitle = true;
				IgnoreSubtitle = false;
				SubtitleStreamID = titleSubInfo.SubtitleID;
				ForcedSubtitlesOnly = info.ForcedSubtitlesOnly;
			}

			FrameRateNumerator = info.FramerateNumerator;
			FrameRateDenominator = info.FramerateDenominator;

			//when can't get the framerate, set it to 24fps. This may happen for the title extracted connected titles
			if (FrameRateNumerator == 0 || FrameRateDenominator == 0) {
				FrameRateNumerator = 24000;
				FrameRateDenominator = 1001;
			}

			MediaSeekUnit = SeekUnit.TSUnit;
			PlayListInfo selectedPlaylist = m_Disc.Playlists [info.PlaylistIndex];

			long totalBytes = 0;
			//if there are short playlist item in the playlists, we don't have the close frame, so need set the DiscontinuousThreshold
			for (int i = 0; i < selectedPlaylist.PlayList.PlayList.Length; i++) {
				if (selectedPlaylist.PlayList.PlayList [i].Duration.TotalSeconds < 10.0) {
					DiscontinuousThreshold = 3;
				}
				totalBytes += selectedPlaylist.PlayList.PlayList [i].ClipFileSize;
			}

			// 192-byte source packets times 32 gives 6144 bytes per unit; for example 61,440,000
			// bytes gives 10,000 units. Integer division drops any partial unit.
			this.TotalSeekUnits = totalBytes / 192 / 32; //convert to source package unit (6144 bytes)
		}

		#endregion

		#region public methods

		public override double CurrentSeekUnits {
			get {
				if (m_InputStream == null)
					return 0;

				// Uses the same 6144-byte unit as TotalSeekUnits, so the ratio of the two gives
				// progress.
				return m_InputStream.Position / 192 / 32;
			}
		}

		/// <summary>
		/// Scales total bytes by stop time over duration; for example a 30-minute stop on a
		/// 120-minute title reports a quarter of the bytes.
		/// </summary>
		public override long GetTotalProgressBytes ()
		{
			//if using trim, we need changing the progress ratio according to the trim setting
			double progressRatio = 1.0f;

			if (TrimStopTime != null) {
				TimeSpan stopTime = (TimeSpan)TrimStopTime;
				// A zero or negative stop time keeps the full ratio of 1.0. A zero Duration would
				// give an infinite ratio here.
				if (stopTime.TotalMilliseconds > 0) {
					progressRatio = stopTime.TotalMilliseconds / this.Duration.TotalMilliseconds;
				}
			}

			return (long)(TotalSeekUnits * 192 * 32 * progressRatio);
		}

		public override bool Open ()
		{
			//the BlurayVideoDisc should be created before opening the DecoderSetting. This should be OK as all
			//source was preloaded when selected in I/O file dialog

			//assume the BlurayVideoDisc has been loaded in main window
			if (m_BlurayTitle == null) {
				Logger.WriteLine ("Cannot open the BluRayDecoderSettings, the BlurayTitle is null");
				return false;
			}

			if (m_Disc == null) {
				Logger.WriteLine ("Cannot open the BluRayDecoderSettings, the BluRayVideoDisc is null");
				return false;
			}

			try
			{
				// PlaylistIndex must be a valid index into Disc.Playlists; an out-of-range index
				// is caught and reported as a failed open.
				PlayListInfo selectedPlaylist = m_Disc.Playlists [m_BlurayTitle.PlaylistIndex];
				m_InputStream = new PlaylistInputStream(m_Disc, selectedPlaylist); 
			} 
			catch (Exception nex) {
				Logger.WriteLine("Could not open the PGC for decoding." + nex.Message);
				return false;
			} 

			return true;
		}
#endregion

	}
}
