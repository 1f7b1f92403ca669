using ValleTec.Core;

namespace ValleTec.UDF.BluRay
{
	/// <summary>
	/// A title of a Blu-ray disc: the playlist it plays (an index into BluRayVideoDisc.Playlists)
	/// and its number on the disc.
	/// </summary>
	public class BlurayTitleInfo : TitleInfo
	{
		public int PlaylistIndex { get; set; }
		public int Title { get; set; }
	}
}
