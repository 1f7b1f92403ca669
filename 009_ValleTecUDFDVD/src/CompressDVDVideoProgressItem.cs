using System;
using System.IO;
using System.Collections.Generic;
using ValleTec.Core;
using ValleTec.Encoding;
using ValleTec.UDF.DVD.IFO;
using ValleTec.UDF.DVD.Transcoder;
using ValleTec.UDF.DVD.Properties;
using ValleTec.UDF.DVD.Compile;

namespace ValleTec.UDF.DVD
{
	/// <summary>
	/// This progress item takes a DVDDisc, and copies it to an output folder, using compression
	/// if the target size is smaller than the original size.
	/// </summary>
	public class CompressDVDVideoProgressItem : ProgressItem
	{
		DVDVideoDisc m_DVDDisc;

		/// <summary>
		/// Specifies the location of the decompressed DVD.
		/// </summary>
		public string OutputPath
		{
			set
			{
				m_OutputPath = FileUtil.FixFolderPath( value );

				// The output always ends in the VIDEO_TS folder. The folder is created only when
				// the suffix is added here.
				if( !m_OutputPath.EndsWith( "VIDEO_TS\\" ) )
				{
					m_OutputPath += "VIDEO_TS\\";

					if( !Directory.Exists( m_OutputPath ) )
					{
						// Make sure the VIDEO_TS folder exists
						Directory.CreateDirectory( m_OutputPath );
					}
				}
			}
			get
			{
				return m_OutputPath;
			}
		}

		/// <summary>
		/// Specifies which DVD is to be copied.
		/// </summary>
		public DVDVideoDisc DVDDisc
		{
			set
			{
				m_DVDDisc = value;
				m_TotalBytes = m_DVDDisc.SizeInBytes;
			}
			get
			{
				return m_DVDDisc;
			}
		}

		/// <summary>
		/// Specified the destination media size. Used for mass media creation target size.
		/// </summary>
		public long TargetSize
		{
			set
			{
				m_TargetSize = value;
			}
			get
			{
				return m_TargetSize;
			}
		}

		/// <summary>
		/// True to make a movie only copy of the DVD.
		/// </summary>
		public bool MovieOnly
		{
			set
			{
				m_MovieOnly = value;
			}
			get
			{
				return m_MovieOnly;
			}
		}

		/// <summary>
		/// Specifies the index of the main audio track to leave in a movie only copy of the DVD.
		/// </summary>
		public int DefaultAudioIndex
		{
			set
			{
				m_DefaultAudioIndex = value;
			}
			get
			{
				return m_DefaultAudioIndex;
			}
		}

		/// <summary>
		/// Specifies the index of the main subtitle track to leave in a movie only copy of the DVD.
		/// </summary>
		public int DefaultSubtitleIndex
		{
			set
			{
				m_DefaultSubtitleIndex = value;
			}
			get
			{
				return m_DefaultSubtitleIndex;
			}
		}

		/// <summary>
		/// Specifies the compression quality.
		/// </summary>
		public int Quality
		{
			set
			{
				m_Quality = value;
			}
			get
			{
				return m_Quality;
			}
		}

		/// <summary>
		/// Specifies the index of the PGC to be used for mass media creation.
		/// </summary>
		public int PGCIndex
		{
			set;
			get;
		}

		/// <summary>
		/// Specifies the index of the titleset to be used for mass media creation.
		/// </summary>
		public int TitlesetIndex
		{
			set;
			get;
		}

		/// <summary>
		/// Method is stubbed out.
		/// </summary>
		public void KeepTitlesetAudio( int titlesetIndex, int audioIndex, bool keep )
		{
		}
		
		/// <summary>
		/// Method is stubbed out.
		/// </summary>
		public void KeepTitlesetSubtitle( int titlesetIndex, int audioIndex, bool keep )
		{
		}

		string m_OutputPath = "";
		/// <summary>
		/// This is the byte size of a single-layer disc. It is divided by 2048 to give the sector
		/// budget.
		/// </summary>
		long m_TargetSize = 4700372992; // The default target is a single layer disc.
		int m_Quality = 1;
		int m_DefaultAudioIndex = -1;
		int m_DefaultSubtitleIndex = -1;

		/// <summary>
		/// Constructor for the progress item.
		/// </summary>
		public CompressDVDVideoProgressItem()
		{
			m_Title = "Compressing Dvd";
		}

		long m_CompletedBytes;
		
		// These specify adjusted admap table offsets, which are used for the 
		// transcoder to determine what was dropped and what wasn't, so
		// menu commands can be updated.
		List<long>[] m_NewVTSAdmapTable;
		List<long>[] m_OriginalVTSAdmapTable;
		List<long>[] m_NewVTSMAdmapTable;
		List<long>[] m_OriginalVTSMAdmapTable;
		long[] m_lastVTSVobuSize;
		long[] m_lastVTSMVobuSize;
		bool m_MovieOnly = false;

		public override void OnStart()
		{
			try
			{
				base.OnStart();

				m_To = m_OutputPath;
				m_From = m_DVDDisc.DiscPath;
				m_TotalBytes = m_DVDDisc.SizeInBytes;
				m_CompletedBytes = 0;
				// This value is lowered by the bytes written, but it is never read again in this
				// method.
				long accumulatedSpaceSaved = m_TargetSize;

				DVDCompressionInfo selectiveinfo = new DVDCompressionInfo( m_DVDDisc );

				// The first entry in the list is for the VMG IFO, and Menu VOB's
				// The rest of the entries are for each titlset IFO, and VOB's
				m_NewVTSAdmapTable             = new List<long>[ m_DVDDisc.Titlesets.Length + 1 ];
				m_OriginalVTSAdmapTable        = new List<long>[ m_DVDDisc.Titlesets.Length + 1 ];
				m_NewVTSMAdmapTable            = new List<long>[ m_DVDDisc.Titlesets.Length + 1 ];
				m_OriginalVTSMAdmapTable       = new List<long>[ m_DVDDisc.Titlesets.Length + 1 ];
				for( int i = 0; i <= m_DVDDisc.Titlesets.Length; i++ )
				{
					m_NewVTSAdmapTable[ i]          = new List<long>();
					m_OriginalVTSAdmapTable[ i]     = new List<long>();
					m_NewVTSMAdmapTable[ i]         = new List<long>();
					m_OriginalVTSMAdmapTable[ i]    = new List<long>();
				}
				m_lastVTSVobuSize  = new long[ m_DVDDisc.Titlesets.Length + 1 ];
				m_lastVTSMVobuSize = new long[ m_DVDDisc.Titlesets.Length + 1 ];

				if( m_MovieOnly )
				{
					// Do not consider IFO's for movie only compression
					selectiveinfo.AddInfo( new DVDSizeInfo( 0, 0, 0 ) );
				}
				else
				{
					// VMG entry values, in sectors: IFO sectors, then menu VOB sectors, then no
					// data. The list index must line up with the titleset index used in
					// CopyTitleset.
					selectiveinfo.AddInfo( new DVDSizeInfo( m_DVDDisc.Menu.IFO.VMG_MAT.LastSectorIFO + 1, (m_DVDDisc.Menu.MenuSize / 2048), 0 ) );
				}

				// The loop starts at 1 because index 0 of Titlesets lines up with the VMG entry
				// added above.
				for( int i=1; i<m_DVDDisc.Titlesets.Length; i++ )
				{
					if( m_MovieOnly && (i != TitlesetIndex) )
					{
						// Skipped titlesets get zero entries so the list positions still match the
						// titleset indices.
						selectiveinfo.AddInfo( new DVDSizeInfo( 0, 0, 0 ) );
					}
					else
					{
						selectiveinfo.AddInfo( new DVDSizeInfo(
							m_DVDDisc.Titlesets[ i].IFO.VTSI_MAT.LastSectorIFO + 1,
							(m_DVDDisc.Titlesets[ i].MenuSize / 2048),
							(m_DVDDisc.Titlesets[ i].TitlesetSize / 2048) ) );
					}
				}
 
				// This method will update the selectiveinfo.Predicted list of sizes, based off the target size
				// and the data that was passed in during instantiation.
				selectiveinfo.UpdateInfo( m_TargetSize / 2048 );
			
				IFO.VMGIfo m_VMGIfo = null;
				if( m_MovieOnly )
				{
					m_VMGIfo = new VMGIfo( IFOData.MovieOnlyIFO );
				}
				else
				{
					long bytesWritten = CopyTitleset( 0, selectiveinfo );
					accumulatedSpaceSaved -= bytesWritten;
				}
				// Prediction is run again after the VMG is copied, so later titlesets share
				// whatever space is really left.
				selectiveinfo.UpdateInfo( m_TargetSize / 2048 );

				if( m_MovieOnly == false )
				{
					// Regular titlesets imply non main movie titlesets
					for( int i=1; i<m_DVDDisc.Titlesets.Length; ++i )
					{
						if( !m_DVDDisc.Titlesets[ i].IsMainMovie )
						{
							long bytesWritten = CopyTitleset( i, selectiveinfo );
							accumulatedSpaceSaved -= bytesWritten;

							// This method will update the selectiveinfo.Predicted list of sizes, based off the target size
							// and the data that was passed in during instantiation.
							selectiveinfo.UpdateInfo( m_TargetSize / 2048 );

							if( m_ShouldCancel )
							{
								return;
							}
						}
					}

					// The main movie is copied last, so it absorbs all space left over after the
					// other titlesets use their actual sizes.
					for( int i=1; i<m_DVDDisc.Titlesets.Length; ++i )
					{
						if( m_DVDDisc.Titlesets[ i].IsMainMovie )
						{
							CopyTitleset( i, selectiveinfo );

							// The loop stops after the first main movie titleset. It returns early
							// only if the copy was cancelled.
							if( !m_ShouldCancel )
							{
								break;
							}

							return;
						}
					}
				}
				else
				{
					CopyTitleset( TitlesetIndex, selectiveinfo );
					if( m_ShouldCancel )
					{
						return;
					}

					// If only one titleset and PGC is to be copied, do some other fixups
					if( m_MovieOnly )
					{
						int titlesetIndex = TitlesetIndex;
						VTSIfo vtsIfo = m_DVDDisc.Titlesets[ TitlesetIndex].IFO;

						// Copy attributes from vts to vmg
						m_VMGIfo.CopyAudioVideoAttributes( vtsIfo );

						// Movie-only output uses a stock VMG whose first play jumps straight to
						// title 1.
						m_VMGIfo.VMG_MAT.FirstPlayPGC.CommandTable.InsertTitleJump( 1 );

						// Use PGC index for the operation
						vtsIfo.MakeMovieTitlePlayable( (int)(vtsIfo.VTS_PGCITI.PGCHeaders[ PGCIndex ].TitleNumber), PGCIndex, m_DefaultAudioIndex, m_DefaultSubtitleIndex );

						PGC pgcInUse = vtsIfo.VTS_PGCITI.PGCs[ PGCIndex ];
						// Cell tables must be rewritten only after ProcessAllVobUnits has filled
						// the admap tables for this titleset.
						UpdateCellTables( titlesetIndex, pgcInUse,
							m_OriginalVTSAdmapTable, m_NewVTSAdmapTable, m_lastVTSVobuSize );

						UpdateAdmapTable( titlesetIndex, vtsIfo.VTS_VOBU_ADMAP, m_NewVTSAdmapTable );
					}
				}

				if( m_ShouldCancel )
				{
					return;
				}

				// Save IFO Files to disk
				if( m_MovieOnly )
				{
					// Movie-only output is always written as VMG 0 plus titleset 1, whatever the
					// source index.
					m_VMGIfo.SaveIfo( m_OutputPath, 0 );
					m_DVDDisc.Titlesets[ TitlesetIndex].IFO.SaveIfo( m_OutputPath, 1 );
				}
				else
				{
					// Update admap tables
					VMGIfo ifo = m_DVDDisc.Menu.IFO;

					// VMG IFO PGCI Tables ///
					if( ifo.VMGM_PGCI_UT != null )
					{
						if( ifo.VMGM_PGCI_UT.LanguageUnitCount > 0 )
						{
							PGCI_LU_DataSection[] lus = ifo.VMGM_PGCI_UT.LanguageUnits;
							if( lus.Length > 0 )
							{
								for( int j=0; j<lus.Length; ++j )
								{
									PGC[] pgcs = ifo.VMGM_PGCI_UT.LanguageUnits[ j].LanguageUnit.PGCs;

									for( int k=0; k<pgcs.Length; ++k )
									{
										UpdateCellTables( 0, pgcs[ k],
											m_OriginalVTSMAdmapTable, m_NewVTSMAdmapTable, m_lastVTSMVobuSize );
									}
								}
							}
						}
					}

					// VMG IFO Admap tables ///
					VOBU_ADMAP_DataTable vipAdmap = m_DVDDisc.Menu.IFO.VMGM_VOBU_ADMAP;
					if( vipAdmap != null )
					{
						UpdateAdmapTable( 0, vipAdmap, m_NewVTSMAdmapTable );
					}

					m_DVDDisc.Menu.IFO.SaveIfo( m_OutputPath, 0 );
				}
			}
			catch( Exception exc )
			{
				Logger.WriteLine( "Exception thrown in compression progress OnStart." );
				Logger.WriteLine( exc );
				throw new Exception( Lang.GetText("TEXT_DVDEXTRAS_ERROR_ONSTARTEXCEPTION"), exc );
			}
		}

		/// <summary>
		/// The titleset with the given index is copied from the open DVD to the output folder.
		/// </summary>
		/// <param name="titlesetIndex"></param>
		/// <returns></returns>
		long CopyTitleset( int titlesetIndex, DVDCompressionInfo compressInfo )
		{
			TitlesetReader tsReader = null;
			TitlesetWriter tsWriter = null;
			Transcoder.Transcoder tsCompresser = null;
			long accumulatedBytesWritten  = 0;

			// Update statistics
			if( titlesetIndex == 0 )
			{
				compressInfo.Actual[ titlesetIndex].IFOSize = m_DVDDisc.Menu.IFO.VMG_MAT.LastSectorIFO + 1;
			}
			else
			{
				compressInfo.Actual[ titlesetIndex].IFOSize = m_DVDDisc.Titlesets[ titlesetIndex].IFO.VTSI_MAT.LastSectorIFO + 1;
			}

			// Create writer
			if( m_MovieOnly )
			{
				// Movie-only output always writes titleset number 1.
				tsWriter = new TitlesetWriter( m_OutputPath, 1 );
			}
			else
			{
				tsWriter = new TitlesetWriter( m_OutputPath, titlesetIndex );
			}

			// Process MENU Vob's
			if( (titlesetIndex==0 && m_DVDDisc.Menu.MenuSize > 0) || 
				(titlesetIndex!=0 && m_DVDDisc.Titlesets[ titlesetIndex].MenuSize > 0 && !m_MovieOnly) )
			{
				// Create compresser
				tsCompresser = new Transcoder.Transcoder();
				tsCompresser.SetQuality( m_Quality );

				// Open reader
				if( titlesetIndex == 0 )
				{
					// Open VMG_Menu reader
					tsReader = m_DVDDisc.Menu.Open();
					tsCompresser.SetRatio( m_DVDDisc.Menu.MenuSize,
						compressInfo.Predicted[ titlesetIndex].MenuSize * 2048 );
				}
				else
				{
					tsCompresser.SetRatio( m_DVDDisc.Titlesets[ titlesetIndex].MenuSize,
						compressInfo.Predicted[ titlesetIndex].MenuSize * 2048 );
					tsReader = m_DVDDisc.Titlesets[ titlesetIndex].OpenMenu();
				}
				tsReader.Open();

				// Open writer
				tsWriter.OpenMenu();

				ProcessAllVobUnits( tsCompresser, tsReader, tsWriter, titlesetIndex,
					m_OriginalVTSMAdmapTable, m_NewVTSMAdmapTable, m_lastVTSMVobuSize );

				// Update statistics
				m_CompletedBytes += tsReader.TotalBytesRead;
				accumulatedBytesWritten += tsWriter.BytesWritten;
				compressInfo.Actual[ titlesetIndex].MenuSize = (tsWriter.BytesWritten / 2048);

				tsWriter.Close();
				tsCompresser.Dispose();

				// Update the VTS_PGC tables here.
				// This part must be done at the end, after VOB processing has been 
				// processed.
				if( titlesetIndex > 0 )
				{
					VTSIfo ifo = m_DVDDisc.Titlesets[ titlesetIndex].IFO;

					// VTSM_PGC tables
					if( ifo.VTSM_PGCI_UT.LanguageUnitCount > 0 )
					{
						PGCI_LU_DataSection[] lus = ifo.VTSM_PGCI_UT.LanguageUnits;
						if( lus.Length > 0 )
						{
							for( int j=0; j<lus.Length; ++j )
							{
								PGC[] pgcs = ifo.VTSM_PGCI_UT.LanguageUnits[ j].LanguageUnit.PGCs;
								for( int k=0; k<pgcs.Length; ++k )
								{
									UpdateCellTables( titlesetIndex, pgcs[ k],
										m_OriginalVTSMAdmapTable, m_NewVTSMAdmapTable, m_lastVTSMVobuSize );
								}
							}
						}
					}

					// VTSM_Admap Tables
					VOBU_ADMAP_DataTable admapTable = m_DVDDisc.Titlesets[ titlesetIndex].IFO.VTSM_VOBU_ADMAP;
					UpdateAdmapTable( titlesetIndex, admapTable, m_NewVTSMAdmapTable );
				}
			}

			if( m_ShouldCancel )
			{
				return accumulatedBytesWritten;
			}

			// Process VTS Vob's ( Not the VMG )
			if( titlesetIndex > 0 )
			{
				try
				{
					tsReader = m_DVDDisc.Titlesets[ titlesetIndex].OpenTitleset();
					tsReader.Open();

					tsWriter.OpenData();

					tsCompresser = new Transcoder.Transcoder();
					tsCompresser.SetQuality( m_Quality );
					tsCompresser.SetRatio( m_DVDDisc.Titlesets[ titlesetIndex].TitlesetSize,
											compressInfo.Predicted[ titlesetIndex].DataSize * 2048 );

					ProcessAllVobUnits( tsCompresser, tsReader, tsWriter, titlesetIndex,
						m_OriginalVTSAdmapTable, m_NewVTSAdmapTable, m_lastVTSVobuSize );

					m_CompletedBytes += tsReader.TotalBytesRead;
					accumulatedBytesWritten += tsWriter.BytesWritten;
					compressInfo.Actual[ titlesetIndex].DataSize = (tsWriter.BytesWritten / 2048);

					tsWriter.Close();
					tsCompresser.Dispose();
				}
				catch( Exception exc )
				{
					Logger.WriteLine( exc );
					throw new Exception( Lang.GetText("TEXT_DVDEXTRAS_ERROR_VTSCOMPRESSION"), exc );
				}
				if( m_ShouldCancel )
				{
					return accumulatedBytesWritten;
				}

				if( m_MovieOnly == false )
				{
					VTSIfo ifo = m_DVDDisc.Titlesets[ titlesetIndex].IFO;

					// VTS_PGC tables
					if( ifo.VTS_PGCITI != null && ifo.VTS_PGCITI.PGCCount > 0 )
					{
						PGC[] pgcs = ifo.VTS_PGCITI.PGCs;

						for( int k=0; k<pgcs.Length; ++k )
						{
							UpdateCellTables( titlesetIndex, pgcs[ k],
								m_OriginalVTSAdmapTable, m_NewVTSAdmapTable, m_lastVTSVobuSize );
						}
					}

					// Update Admap table
					VOBU_ADMAP_DataTable admapTable = m_DVDDisc.Titlesets[ titlesetIndex].IFO.VTS_VOBU_ADMAP;
					UpdateAdmapTable( titlesetIndex, admapTable, m_NewVTSAdmapTable );

					// Save IFO Files to disk
					m_DVDDisc.Titlesets[ titlesetIndex].IFO.SaveIfo( m_OutputPath, titlesetIndex );

					// This adds the IFO and its backup to the bytes written.
					accumulatedBytesWritten += m_DVDDisc.Titlesets[ titlesetIndex].IFO.VTSI_MAT.SectorLength * 2048 * 2;
				}
			}

			return accumulatedBytesWritten;
		}

		// This messy function writes out Vob Units one at a time, and keeps a table of 
		// the start offsets, and the PGC sectors that need to be fixed up.
		void ProcessAllVobUnits( Transcoder.Transcoder tsCompresser,
			TitlesetReader tsReader, TitlesetWriter tsWriter, int titlesetIndex,
			List<long>[] originalAdmapTable, List<long>[] newAdmapTable, long[] lastVobuSize )
		{
			long start = 0;
			long end = 0;

			// Clear the respective admap tables
			newAdmapTable[ titlesetIndex].Clear();
			originalAdmapTable[ titlesetIndex].Clear();

			// Add a 0 starting point in both
			newAdmapTable[ titlesetIndex].Add( 0 );
			originalAdmapTable[ titlesetIndex].Add( 0 );

			while( tsCompresser.ProcessVobUnit( tsReader, tsWriter ) == 0 )
			{
				// Keep sorted table of new Vobu addresses
				long nextIndex = (tsWriter.BytesWritten / 2048) - newAdmapTable[titlesetIndex][ newAdmapTable[ titlesetIndex].Count - 1];
				// Each entry is a running total, so the list holds the output start sector of the
				// next VOB unit, counted in 2048-byte sectors from the start of this menu or data
				// area.
				newAdmapTable[ titlesetIndex].Add( nextIndex + newAdmapTable[titlesetIndex][ newAdmapTable[ titlesetIndex].Count - 1] );

				// Keep sorted table of orig Vobu addresses
				long nextOUnit = (tsReader.TotalSectorsRead - 1) - originalAdmapTable[titlesetIndex][ originalAdmapTable[ titlesetIndex].Count - 1 ];
				originalAdmapTable[ titlesetIndex].Add( nextOUnit + originalAdmapTable[titlesetIndex][ originalAdmapTable[ titlesetIndex].Count - 1 ] );

				m_CurrentBytes = (ulong)(m_CompletedBytes + tsReader.TotalBytesRead);
				// Start is set again after every unit, so when the loop ends it marks where the
				// last unit began.
				start = newAdmapTable[ titlesetIndex][ newAdmapTable[ titlesetIndex].Count - 2];

				if( tsReader.IsEOF || m_ShouldCancel )
				{
					break;
				}
			}

			end = tsWriter.BytesWritten / 2048;
			// Only the size of the final VOB unit is kept. UpdateCellTables uses it when a cell
			// ends on the last entry, because there is no next start to subtract one from.
			lastVobuSize[ titlesetIndex] = end - start;
		}

		/// <summary>
		/// Updates an admap table with new sizes.
		/// </summary>
		/// <param name="vts"></param>
		bool UpdateAdmapTable( int titlesetIndex, VOBU_ADMAP_DataTable admap, List<long>[] newAdmapTable )
		{
			if( admap == null )
			{
				return true;
			}

			try
			{
				for( int i = 0; i<admap.VOBU.Length; i++ )
				{
					if( i < newAdmapTable[ titlesetIndex].Count )
					{
						// The admap takes the new starts in order. The cast to uint assumes no
						// sector offset exceeds that range.
						admap.VOBU[i].StartSector = (uint)newAdmapTable[ titlesetIndex][ i];
					}
					else
					{
						// Set these admaps to max possible value, AFTER i, for it to not be used.
						admap.VOBU[i].StartSector = (uint)newAdmapTable[ titlesetIndex][ newAdmapTable[ titlesetIndex].Count - 1];
					}
				}
			}
			catch( Exception exc )
			{
				Logger.WriteLine( "Exception thrown when updating admap table." );
				Logger.WriteLine( exc );
				throw new Exception( Lang.GetText("TEXT_DVDEXTRAS_ERROR_ADMAPTABLES"), exc );
			}

			return true;
		}

		/// <summary>
		/// Updates pgc cells tables with new starting points based off new ADMAP offsets.
		/// This method must be done at the end, once all the Admap table processing AND VOB
		/// processing has been done.
		/// </summary>
		/// <param name="ifo"></param>
		bool UpdateCellTables( int titlesetIndex, PGC pgc,
			List<long>[] originalAdmapTable, List<long>[] newAdmapTable, long[] lastVobuSize )
		{
			try
			{
				bool foundIt = false;

				CellPlaybackData prevInfo = null;
				for( int cellIndex = 0; cellIndex < pgc.CellCount; cellIndex++ )
				{
					CellPlaybackData thisInfo = pgc.CellPlayback[ cellIndex];

					// Set up entry point. Shouldn't need a hard lookup for entry point right there since
					// it should be equal to the end of the previous cell.
					if( cellIndex > 0 )
					{
						try
						{
							// A cell after the first begins at the sector after the previous cell
							// ends. This needs prevInfo, which is set only when an earlier cell
							// was matched, so prevInfo is null if the first cell found no match.
							thisInfo.EntryPointSector = prevInfo.LastSectorOfCell + 1;
						}
						catch( NotSupportedException )
						{
						}
						catch( Exception exc )
						{
							Logger.WriteLine( "Exception thrown in UpdateIFOCellTables" );
							Logger.WriteLine( exc );
							throw new Exception( Lang.GetText("TEXT_DVDEXTRAS_ERROR_ENTRYPOINTSECTOR"), exc );
						}
					}
					// Else, the sector will be updated by the for loop below.
					else
					{
						for( int i=0; i<originalAdmapTable[ titlesetIndex].Count; i++ )
						{
							try
							{
								if( thisInfo.EntryPointSector == originalAdmapTable[ titlesetIndex][ i] )
								{
									thisInfo.EntryPointSector = (int)newAdmapTable[ titlesetIndex][ i];
									break;
								}
							}
							catch( NotSupportedException )
							{
							}
							catch( Exception exc )
							{
								Logger.WriteLine( "Exception thrown in UpdateIFOCellTables" );
								Logger.WriteLine( exc );
								throw new Exception( Lang.GetText("TEXT_DVDEXTRAS_ERROR_CELLTABLES"), exc );
							}
						}
					}

					// Set up start and end points
					foundIt = false;
					for( int i = 0; i < originalAdmapTable[ titlesetIndex].Count; i++ )
					{
						try
						{
							if( thisInfo.StartSectorOfLastVOBU == originalAdmapTable[ titlesetIndex][ i] )
							{
								thisInfo.StartSectorOfLastVOBU = (int)newAdmapTable[ titlesetIndex][ i];
								if( i < originalAdmapTable[ titlesetIndex].Count - 1 )
								{
									// A cell ends one sector before the next VOB unit's new start.
									// For example, with new starts 0, 40, 95, a match at index 1
									// gives a last sector of 94.
									thisInfo.LastSectorOfCell = (int)newAdmapTable[ titlesetIndex][ i + 1] - 1;
								}
								else
								{
									// The last table entry has no successor, so the cell end is
									// its start plus the remembered size of the last VOB unit.
									thisInfo.LastSectorOfCell = thisInfo.StartSectorOfLastVOBU + (int)lastVobuSize[ titlesetIndex];
								}
								prevInfo = thisInfo;

								foundIt = true;
								break;
							}
						}
						catch( NotSupportedException )
						{
						}
						catch( Exception exc )
						{
							Logger.WriteLine( "Exception thrown in UpdateIFOCellTables" );
							Logger.WriteLine( exc );
							throw new Exception( Lang.GetText("TEXT_DVDEXTRAS_ERROR_CELLTABLES"), exc );
						}
					}

					if( foundIt == false )
					{
						// When no exact VOB unit start matches, the cell is placed in the first
						// new interval whose original start lies beyond the old end sector.
						int z=0;
						for( z=1; z<newAdmapTable[ titlesetIndex].Count; z++ )
						{
							if( thisInfo.LastSectorOfCell < originalAdmapTable[ titlesetIndex][ z] )
							{
								thisInfo.StartSectorOfLastVOBU = (int)newAdmapTable[ titlesetIndex][ z-1];
								thisInfo.LastSectorOfCell = (int)newAdmapTable[ titlesetIndex][ z] - 1;
								prevInfo = thisInfo;
								foundIt = true;
								break;
							}
						}

						// Just in case we went to the end of the loop and found nothing
						if( !foundIt )
						{
							// When nothing matches, z equals the table count, so this uses the
							// final two entries. The table needs at least two entries, or the
							// negative index throws.
							thisInfo.StartSectorOfLastVOBU = (int)newAdmapTable[ titlesetIndex][ z-2];
							thisInfo.LastSectorOfCell = (int)newAdmapTable[ titlesetIndex][ z-1] - 1;
							prevInfo = thisInfo;
						}
					}
				}
			}
			catch( NotSupportedException )
			{
			}
			catch( Exception exc )
			{
				Logger.WriteLine( "Exception thrown in UpdateIFOCellTables" );
				Logger.WriteLine( exc );
				throw new Exception( Lang.GetText("TEXT_DVDEXTRAS_ERROR_CELLTABLES"), exc );
			}

			return true;
		}
	}

	/// <summary>
	/// This class represents the byte size for each part of a compressed or original disc.
	/// </summary>
	class DVDSizeInfo
	{
		long m_IFOSize;
		long m_MenuSize;
		long m_DataSize;

		public DVDSizeInfo()
		{
			m_IFOSize = 0;
			m_MenuSize = 0;
			m_DataSize = 0;
		}

		public DVDSizeInfo( long ifoSize, long menuSize, long dataSize )
		{
			m_IFOSize = ifoSize;
			m_MenuSize = menuSize;
			m_DataSize = dataSize;
		}

		public long TotalSize
		{
			get
			{
				// The IFO counts twice because of its backup copy. All values here are in
				// 2048-byte sectors.
				return m_IFOSize * 2 + m_MenuSize + m_DataSize;
			}
		}

		public long DataMenuSize
		{
			get
			{
				return m_MenuSize + m_DataSize;
			}
		}

		public long IFOSize
		{
			get
			{
				return m_IFOSize;
			}
			set
			{
				m_IFOSize = value;
			}
		}

		public long MenuSize
		{
			get
			{
				return m_MenuSize;
			}
			set
			{
				m_MenuSize = value;
			}
		}

		public long DataSize
		{
			get
			{
				return m_DataSize;
			}
			set
			{
				m_DataSize = value;
			}
		}
	}

	/// <summary>
	/// This class holds original, predicted and actual sizes per section, all indexed alike: VMG
	/// first, then each titleset.
	/// </summary>
	class DVDCompressionInfo
	{
		List<DVDSizeInfo> m_Original;
		List<DVDSizeInfo> m_Predicted;
		List<DVDSizeInfo> m_Actual;

		public List<DVDSizeInfo> Original
		{
			get { return m_Original;  }
		}
		public List<DVDSizeInfo> Predicted
		{
			get { return m_Predicted;  } 
		}
		public List<DVDSizeInfo> Actual
		{
			get { return m_Actual; }
		} 

		long OriginalIFOSize 
		{
			get
			{
				long total = 0;
				for( int i=0; i<m_Original.Count; ++i )
				{
					total += m_Original[ i].TotalSize - m_Original[ i].DataMenuSize;
				}
				return total;
			}
		}

		long OriginalTotalSize
		{
			get
			{
				long total = 0;
				for( int i=0; i<m_Original.Count; ++i )
				{
					total += m_Original[ i].TotalSize;
				}
				return total;
			}
		}

		public DVDCompressionInfo()
		{
			m_Original = new List<DVDSizeInfo>();
			m_Predicted = new List<DVDSizeInfo>();
			m_Actual = new List<DVDSizeInfo>();
		}

		public DVDCompressionInfo( DVDVideoDisc dvd )
		{
			m_Original = new List<DVDSizeInfo>();
			m_Predicted = new List<DVDSizeInfo>();
			m_Actual = new List<DVDSizeInfo>();
		}

		public void AddInfo( DVDSizeInfo info )
		{
			m_Original.Add( info );
			m_Predicted.Add( new DVDSizeInfo() );
			m_Actual.Add( new DVDSizeInfo() );
		}

		/// <summary>
		/// Given a sector size, this method will update all the Predicted Sizes using the compression info's
		/// Original sector size information. It does this in a way that tries to make the most of
		/// the outputSectorSize target specified.
		/// </summary>
		public void	UpdateInfo( long outputSectorSize )
		{
			// First pass, calculate constants
			long TitlesetSectorSize = 0;        // This is the amount of space occupied by all titlesets in the source DVD. This includes menu and data vobs, but not IFO's.
			long WorkingSectorSize  = outputSectorSize; // Target output sector size

			for( int i=0; i<m_Original.Count; ++i )
			{
				// A section counts as written once its actual menu or data size is nonzero. Its
				// real size is then taken from the budget instead of being predicted again.
				if( m_Actual[ i].DataMenuSize == 0 )
				{
					// TitlesetSectorSize adds up TotalSize, so the IFO sectors are counted as
					// well, even though the comment on its declaration says otherwise.
					TitlesetSectorSize += m_Original[ i].TotalSize;
				}
				else
				{
					WorkingSectorSize -= m_Actual[ i].TotalSize;
				}
			}

			// Second pass, distribute space and calculate results.
			for( int i=0; i<m_Original.Count; ++i )
			{
				// If the actual section hasn't yet been calculated, update a preedicted version.
				if( m_Actual[ i].DataMenuSize == 0 )
				{
					// Each titleset not yet written gets the share of the space left that matches
					// its share of the original size.
					double SourceTitlesetPercent = ((double)m_Original[ i].TotalSize / (double)TitlesetSectorSize);
                    if( SourceTitlesetPercent > 1.0 )
                    {
                        SourceTitlesetPercent = 1.0;
                    }

                    long MaxTitlesetOutputSectors = (long)(SourceTitlesetPercent * WorkingSectorSize);
					// IFO sectors are taken out twice because every IFO is written together with a
					// backup copy, which also explains the times-two factor in TotalSize.
					MaxTitlesetOutputSectors -= m_Original[ i].IFOSize * 2;

					// Calculate percentage of space that is data to menu.
					long SourceMenuDataSizeSectors = m_Original[ i].MenuSize + m_Original[ i].DataSize;
					// If a titleset has no menu and no data sectors, this is zero divided by zero,
					// which gives NaN. Casting NaN to long leaves the predicted size undefined.
					double MenuSizePercent  = (double)m_Original[ i].MenuSize / (double)SourceMenuDataSizeSectors;
					double DataSizePercent  = (double)m_Original[ i].DataSize / (double)SourceMenuDataSizeSectors;
                    if( MenuSizePercent > 1.0 )
                    {
                        MenuSizePercent = 1;
                    }
                    if( DataSizePercent > 1.0 )
                    {
                        DataSizePercent = 1;
                    }

					m_Predicted[ i].IFOSize     = m_Original[ i].IFOSize;
					m_Predicted[ i].MenuSize    = (long)((double)MaxTitlesetOutputSectors * MenuSizePercent);
					m_Predicted[ i].DataSize    = (long)((double)MaxTitlesetOutputSectors * DataSizePercent);
				}
			}
		}
	}
}
