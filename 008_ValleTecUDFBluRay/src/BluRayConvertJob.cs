using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Threading;
using ValleTec.Core;
using ValleTec.Encoding;
using ValleTec.Encoder;

namespace ValleTec.UDF.BluRay
{
	/// <summary>
	/// Builds the list of progress items for one disc: an optional import step, then one convert
	/// item per selected title, all stored in ProgressItems.
	/// </summary>
	public class BluRayConvertJob : ProgressItemJob
	{
		#region fields
		/// <summary>
		/// Captured when the job object is created, so the import progress item reports on the
		/// thread that built the job, not the one that runs OnStart.
		/// </summary>
		Dispatcher m_ExeDispatcher = Dispatcher.CurrentDispatcher;

		#endregion

		#region Properties		
		public BluRayVideoDisc Disc { get; set; }
		public string OutputFolder { get; set; }
		public OutputDevice Device { get; set; }
		public Resolution WidescreenResolution { get; set; }
		public Resolution FullscreenResolution { get; set; }
		public int VideoBitrate { get; set; }
		public int AudioBitrate { get; set; }

		public bool IsMovieOnly { get; set; }
		public bool IsEpisodic { get; set; }
		public BlurayTitleInfo[] Items { get; set; }
		public string[] Filenames { get; set; }
		public bool ImportMode { get; set; }	//if true, the BluRay title will be imported and converted, otherwise, the BluRay folder will be converted directly
		#endregion

		#region protected methods

		protected override void OnStart()
		{
			base.OnStart();

			//the number of file names has to match the number of titles
			if (Filenames.Length != Items.Length) {
				throw new Exception (Lang.GetText ("TEXT_BLURAY_ERROR_NOTENOUGHFILENAMES"));
			}
				
			if (IsMovieOnly) {
				Logger.WriteLine ("Converting Bluray [{0}] to {1} in Movie Only mode", this.Disc.VolumeName, this.Device.Name);
			} else if (IsEpisodic) {
				Logger.WriteLine ("Converting Bluray [{0}] to {1} in Episodic mode", this.Disc.VolumeName, this.Device.Name);
			} else {
				Logger.WriteLine ("Converting Bluray [{0}] to {1} in Advanced mode", this.Disc.VolumeName, this.Device.Name);
			}

			List<ProgressItem> items = new List<ProgressItem>();

			//if need import the Bluray title, add the import progress item to the beginning of list
			if (ImportMode) {
				BlurayImportProgressItem biProgress = new BlurayImportProgressItem (m_ExeDispatcher);
				biProgress.Title = Lang.GetText ("TEXT_BLURAY_TITLE_PREPROCESSING");
				biProgress.TotalBytes = this.Disc.SizeInBytes;
				biProgress.Disc = this.Disc;
				biProgress.OutputPath = TempManager.GetTempFolder ();
				// Redirects every later decoder to the temporary copy; the convert items read Disc
				// lazily when they open, so the swap takes effect for them.
				biProgress.Ending += (theSender, args) => {
					this.Disc.UpdateDiscPath(biProgress.OutputPath);
				};
				items.Add (biProgress);
			}

			//1 file per title
			for (int i = 0; i < Items.Length; i++) {
				BlurayTitleInfo title = Items [i];
				// A null title is skipped but its filename slot is still consumed, keeping
				// Filenames[i] aligned with Items[i].
				if (title == null)
					continue;

				Logger.WriteHeader ("Bluray title Info");
				Logger.WriteLine ("Name: {0}", title.Name);
				Logger.WriteLine ("PlaylistIndex: {0}", title.PlaylistIndex);
				Logger.WriteLine ("Title: {0}", title.Title);
				Logger.WriteLine ("Duration: {0}", title.Duration);

				//build decoder settings
				BluRayDecoderSettings decodeSettings = new BluRayDecoderSettings (this.Disc, title, true);

				//build encoder settings
				Resolution quality = WidescreenResolution;
				// Fullscreen resolution is never consulted here; every title is sized from
				// WidescreenResolution.
				string outputPath = FileUtil.GenerateFilePath (OutputFolder, Filenames [i], this.Device.FileExtension);
				FileEncoderSettings encodeSettings = new FileEncoderSettings();
				encodeSettings.LoadOutputDevice (this.Device);
				encodeSettings.VideoSize = new Resolution (quality.Width, quality.Height);
				encodeSettings.VideoBitRate = VideoBitrate;
				encodeSettings.AudioBitRate = AudioBitrate;

				encodeSettings.OutputPath = outputPath;

				Logger.WriteLine ("Output: {0}", outputPath);
				Logger.WriteLine ("Video Bitrate: {0}", this.VideoBitrate);
				Logger.WriteLine ("Audio Bitrate: {0}", this.AudioBitrate);
				Logger.WriteLine ("Resolution: {0}x{1}", quality.Width, quality.Height);
				Logger.WriteFooter ("Bluray title Info");

				//add to ProgressItems
				SimpleConvertProgressItem convertProgress = new SimpleConvertProgressItem();
				convertProgress.DecodeSettings = decodeSettings;
				convertProgress.EncodeSettings = encodeSettings;
				convertProgress.Title = String.Format (Lang.GetText("TEXT_BLURAY_CONVERTINGTITLENAME"), Path.GetFileName (outputPath));
				convertProgress.TotalBytes = title.ByteSize;

				//at the end of last item, reset the video path, so that when we import model again, we can get the same path 
				if (i == Array.FindLastIndex (Items, t => t != null)) {
					convertProgress.Ending += (theSender, args) => {
						this.Disc.ResetDiscPath();
					};
				}

				items.Add (convertProgress);
			}

			this.ProgressItems = items.ToArray ();
		}

		#endregion
	}
}
