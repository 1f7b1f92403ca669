/*
 * Opens a DVD and turns each program chain of each titleset that has a PGC table into a
 * DVDTitleInfoEx with video format, audio and subtitle streams, and cell statistics. OnStart opens
 * the disc, looks up override data matching the disc ID and volume name, and builds the title
 * list. It then picks the main movie, from override data or from duration and cell statistics, and
 * picks episodes, from override data or through FindEpisodesByTime. GetBestAudioID supplies the
 * preferred audio stream ID per PGC for single-audio mode. Results are left in the base job's
 * Titles, MainMovieIndex and EpisodeIndexes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using ValleTec.Core;
using ValleTec.PluginInterface;
namespace ValleTec.UDF.DVD
{
	public class DVDTitleInfoJob:TitleInfoJob
	{
		public string InputPath{get;set;}
		public DVDVideoDisc Disc{get;set;}

		/// <summary>
		/// Two-byte language code that audio and subtitle language fields are compared against;
		/// only its first two bytes are ever compared.
		/// </summary>
		private byte[] m_DefaultLanguage = TitleInfo.DefaultDVDLanguageCode;
		public DVDTitleInfoJob()
		{
			Title = Lang.GetText("TEXT_DVD_TITLE_OPENINGDVD");
		}
		protected override void OnStart()
		{
			base.OnStart();
			try
			{
				// Disc must be set before the job starts. A PluginException marks the job as
				// needing a plugin, and any other failure sets ErrorMessage; in both cases the
				// method returns without producing titles.
				Disc.Open(InputPath);
			}
			catch (PluginException pex)
			{
				Logger.WriteLine(pex.Message);
				NeedsPlugin = true;
				return;
			}
			catch (Exception ex)
			{
				ErrorMessage = Lang.GetText("TEXT_DVD_ERROR_LOADINGDVD") + ex.Message;
				Logger.WriteLine(ex);
				return;
			}
			DiscOverrideXML overrideInfo = null;
			// An override entry must match both the disc ID and the volume name, ignoring case;
			// the first match wins and later entries are not looked at.
			if (null != m_TitleOverrideData)
			{

				for (int k = 0; k < m_TitleOverrideData.DVD.Length; k++)
				{
					if (m_TitleOverrideData.DVD[k].DiscID == Disc.DiscID && m_TitleOverrideData.DVD[k].VolumeName.Equals(Disc.VolumeName, StringComparison.CurrentCultureIgnoreCase))
					{
						overrideInfo = m_TitleOverrideData.DVD[k];
						break;
					}
				}
			}
			
			List<DVDTitleInfoEx> titles = new List<DVDTitleInfoEx>();
			#region TitleList
			// The titleset loop starts at 1, so entry 0 of Disc.Titlesets never becomes a title;
			// titlesets without a PGC table are skipped.
			for (int titlesetIndex = 1; titlesetIndex < Disc.Titlesets.Length; titlesetIndex++)
			{
				IFO.VTS_PGCITI_DataTable vts_pgciti = Disc.Titlesets[titlesetIndex].IFO.VTS_PGCITI;
				if (null != vts_pgciti)
				{
					for (int pgcIndex = 0; pgcIndex < vts_pgciti.PGCCount; pgcIndex++)
					{
						//Each PGC is like a DVD title we are mapping it.
						IFO.PGC pgc = vts_pgciti.PGCs[pgcIndex];
						DVDTitleInfoEx title = new DVDTitleInfoEx();
						// The name uses the titleset index and a 1-based PGC number, while
						// PGCIndex stays 0-based.
						title.Name = string.Format(Lang.GetText("TEXT_DVD_TITLENAME"), titlesetIndex, pgcIndex + 1);
						title.Duration = pgc.CellPlaybackTime;



						// Aspect and video standard come from the titleset's attributes, so every
						// PGC of one titleset gets the same values.
						title.IsWidescreen = (Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleVideoAttributes.Aspect == IFO.VideoAspectRatio.Widescreen_16x9);
						title.IsNTSC = Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleVideoAttributes.Standard == IFO.VideoStandard.NTSC;
						// Resolution is a square-pixel display size. NTSC uses 480 lines, 854 wide
						// for 16:9 (480 × 16/9 ≈ 853.3, rounded up) and 640 for 4:3. Otherwise it
						// uses 576 lines, 1024 or 768 wide, at 25 fps.
						if (title.IsNTSC)
						{
							title.FramerateNumerator = 30000;
							title.FramerateDenominator = 1001;
							if (title.IsWidescreen)
							{
								title.Resolution = new Size(854, 480);
							}
							else
							{
								title.Resolution = new Size(640, 480);
							}
						}
						else
						{
							title.FramerateNumerator = 25000;
							title.FramerateDenominator = 1000;
							if (title.IsWidescreen)
							{
								title.Resolution = new Size(1024, 576);
							}
							else
							{
								title.Resolution = new Size(768, 576);
							}
						}
						byte[] colorData = pgc.ColorTableData;
						// The palette is copied into a new array, so the title does not share the
						// PGC's array.
						title.SubtitlePalleteData = new byte[colorData.Length];
						Array.Copy(colorData, title.SubtitlePalleteData, colorData.Length);


						// It is cleared later only when single-audio mode selects a stream whose
						// language differs from the default language.
						title.ForcedSubtitlesOnly = true; //This little idea is as comprehensive as can be.  It assumes that if any of the subtitles are forced that no normal subtitles will be encoded.

						title.IsSingleAudio = IsSingleAudioMode;
						title.Titleset = titlesetIndex;
						title.PGCIndex = pgcIndex;
						//We need to find the longest sequence of sectors which might indicate a feature length film.
						title.ByteSize = pgc.TotalSectorLength * 2048L;
						uint end = 0;
						uint start = 0;
						uint lastEnd = 0;
						uint layerBreakCount = 0;//total PGC layer breaks
						long totalCellSize = 0;
						int cellLayerBreakCount = 0;
						int cellsWithoutBreaks = 0;
						// For each cell, three things are counted. A cell is sequential when it
						// starts at most 1000 sectors after the previous cell's last sector and
						// plays longer than 70 seconds. A non-seamless cell counts as a layer
						// break. Seamless cells spanning more than 400 sectors feed the average
						// cell size.
						for (int i = 0; i < pgc.CellPlayback.Length; i++)
						{
							start = (uint)pgc.CellPlayback[i].EntryPointSector;
							end = (uint)pgc.CellPlayback[i].LastSectorOfCell;

							long diff = start - lastEnd;

							if (diff >= 0 && diff <= 1000 && pgc.CellPlayback[i].PlaybackTime > TimeSpan.FromSeconds(70))
							{
								cellsWithoutBreaks++;//Sequential cell size
							}
							// lastEnd starts at 0, so the first cell counts as sequential only if
							// it begins by sector 1000.
							lastEnd = end;
							if (!pgc.CellPlayback[i].SeamlessPlayback)
							{
								layerBreakCount++;
							}
							else
							{
								//We don't want to count Navigation Packs at the front and end of PGCS
								int cellSize = (int)(end - start);
								// Example: a cell from sector 5000 to 5300 spans 300 sectors and
								// is left out of the average.
								if (cellSize > 400)
								{
									//Since a limitation exists on VOBU sizes this will tell us the average VOBU size
									totalCellSize += cellSize;
									cellLayerBreakCount++;
								}
							}
						}

						title.SequentialCellCount = cellsWithoutBreaks;
						// The average is taken over the counted seamless cells; two cells of 500
						// and 700 sectors give 600. With none counted, 0 is stored.
						if (cellLayerBreakCount > 0)
						{
							title.AverageCellSize = (int)(totalCellSize / cellLayerBreakCount);
						}
						else
						{
							title.AverageCellSize = 0;
						}
						title.IgnoreBecauseLayerBreaks = false;
						// A title is flagged when non-seamless cells reach 90% of all cells; with
						// 10 cells, 9 or more breaks flag it. A PGC with no cells has a cut-off of
						// 0 and is therefore flagged.
						double cutOff = pgc.CellPlayback.Length;
						cutOff *= .9;//90%
						if (layerBreakCount >= cutOff)
						{
							title.IgnoreBecauseLayerBreaks = true;
						}
						List<DVDTitleAudioInfoEx> audioInfo = new List<DVDTitleAudioInfoEx>();

						// Preferred stream ID for this PGC; only single-audio mode consults it.
						int bestAudioStream = GetBestAudioID(titlesetIndex, pgcIndex);
						for (int i = 0; i < pgc.AudioStatus.Length; i++)
						{
							// Only streams with a non-zero status are listed. AudioIndex keeps the
							// position in the PGC's status table, not in the list, so the indices
							// can have gaps.
							if (pgc.AudioStatus[i].Status != 0)
							{
								// Attributes are found through the stream number stored in the
								// status entry, not through the loop index.
								IFO.AudioAttributes attr = Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleAudioAttributes[pgc.AudioStatus[i].AudioStreamNumber];
								DVDTitleAudioInfoEx aInfo = new DVDTitleAudioInfoEx();

								aInfo.Name = attr.AudioDescription;
								aInfo.ParentInfo = title;
								aInfo.AudioID = attr.AudioStreamID;
								aInfo.AudioIndex = i;
								aInfo.ChannelCount = attr.Channels;
								aInfo.SampleRate = attr.SampleRate;
								if (!IsSingleAudioMode)
								{
									aInfo.IsSelected = true;
								}
								else
								{
									// In single-audio mode only the stream whose ID equals the
									// best ID is selected. If that stream's language differs from
									// the default, forced-only subtitles are turned off for the
									// title.
									aInfo.IsSelected = (aInfo.AudioID == bestAudioStream);
									if (aInfo.IsSelected)
									{
										if (attr.LanguageCode[0] != m_DefaultLanguage[0] ||
											attr.LanguageCode[1] != m_DefaultLanguage[1])
										{
											title.ForcedSubtitlesOnly = false;
										}
									}
								}
								// GroupName ties together all audio entries of one title; for
								// example, titleset 2, PGC index 0 gives "2_0".
								aInfo.GroupName = string.Format("{0}_{1}", titlesetIndex, pgcIndex);
								audioInfo.Add(aInfo);
							}
						}
						title.AudioInfo = audioInfo.ToArray();

						List<TitleSubtitleInfo> subtitleInfo = new List<TitleSubtitleInfo>();
						// Makes sure at most one subtitle per title is preselected: the first one
						// found in the default language, whether that language comes from override
						// data or from the stream's own attributes.
						bool isLanguageSelected = false;
						for (int i = 0; i < pgc.SubtitleStreamStatus.Length; i++)
						{
							if (pgc.SubtitleStreamStatus[i].Status != 0)
							{
								int subtitleStreamNumber = pgc.SubtitleStreamStatus[i].FullStreamNumber;
								// Widescreen titles use the wide stream number for the stream ID;
								// the attributes are listed by the subtitle's own index.
								if (title.IsWidescreen)
								{
									subtitleStreamNumber = pgc.SubtitleStreamStatus[i].WideStreamNumber;
								}
								// Name and language come from the attribute at loop index i, while
								// the stream ID is read from the attribute at the full or wide
								// stream number.
								IFO.SubtitleAttributes  attr = Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleSubtitleAttribues[i];
								TitleSubtitleInfo sInfo = new TitleSubtitleInfo();
								sInfo.Name = attr.SubtitleDescription;
								sInfo.ParentInfo = (TitleInfo)title;
								sInfo.SubtitleID = Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleSubtitleAttribues[subtitleStreamNumber].SubtitleStreamID;
								sInfo.SubtitleIndex = i;
								sInfo.GroupName = string.Format("sub{0}_{1}", titlesetIndex, pgcIndex);
								bool nameFromOverrideData = false;
								// Override entries use 1-based PGC and subtitle numbers, hence the
								// +1 on PGCIndex and i. A language code shorter than two UTF-8
								// bytes is ignored, and the stream keeps its own name.
								if (null != overrideInfo && null != overrideInfo.DVDSubtitles)
								{
									//The XML override data for languages is more reliable than the language field for some reason.
									for (int k = 0; k < overrideInfo.DVDSubtitles.Length; k++)
									{
										if (overrideInfo.DVDSubtitles[k].Titleset == title.Titleset &&
											overrideInfo.DVDSubtitles[k].ProgramChain == title.PGCIndex + 1 &&
											overrideInfo.DVDSubtitles[k].SubtitleIndex == i + 1)
										{
											byte[] languageBytes = System.Text.Encoding.UTF8.GetBytes(overrideInfo.DVDSubtitles[k].LanguageCode);
											if (languageBytes.Length >= 2)
											{
												nameFromOverrideData = true;
												// A later matching entry overwrites the name again,
												// but selection still happens at most once per
												// title.
												sInfo.Name = IFO.SubtitleAttributes.GetSubtitleDescription(languageBytes);
												if (languageBytes[0] == m_DefaultLanguage[0] && languageBytes[1] == m_DefaultLanguage[1] && !isLanguageSelected)
												{
													isLanguageSelected = true;
													sInfo.IsSelected = true;
												}
											}
										}
									}
								}
								// Falls back to the IFO language code only when no usable override
								// entry matched.
								if (!nameFromOverrideData)
								{
									if (attr.LanguageCode[0] == m_DefaultLanguage[0] && attr.LanguageCode[1] == m_DefaultLanguage[1] && !isLanguageSelected)
									{
										isLanguageSelected = true;
										sInfo.IsSelected = true;
									}

								}
									

								subtitleInfo.Add(sInfo);
							}
						}
						title.SubtitleInfo = subtitleInfo.ToArray();
						titles.Add(title);
					}//for (int pgcIndex = 0; pgcIndex < vts_pgciti.PGCCount; pgcIndex++)
				}//end if(null != vts_pgciti)
			}//end loop through titlesets
			// Titles are published before main-movie detection, which reads them back through
			// Titles.
			Titles = titles.ToArray();
			#endregion //titles retrieved;
			#region Read title override data
			bool overrideHasMainMovie = false;
			bool overrideHasEpisodes = false;
			// Override data is used only when an entry matched this disc. ProbeSize, when present,
			// is applied to every title.
			if (null != m_TitleOverrideData &&null != overrideInfo)
			{
				
				List<int> overrideEpisodeIndexes = new List<int>();
				
				for (int i = 0; i < Titles.Length; i++)
				{
					DVDTitleInfoEx currentTitle = Titles[i] as DVDTitleInfoEx;
					if (null != overrideInfo.ProbeSize)
					{
						if (null != overrideInfo.ProbeSize)
						{
							currentTitle.ProbeSizeOverride = overrideInfo.ProbeSize.Value;
						}
					}
					// Override titles are matched by titleset and 1-based program chain; if
					// several titles match, the last one ends up in MainMovieIndex.
					if (currentTitle.Titleset == overrideInfo.MainMovieTitle.Titleset && currentTitle.PGCIndex + 1 == overrideInfo.MainMovieTitle.ProgramChain)
					{
						overrideHasMainMovie = true;
						MainMovieIndex = i;
					}
					if (null != overrideInfo.Episodes && overrideInfo.Episodes.Length > 0)
					{
						

						
						// Each matching episode entry appends the title index, so duplicate
						// entries add it more than once. The order follows the title list, not the
						// override list.
						for (int k = 0; k < overrideInfo.Episodes.Length; k++)
						{
							if(currentTitle.Titleset == overrideInfo.Episodes[k].Titleset && currentTitle.PGCIndex + 1 == overrideInfo.Episodes[k].ProgramChain)
							{
								overrideEpisodeIndexes.Add(i);
							}
						}
					}
				}
				// Only a non-empty match list counts; otherwise episode detection by time still
				// runs.
				if (overrideEpisodeIndexes.Count > 0)
				{
					overrideHasEpisodes = true;
					EpisodeIndexes = overrideEpisodeIndexes.ToArray();
				}
			}
			#endregion
			#region Main Movie Detection
			// Two passes. The first finds the longest title not flagged for layer breaks. The
			// second looks at titles within 5 minutes of that duration and prefers the one with
			// more sequential cells, or with a clearly larger average cell size.
			if (!overrideHasMainMovie)
			{
				TimeSpan maxTime = TimeSpan.FromSeconds(0);
				long maxCellSize = 0;
				//get duration of main movie as initial value
				for (int i=0;i<Titles.Length;i++)
				{
					DVDTitleInfoEx currentTitle = Titles[i] as DVDTitleInfoEx;
					if (!currentTitle.IgnoreBecauseLayerBreaks)
					{
						// A title replaces the current pick when it is longer and has larger
						// average cells, or when it is more than three times as long whatever its
						// cell size. With a 10-minute pick, a 31-minute title wins even with
						// smaller cells, while a 20-minute one needs larger cells.
						if ((Titles[i].Duration > maxTime && currentTitle.AverageCellSize > maxCellSize) ||
						(Titles[i].Duration > maxTime + maxTime + maxTime))//If the duration is 3X as long it's probably the feature and not the trailer.
						{
							maxTime = Titles[i].Duration;
							MainMovieIndex = i;
							maxCellSize = currentTitle.AverageCellSize;
						}
					}
				}
				long longestSequenceCells = 0;
				// Both start at zero, so the first candidate needs a positive average cell size
				// and either one sequential cell or an average above 10.
				int maximumCellSize = 0;
			
				//This section attempts to find the largest main feature.  It might return
				//a chapter range if the chapter are separate PGCs
				for (int i = 0; i < Titles.Length; i++)
				{
					DVDTitleInfoEx currentTitle = Titles[i] as DVDTitleInfoEx;
					// The window lies strictly between maxTime minus 5 and plus 5 minutes; with
					// 100 minutes, 96 and 104 qualify but 95 does not.
					if (Titles[i].Duration.TotalMinutes < (maxTime.TotalMinutes + 5))
					{
						if (Titles[i].Duration.TotalMinutes > (maxTime.TotalMinutes - 5))
						{
							// The average cell size must exceed 55% of the best so far; with a
							// best of 1000, 551 passes and 550 fails.
							if (((DVDTitleInfoEx)Titles[i]).AverageCellSize > maximumCellSize * .55)
							{
								//sequential ags are better than unsequential ones
								if (currentTitle.SequentialCellCount > longestSequenceCells || (currentTitle.SequentialCellCount >= longestSequenceCells && currentTitle.AverageCellSize > maximumCellSize + 10))
								{
									// Flagged titles are checked last, so they never become the
									// pick and never raise the running best.
									if (!currentTitle.IgnoreBecauseLayerBreaks)
									{
										MainMovieIndex = i;

										longestSequenceCells = currentTitle.SequentialCellCount;
										maximumCellSize = currentTitle.AverageCellSize;
									}
								}
							}
						}
					}
				}
			}
			#endregion
			#region Find by time
			// Episodes are guessed by FindEpisodesByTime only when override data supplied none.
			if (!overrideHasEpisodes)
			{
				FindEpisodesByTime();
			}
			#endregion	
		}
		/// <summary>
		/// Scans the PGC's audio status entries in four passes with looser criteria each time and
		/// returns the stream ID of the first match. The passes look for six-channel AC3 with
		/// normal coding extension in the default language, then the same without the channel
		/// check, then AC3 in the default language with any extension, then any AC3. Entries are
		/// scanned whatever their status. Returns 0x80 when nothing matches.
		/// </summary>
		private int GetBestAudioID(int titlesetIndex, int pgcIndex)
		{
			//First pass to see if we can find one which haas 6 channnels.
			for (int i=0;i<Disc.Titlesets[titlesetIndex].IFO.VTS_PGCITI.PGCs[pgcIndex].AudioStatus.Length;i++)
			{
				int audioIndex = Disc.Titlesets[titlesetIndex].IFO.VTS_PGCITI.PGCs[pgcIndex].AudioStatus[i].AudioStreamNumber;
				
				
				if (Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleAudioAttributes[audioIndex].Channels == 6 &&
					Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleAudioAttributes[audioIndex].CodingModeExtension == ValleTec.UDF.DVD.IFO.AudioCodeingExtension.Normal &&
					Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleAudioAttributes[audioIndex].CodingMode == ValleTec.UDF.DVD.IFO.AudioCoding.AC3 &&
					Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleAudioAttributes[audioIndex].LanguageCode[0] == m_DefaultLanguage[0] &&
					Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleAudioAttributes[audioIndex].LanguageCode[1] == m_DefaultLanguage[1])			
				{
					return Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleAudioAttributes[audioIndex].AudioStreamID;
				}
			}
			//Second pass to see if we can find one with the appropriate language
			for (int i = 0; i < Disc.Titlesets[titlesetIndex].IFO.VTS_PGCITI.PGCs[pgcIndex].AudioStatus.Length; i++)
			{
				int audioIndex = Disc.Titlesets[titlesetIndex].IFO.VTS_PGCITI.PGCs[pgcIndex].AudioStatus[i].AudioStreamNumber;


				if (
					Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleAudioAttributes[audioIndex].CodingModeExtension == ValleTec.UDF.DVD.IFO.AudioCodeingExtension.Normal &&
					Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleAudioAttributes[audioIndex].CodingMode == ValleTec.UDF.DVD.IFO.AudioCoding.AC3 &&
				    Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleAudioAttributes[audioIndex].LanguageCode[0] == m_DefaultLanguage[0] &&
					Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleAudioAttributes[audioIndex].LanguageCode[1] == m_DefaultLanguage[1]
					)
				{
					return Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleAudioAttributes[audioIndex].AudioStreamID;
				}
			}
			//Third pass to see if we can find one with the appropriate audio type.
			for (int i = 0; i < Disc.Titlesets[titlesetIndex].IFO.VTS_PGCITI.PGCs[pgcIndex].AudioStatus.Length; i++)
			{
				int audioIndex = Disc.Titlesets[titlesetIndex].IFO.VTS_PGCITI.PGCs[pgcIndex].AudioStatus[i].AudioStreamNumber;

				if (
					Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleAudioAttributes[audioIndex].CodingMode == ValleTec.UDF.DVD.IFO.AudioCoding.AC3 &&
					Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleAudioAttributes[audioIndex].LanguageCode[0] == m_DefaultLanguage[0] &&
					Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleAudioAttributes[audioIndex].LanguageCode[1] == m_DefaultLanguage[1]
					)
				{
					return Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleAudioAttributes[audioIndex].AudioStreamID;
				}
			}
			//Fourth pass to see if we can find one with just the right audio.
			for (int i = 0; i < Disc.Titlesets[titlesetIndex].IFO.VTS_PGCITI.PGCs[pgcIndex].AudioStatus.Length; i++)
			{
				int audioIndex = Disc.Titlesets[titlesetIndex].IFO.VTS_PGCITI.PGCs[pgcIndex].AudioStatus[i].AudioStreamNumber;

				if (
					Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleAudioAttributes[audioIndex].CodingMode == ValleTec.UDF.DVD.IFO.AudioCoding.AC3
					)
				{
					return Disc.Titlesets[titlesetIndex].IFO.VTSI_MAT.TitleAudioAttributes[audioIndex].AudioStreamID;
				}
			}
			return 0x80;
		}
	}
}
