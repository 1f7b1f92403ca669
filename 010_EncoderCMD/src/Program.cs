/*
 * Reads encode settings from the XML string passed as the first argument and runs one encode with
 * them. The deserialized values are split between decoder settings (input path, thread count) and
 * encoder settings (output, device, frame rate, size, threads, metadata), and both are handed to a
 * SimpleEncoder. Settings are validated before the encode runs, and Cleanup runs whether or not it
 * succeeds.
 */
using System;
using ValleTec.Encoding;

namespace EncoderCMD {
	class Program {
		static void Main(string[] args)
		{
			if(args.Length <= 0)
			{
				Console.Error.WriteLine("[ERROR]: No settings specified");
				return;
			}

			// A failure before the encode starts (unreadable settings, a missing input file) is
			// reported the same way as one during it.
			AppDomain.CurrentDomain.UnhandledException += (sender, e) => {
				Console.Error.WriteLine("[ERROR]:" + ((Exception)e.ExceptionObject).Message);
				Environment.Exit(1);
			};

			var xmlString = @args[0]; //this getting the current xml - settings

			var settings = EncoderCMDSettings.DeserializeFromXML(xmlString);
			var fileDecoderSettings = new FileDecoderSettings(settings.InputPath);
			var fileEncoderSettings = new FileEncoderSettings();

			fileEncoderSettings.OutputPath = settings.OutputPath;

			fileEncoderSettings.LoadOutputDevice(EncoderCMDSettings.GetOutputDevice(settings.OutputType));

			fileEncoderSettings.VideoFrameRateNumerator = settings.VideoFrameRateNumerator;
			fileEncoderSettings.VideoFrameRateDenominator = settings.VideoFrameRateDenominator;
			// The casts drop any fractional part, so a width of 1279.9 becomes 1279.
			fileEncoderSettings.VideoSize.Width = (int)settings.VideoSize.Width;
			fileEncoderSettings.VideoSize.Height = (int)settings.VideoSize.Height;
			fileEncoderSettings.EncoderThreads = settings.ThreadCount;
			fileDecoderSettings.ThreadCount = settings.ThreadCount;

			foreach(var meta in settings.MetaData.Keys) {
				fileEncoderSettings.MetaData.Add(meta, settings.MetaData[meta]);
			}

			SimpleEncoder encoder = new SimpleEncoder();
			// The handler reads encoder.Decoder only when a frame is decoded, so assigning it
			// below still works.
			encoder.FrameDecoded += (object sender, System.EventArgs e) => {
				var totalBytes = encoder.Decoder.GetTotalProgressBytes();
				var curBytes = encoder.Decoder.GetCurrentProgressBytes(encoder.GetDecodedFrameTime());
				// The carriage return moves the cursor back, so each progress line overwrites the
				// last.
				Console.Out.Write("{0} {1}\r", totalBytes, curBytes);
			};

			encoder.Decoder = fileDecoderSettings;
			encoder.EncodeSettings = fileEncoderSettings;

			try
			{
				encoder.ValidateSettings();
				encoder.ProcessEncode();
			}
			catch(Exception ex)
			{
				// Errors here are printed and not rethrown, so the process does not exit with code
				// 1 as the unhandled-exception handler would.
				Console.Error.WriteLine("[ERROR]:" + ex.Message);
			}
			finally
			{
				encoder.Cleanup();
			}
		}
	}
}
