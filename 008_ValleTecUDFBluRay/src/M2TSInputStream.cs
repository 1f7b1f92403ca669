using System.IO;

namespace ValleTec.UDF.BluRay
{
	/// <summary>
	/// Reads one clip stream file (BDMV\STREAM\*.m2ts) of a disc; other readers may have it open too.
	/// </summary>
	public class M2TSInputStream : FileStream
	{
		public M2TSInputStream(string path)
			: base(path, FileMode.Open, FileAccess.Read, FileShare.Read)
		{
		}
	}
}
