using ValleTec.Core;
using ValleTec.Encoding;

namespace ValleTec.UDF.BluRay
{
	/// <summary>
	/// Encodes a clip's video alone, 1920x1080, to a raw H.264 stream in OutputPath: the video
	/// track form tsMuxeR takes (TsMuxeR.H264OPT), muxed back with the clip's other streams.
	/// </summary>
	public class BluRayRawH264EncoderSettings : FileEncoderSettings
	{
		public BluRayRawH264EncoderSettings()
		{
			OutputFormat = Formats.H264.GetStringValue();
			VideoCodecName = VideoCodecs.H264.GetStringValue();
			AudioCodecName = AudioCodecs.NONE.GetStringValue();
			VideoSize = new Encoder.Resolution(1920, 1080);
		}
	}
}
