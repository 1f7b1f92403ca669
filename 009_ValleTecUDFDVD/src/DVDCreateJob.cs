using System;
using System.Collections.Generic;
using ValleTec.Burning;
using ValleTec.Core;
using ValleTec.Encoding;

namespace ValleTec.UDF.DVD
{
	public class DVDCreateJob : DVDBurnJob
	{
		public DVDCreateJob()
		{
			ScriptPath = null;
			Chain = null;
			InputFile = null;
			Chapters = new List<int>();
			IsNTSC = true;
			DVDRegionOverride = 0;
		}

		public string ScriptPath { get; set; }
		public string InputFile { get; set; }
		public TimeSpan Duration { get; set; }
		public long TargetSize { get; set; }
		public List<int> Chapters { get; set; }
		public bool IsWidescreen { get; set; }
		public DecoderChain Chain { get; set; }
		public byte DVDRegionOverride { get; set; }
		public bool IsNTSC { get; set; }
		public string OutputPath { get; set; }

		#region ProgressItem Members

		/// <summary>
		/// Builds the step chain: encode, author, set region, and burn only when OutputPath is
		/// null.
		/// </summary>
		protected override void OnStart()
		{
			base.OnStart();
			BytesToBurn = TargetSize;
			var progressItems = new List<ProgressItem>();

			bool fixDelay = true;
			var encodeAndDecodeItem = new SimpleConvertProgressItem();
			encodeAndDecodeItem.Title = Lang.GetText("TEXT_DVDEXTRAS_TITLE_ENCODINGDVDVIDEO");

			if (Chain == null)
			{
				// Add AviSynth script if one is present
				ManagedDecoderSettings inputSettings = null;
				if (ScriptPath != null)
				{
					inputSettings = new AVSDecoderSettings(ScriptPath, Duration);
					// With a script, AudioSync is left at its default only for file input; script
					// input forces it to 0 below.
					fixDelay = false;
					IsWidescreen = inputSettings.IsWidescreen;
					inputSettings.DisplayVideoSize.Width = 720;
					inputSettings.DisplayVideoSize.Height = 480;
				}
				else
				{
					// Create decoder and encoder settings
					VideoInfo info = VideoInfo.GetFromPath(InputFile);
					inputSettings = new FileDecoderSettings(info);
					inputSettings.OutputVideoSize = new ValleTec.Encoder.Resolution(
						(int)info.CompleteResolution.Width,
						(int)info.CompleteResolution.Height);
					IsWidescreen = info.IsWidescreen;
				}
				inputSettings.AudioStreamIndex = 1;
				inputSettings.DeInterlace = false;

				encodeAndDecodeItem.DecodeSettings = inputSettings;
			}
			else
			{
				encodeAndDecodeItem.DecodeChain = Chain;
				Duration = Chain.PrimaryVideoStream.Duration;
			}

			// Create tempfolder and temp filename
			string videoTemp = TempManager.GetTempFile("vob");
			var encoderSettings = new DVDEncoderSettings(TargetSize, Duration, IsNTSC);

			encoderSettings.OutputPath = videoTemp;

			if (!fixDelay)
				encoderSettings.AudioSync = 0;

			encodeAndDecodeItem.EncodeSettings = encoderSettings;

			progressItems.Add(encodeAndDecodeItem);

			// Add chapters every 5 minutes if they are not specified
			int chapterCount, i, j;
			// Without given chapters, one is placed at each whole 5-minute mark after 0 (the
			// authoring step always starts one at 0). For 23 minutes, 1380 / 300 = 4 chapters at
			// 300, 600, 900 and 1200 seconds.
			if (Chapters.Count == 0)
			{
				chapterCount = (int)(Duration.TotalSeconds / (5 * 60)); // auto-generate them
				for (i = 0; i < chapterCount; i++)
				{
					Chapters.Add((i + 1) * (5 * 60)); // one chapter for each 5 minute point
				}
			}
			else
			{
				// Add chapters every 5 minutes in addition to any specified
				double chapterLimit = 5 * 60;
				var newChapters = new List<int>();
				int currentChapter = 0;
				for (i = 0; i < Chapters.Count; i++)
				{
					int gap = Chapters[i] - currentChapter;
					// Only limit points before the given chapter are added, so a gap of exactly
					// 600 s adds one at 300 and then the chapter itself.
					chapterCount = (gap - 1) / (int)chapterLimit; // how many chapters

					for (j = 0; j < chapterCount; j++)
					{
						newChapters.Add((int)(currentChapter + (chapterLimit * (j + 1)))); // one chapter for each limit point
					}

					// A chapter at the previous one (or at 0, where authoring puts one) is not
					// added again.
					if (gap > 0)
						newChapters.Add(Chapters[i]);
					currentChapter = Chapters[i];
				}

				// The filled list replaces Chapters, so the job's own property changes during
				// OnStart.
				Chapters = newChapters;
			}

			// Add DVDAuthor prosessing item
			string outputFolder = TempManager.GetTempFolder();
			if (OutputPath != null)
				outputFolder = OutputPath;

			var dvdAuthorItem = new DVDAuthorProgressItem(ImgBurnDispatcher);
			dvdAuthorItem.InputPath = videoTemp;
			dvdAuthorItem.IsWidescreen = IsWidescreen;
			dvdAuthorItem.Chapters = Chapters;
			dvdAuthorItem.OutputPath = outputFolder;
			dvdAuthorItem.IsNTSC = IsNTSC;
			progressItems.Add(dvdAuthorItem);

			// Override DVD region
			var overrideRegionItem = new OverrideRegionProgressItem();
			// Region override is applied to the authored folder before any burning step.
			overrideRegionItem.DVDPath = FileUtil.FixFolderPath(outputFolder);
			overrideRegionItem.RegionOverride = DVDRegionOverride;
			progressItems.Add(overrideRegionItem);

			// Add burn step if we are not dumping the video to create a DVD
			if (OutputPath == null)
			{
				// Add burn step
				var burnerSettings = new DVDVideoBurnerSettings();
				burnerSettings.VolumeName = VolumeName;
				burnerSettings.InputPath = outputFolder;
				CyvevioBurnerSettings = burnerSettings;
				progressItems.AddRange(GetBurningChain());
			}

			ProgressItems = progressItems.ToArray();
		}

		#endregion
	}
}
