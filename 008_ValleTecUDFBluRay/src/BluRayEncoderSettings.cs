/*
 * Encoder settings that send encoded bytes into an M2TS file. The constructor fixes the output
 * format and derives bitrates from a size budget. Open creates the stream from OutputPath, Write
 * forwards each buffer to it, and Close releases it. Write returns -1 until Open has succeeded and
 * again after Close, while Read and Seek answer every call with 0.
 */
using System;
using System.IO;
using ValleTec.Core;
using ValleTec.Encoding;

namespace ValleTec.UDF.BluRay
{
	//this class is used for encoding bluray, mainly for testing purpose
	internal class BluRayEncoderSettings : ManagedEncoderSettings
	{
		#region Fields
		M2TSOutputStream m_OutputStream;
		#endregion

		#region Constructors

		public BluRayEncoderSettings (long targetSize, TimeSpan duration)
		{
			ProtocolName = "streamnoseek";
			CanSeek = false;

			OutputDevice oDevice = OutputDevice.DeserializeFromResource("BluRayMovieOnly");
			LoadOutputDevice(oDevice);

			VideoSize = new Encoder.Resolution(1920, 1080);
			AudioChannels = 6;

			// Bitrates come from the target size and duration, within the device's audio and video
			// limits. The cap then allows 20% headroom, so a computed video bitrate of 8000 gives
			// a maximum of 9600.
			CalculateBitrateFromSize(targetSize, duration.TotalSeconds, (int)oDevice.MaximumAudioBitrate, (int)oDevice.MaximumVideoBitrate, (int)oDevice.MinimumAudioBitrate);
			this.VideoBitRateMax = (int)(VideoBitRate * 1.2);
		}

		#endregion

		#region Properties

		public string OutputPath { get; set; }

		#endregion

		#region Overrides

		public override bool Open ()
		{
			if (!String.IsNullOrWhiteSpace (OutputPath)) {
				try
				{
					m_OutputStream = new M2TSOutputStream(OutputPath);
				} 
				catch (Exception ex) {
					Logger.WriteLine("Could not open the output m2ts file for encoding." + ex.Message);
					return false;
				}
			} 
			else {
				Logger.WriteLine("No output file specified for encoding.");
				return false;
			}

			return true;
		}

		public override bool Close ()
		{
			// Clearing the field makes a second Close do nothing and makes later Write calls fail
			// with -1.
			if (m_OutputStream != null) {
				m_OutputStream.Close ();
				m_OutputStream = null;
			}
				
			return true;
		}

		public override int Read (byte[] buf, int size)
		{
			return 0;
		}

		public override int Write (byte[] buf, int size)
		{
			if (m_OutputStream == null) {
				Logger.WriteLine ("BluRayEncoderSettings: Output stream is null.");
				return -1;
			}

			try
			{
				m_OutputStream.Write (buf, 0, size);
			} 
			catch (Exception ex) {
				Logger.WriteLine ("BluRayEncoderSettings: Output stream failed to write data. " + ex.Message);
				Logger.WriteLine ("BluRayEncoderSettings: " + m_OutputStream.Position + ". Stream Length: " + m_OutputStream.Length);
				return -1;
			}
				
			return size;
		}

		public override long Seek (long pos, int whence)
		{
			return 0;
		}

		#endregion
	}
}
