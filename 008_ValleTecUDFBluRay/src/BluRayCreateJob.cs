/*
 * Builds the step list of a Blu-ray video burn in OnStart: the source is encoded to a temporary
 * transport stream sized to TargetSize, then muxed into a BDMV folder from a written script, then
 * the folder goes through the inherited burning steps. The temp file and mux folder paths are
 * shared between steps, so properties must be set before the job starts.
 */
namespace ValleTec.UDF.BluRay {
	using ValleTec.Burning;
	using ValleTec.Core;
	using ValleTec.Encoding;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Text;

	public class BluRayCreateJob : DataDiscBurnJob {
		public string InputFile { get; set; }
		public string ScriptPath { get; set; }
		public TimeSpan Duration { get; set; }
		public long TargetSize { get; set; }
		public DecoderChain Chain { get; set; }

		public BluRayCreateJob() {
			InputFile = null;
			ScriptPath = null;
			Chain = null;
		}

		protected override void OnStart() {
			base.OnStart();

			base.BytesToBurn = TargetSize;

			List<ProgressItem> chain = new List<ProgressItem>();
			var eti = new SimpleConvertProgressItem();
			{
				eti.Title = Lang.GetText("TEXT_BLURAY_TITLE_ENCODING");
				bool useFileDuration = true;

				// A supplied DecoderChain takes precedence over ScriptPath and InputFile, and its
				// primary video stream's duration replaces Duration.
				if (Chain == null) {
					ManagedDecoderSettings decoderSettings = null;
					if (ScriptPath != null) {
						decoderSettings = new AVSDecoderSettings(ScriptPath, Duration);
						// A script source is given Duration explicitly instead of using the file's
						// own, so AudioSync is forced to zero below.
						useFileDuration = false;
					} else {
						decoderSettings = new FileDecoderSettings(InputFile);
					}
					eti.DecodeSettings = decoderSettings;
				} else {
					eti.DecodeChain = Chain;
					Duration = Chain.PrimaryVideoStream.Duration;
				}

				string tempFile = TempManager.GetTempFile("m2ts");

				var settings = new BluRayEncoderSettings(TargetSize, Duration);
				settings.OutputPath = tempFile;
				if (!useFileDuration)
					settings.AudioSync = 0;

				eti.EncodeSettings = settings;

				chain.Add(eti);

				// The options line comes first, then one line each for the H.264 and AC3 tracks,
				// both read from the same encoded file.
				var txt = new StringBuilder();
				txt.Append("MUXOPT --no-pcr-on-video-pid --blu-ray --new-audio-pes --vbr --vbv-len=500");
				txt.AppendLine(GetChapterOption());
				txt.AppendFormat("{0}, \"{1}\", track={2}, insertSEI, contSPS", TsMuxeR.GetCodecName(CodingType.H_264), tempFile, 4113);
				txt.AppendLine();
				txt.AppendFormat("{0}, \"{1}\", track={2}", TsMuxeR.GetCodecName(CodingType.AC3), tempFile, 4352);
				txt.AppendLine();

				string datatxtfile = TempManager.GetTempFile("meta");
				File.WriteAllText(datatxtfile, txt.ToString());



				string muxPath = TempManager.GetTempFolder();

				var gen = new GenerateBluRayVideoProgressItem(ImgBurnDispatcher);
				gen.TSMuxerDataFile = datatxtfile;
				gen.OutputFolder = muxPath;
				gen.TotalBytes = TargetSize;
				gen.Title = Lang.GetText("TEXT_BLURAY_TITLE_GENERATING");
				// After generation, the BDMV index and movie object files are overwritten with
				// bundled data, and the encoded file is deleted unless a debugger is attached.
				gen.Ending += (sender, args) => {
					string index = string.Format("{0}BDMV{1}index.bdmv", FileUtil.FixFolderPath(muxPath), Path.DirectorySeparatorChar);
					string moviebd = string.Format("{0}BDMV{1}MovieObject.bdmv", FileUtil.FixFolderPath(muxPath), Path.DirectorySeparatorChar);
					if (Directory.Exists(string.Format("{0}BDMV{1}", FileUtil.FixFolderPath(muxPath), Path.DirectorySeparatorChar))) {
						File.WriteAllBytes(index, Properties.BDMVData.index);
						File.WriteAllBytes(moviebd, Properties.BDMVData.MovieObject);
					}

					if (File.Exists(tempFile) && !Debugger.IsAttached) {
						File.Delete(tempFile);
					}

				};

				chain.Add(gen);

				var burner = new BluRayVideoBurnerSettings();
				burner.WriteMethod = SolteLin.Burner.WriteMethod.BluRay;
				burner.VolumeName = VolumeName;
				burner.InputPath = muxPath;
				if (BurnToIso) {
					burner.Eject = false;
				}
				CyvevioBurnerSettings = burner;

				chain.AddRange(GetBurningChain());

				ProgressItems = chain.ToArray();
			}
		}

		/// <summary>
		/// The leading space separates this option from the preceding ones on the options line.
		/// </summary>
		protected virtual string GetChapterOption() {
			return " --auto-chapters=5";
		}
	}
}
