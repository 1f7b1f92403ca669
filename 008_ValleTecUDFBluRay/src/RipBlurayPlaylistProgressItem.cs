/*
 * Copies the playlist of a Blu-ray title, read as one stream through PlaylistInputStream, into a
 * single file at OutputPath. It updates the byte counters used for progress as it goes. Disc,
 * BlurayTitle and OutputPath must be set before OnStart runs.
 */
using System.IO;
using ValleTec.Core;


namespace ValleTec.UDF.BluRay
{
	public class RipBlurayPlaylistProgressItem:ProgressItem
	{
		#region fields and properties
		/// <summary>
		/// represents the blu-ray disc dump
		/// </summary>
		public BluRayVideoDisc Disc
		{
			get;
			set;
		}

		public BlurayTitleInfo BlurayTitle
		{
			get;
			set;
		}

		public string OutputPath
		{
			get;
			set;
		}

		#endregion
		public override void OnStart()
		{
			base.OnStart();
			var info = this.Disc.Playlists[this.BlurayTitle.PlaylistIndex];
			PlaylistInputStream tis = new PlaylistInputStream(this.Disc, info);
			this.m_TotalBytes = tis.Length;
			/*hdmv to file conversion*/
			FileStream dest = File.Create(this.OutputPath);

			byte[] buffer = new byte[204800];
			int len = tis.Read(buffer, 0, buffer.Length);
			// Cancellation is checked only between 200 KB chunks, and a cancelled copy leaves a
			// partial file.
			while (len>0 && this.m_ShouldCancel==false)
			{
				dest.Write(buffer, 0, len);
				this.m_CurrentBytes += len;
				len = tis.Read(buffer, 0, buffer.Length);
			}
			tis.Close();
			dest.Close();
		}
	}
}
