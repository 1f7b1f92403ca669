/*
 * Holds plain settings for building a DVD menu, with no logic of their own: each icon carries its
 * decoder chain, position, size and file path, and each screen carries a background decoder, its
 * icons, next and previous buttons, duration, widescreen and NTSC flags and an output file.
 */
using ValleTec.Core;

namespace ValleTec.UDF.DVD
{
	class DVDMenuIcon
	{
		public ValleTec.Encoding.DecoderChain IconDecoderChain
		{
			set;
			get;
		}
		public System.Windows.Point IconPosition
		{
			set;
			get;
		}
		public System.Windows.Size IconSize
		{
			set;
			get;
		}
		public string IconFilePath
		{
			set;
			get;
		}
	}
	class DVDMenuScreen
	{
		public DVDMenuScreen()
		{
			// Icons start as an empty list, so callers can add to it directly, while both
			// navigation buttons start null until set.
			MenuIcons = new System.Collections.Generic.List<DVDMenuIcon>();
			NextMenuButton = null;
			PreviousMenuButton = null;
		}
		public ValleTec.Encoding.DecoderChain BackgroundDecoder
		{
			set;
			get;
		}
		public System.Collections.Generic.List<DVDMenuIcon> MenuIcons
		{
			set;
			get;
		}
		public DVDMenuIcon NextMenuButton
		{
			set;
			get;
		}
		public DVDMenuIcon PreviousMenuButton
		{
			set;
			get;
		}
		public System.TimeSpan MenuDuration
		{
			set;
			get;
		}
		public bool IsWidescreen
		{
			set;
			get;
		}
		public bool IsNTSC
		{
			set;
			get;
		}
		public string OutputFile
		{
			set;
			get;
		}
	}
}
