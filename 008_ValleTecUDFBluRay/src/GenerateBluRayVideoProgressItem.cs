using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Threading;
using ValleTec.Core;

namespace ValleTec.UDF.BluRay
{
	/// <summary>
	/// Runs tsMuxeR on a meta file (TSMuxerDataFile) to write the BDMV structure into
	/// OutputFolder. Progress comes from the "NN.N% complete" lines tsMuxeR prints.
	/// </summary>
	public class GenerateBluRayVideoProgressItem : ProcessCallerProgressItem
	{
		static readonly Regex ProgressExpression = new Regex(@"([0-9]+(\.[0-9]+)?)% complete");

		public string TSMuxerDataFile { get; set; }
		public string OutputFolder { get; set; }

		public GenerateBluRayVideoProgressItem(Dispatcher dispatcher)
			: base(dispatcher)
		{
			Title = Lang.GetText("TEXT_BLURAY_TITLE_GENERATING");
			ExeName = FileUtil.FixFolderPath(AppDomain.CurrentDomain.BaseDirectory) + TsMuxeR.ApplicationName;
		}

		public override void OnStart()
		{
			Arguments = string.Format("\"{0}\" \"{1}\"", TSMuxerDataFile, OutputFolder);
			base.OnStart();
		}

		protected override void OnStdOutReceived(DataReceivedEventArgs e)
		{
			Match match = ProgressExpression.Match(e.Text ?? "");
			if (match.Success)
			{
				UpdatePercent(double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) / 100.0);
			}
		}
	}
}
