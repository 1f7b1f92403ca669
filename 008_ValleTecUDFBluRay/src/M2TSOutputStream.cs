using System.IO;

namespace ValleTec.UDF.BluRay
{
	/// <summary>
	/// Writes the transport stream the encoder makes for a Blu-ray to its file, replacing any file
	/// of that name.
	/// </summary>
	public class M2TSOutputStream : FileStream
	{
		public M2TSOutputStream(string path)
			: base(path, FileMode.Create, FileAccess.Write, FileShare.Read)
		{
		}
	}
}
