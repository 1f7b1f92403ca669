using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ValleTec.Core;

namespace ValleTec.PluginInterface
{
	/// <summary>
	/// A job that lists the titles of a disc and picks its main movie and episodes. Subclasses
	/// fill Titles, MainMovieIndex and EpisodeIndexes in OnStart.
	/// </summary>
	public class TitleInfoJob : Job
	{
		protected DiscOverrideDataXML m_TitleOverrideData;

		public TitleInfoJob()
		{
			Titles = new TitleInfo[0];
			EpisodeIndexes = new int[0];
			MainMovieIndex = -1;
		}

		/// <summary>
		/// Known discs whose main movie, episodes or subtitle languages are given instead of
		/// guessed; null when there is none.
		/// </summary>
		public DiscOverrideDataXML TitleOverrideData
		{
			get { return m_TitleOverrideData; }
			set { m_TitleOverrideData = value; }
		}

		/// <summary>
		/// Set when the disc cannot be read without a plug-in.
		/// </summary>
		public bool NeedsPlugin { get; set; }

		/// <summary>
		/// Only one audio track is kept per title.
		/// </summary>
		public bool IsSingleAudioMode { get; set; }

		public TitleInfo[] Titles { get; set; }

		/// <summary>
		/// Index in Titles of the main movie, -1 when none was found.
		/// </summary>
		public int MainMovieIndex { get; set; }

		/// <summary>
		/// Indexes in Titles of the episodes of a series disc.
		/// </summary>
		public int[] EpisodeIndexes { get; set; }

		/// <summary>
		/// Titles count as episodes when at least two of them, each ten minutes or longer, last
		/// within 10% of each other; the largest such group wins, the earlier one on a tie.
		/// </summary>
		protected void FindEpisodesByTime()
		{
			List<int> best = new List<int>();
			for (int i = 0; i < Titles.Length; i++)
			{
				TimeSpan duration = Titles[i].Duration;
				if (duration.TotalMinutes < 10)
					continue;
				List<int> group = new List<int>();
				for (int k = 0; k < Titles.Length; k++)
				{
					double other = Titles[k].Duration.TotalSeconds;
					if (other >= 600 && Math.Abs(other - duration.TotalSeconds) <= duration.TotalSeconds * 0.1)
						group.Add(k);
				}
				if (group.Count > best.Count)
					best = group;
			}
			EpisodeIndexes = best.Count >= 2 ? best.ToArray() : new int[0];
		}
	}

	/// <summary>
	/// Thrown when a disc needs a plug-in to be read.
	/// </summary>
	public class PluginException : Exception
	{
		public PluginException(string message)
			: base(message)
		{
		}
	}

	/// <summary>
	/// Root of the disc override XML: one entry per known DVD.
	/// </summary>
	[XmlRoot("DiscOverrideData")]
	public class DiscOverrideDataXML
	{
		[XmlElement("DVD")]
		public DiscOverrideXML[] DVD { get; set; }
	}

	/// <summary>
	/// Override data of one disc, found by DiscID and VolumeName.
	/// </summary>
	public class DiscOverrideXML
	{
		public string DiscID { get; set; }
		public string VolumeName { get; set; }
		public int? ProbeSize { get; set; }
		public DiscOverrideTitleXML MainMovieTitle { get; set; }
		public DiscOverrideTitleXML[] Episodes { get; set; }
		public DiscOverrideSubtitleXML[] DVDSubtitles { get; set; }
	}

	/// <summary>
	/// A title by titleset and 1-based program chain number.
	/// </summary>
	public class DiscOverrideTitleXML
	{
		public int Titleset { get; set; }
		public int ProgramChain { get; set; }
	}

	/// <summary>
	/// The language of a title's subtitle, by 1-based subtitle index.
	/// </summary>
	public class DiscOverrideSubtitleXML
	{
		public int Titleset { get; set; }
		public int ProgramChain { get; set; }
		public int SubtitleIndex { get; set; }
		public string LanguageCode { get; set; }
	}
}
