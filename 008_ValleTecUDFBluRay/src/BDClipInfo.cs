/*
 * Holds the bookkeeping for one Blu-ray clip: its name and paths, its original, video, audio,
 * predicted and final sizes, its duration and codec, the encoder settings and the target format,
 * plus a flag for whether a progress item already exists.
 */
using System;

namespace ValleTec.UDF.BluRay
{
	public class BDClipInfo
	{
		public string ClipName { get; set; }

		public string OriginalPath { get; set; }

		public string NewPath { get; set; }

		public long OriginalSize { get; set; }

		public long VideoSize { get; set; }

		public long PredictedSize { get; set; }

		public long ActualFinalSize { get; set; }

		public long AudioSize { get; set; }

		public TimeSpan Duration { get; set; }

		public bool Convert { get; set; }

		public string OriginalCodec {  get; set; }

		public BluRayRawH264EncoderSettings Encoder { get; set; }

		public ValleTec.UDF.BluRay.VideoFormat Format { get; set; }

		public bool ProgressItemCreated { get; set; }

		public BDClipInfo(string clipName, string originalPath, long originalSize, TimeSpan duration)
		{
			this.ClipName = clipName;
			this.OriginalPath = originalPath;
			this.OriginalSize = originalSize;
			// VideoSize starts equal to the whole original size, so audio is counted as zero until
			// AudioSize is set. Convert defaults to true and Format to p1080 until callers change
			// them.
			this.VideoSize = originalSize;
			this.AudioSize = 0;
			this.PredictedSize = 0;
			this.ActualFinalSize=0;
			this.AudioSize = 0;
			this.Duration = duration;
			this.ProgressItemCreated = false;
			this.Convert = true;
			this.OriginalCodec = "";
			this.Encoder = null;
			this.Format = VideoFormat.p1080;
		}
	}
}
