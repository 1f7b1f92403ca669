using System.IO;
using System.Windows.Threading;
using ValleTec.Core;

namespace ValleTec.UDF.BluRay
{
	/// <summary>
	/// Copies the BDMV folder of a disc into OutputPath (as OutputPath\BDMV), so the titles can be
	/// converted from the copy. Progress is in bytes of Disc.SizeInBytes.
	/// </summary>
	public class BlurayImportProgressItem : ProgressItem
	{
		public BluRayVideoDisc Disc { get; set; }
		public string OutputPath { get; set; }

		/// <summary>
		/// The dispatcher of the thread that made the step.
		/// </summary>
		public BlurayImportProgressItem(Dispatcher dispatcher)
		{
		}

		public override void OnStart()
		{
			base.OnStart();
			string source = Path.Combine(Disc.DiscPath, "BDMV");
			string target = Path.Combine(OutputPath, "BDMV");
			byte[] buffer = new byte[204800];
			foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(target, file.Substring(source.Length + 1));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				m_To = copy;
				using (FileStream input = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
				using (FileStream output = new FileStream(copy, FileMode.Create, FileAccess.Write))
				{
					int len = input.Read(buffer, 0, buffer.Length);
					while (len > 0)
					{
						if (m_ShouldCancel)
							return;
						output.Write(buffer, 0, len);
						m_CurrentBytes += len;
						len = input.Read(buffer, 0, buffer.Length);
					}
				}
			}
		}
	}
}
