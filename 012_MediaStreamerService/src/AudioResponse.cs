/*
 * Streams the requested file back over the connected socket as stereo audio, taking bitrate and
 * sample rate from the local or external music settings; only the "mp3" format sets an output
 * format and sends a 200 header before the encode runs.
 */
namespace MediaStreamerService
{
	using System;
    using MediaStreamerService.Properties;
	using ValleTec.Core;
	using ValleTec.Encoding;

	/// <summary>
	/// Sends back a converted response (MP3) at the bitrate and quality requested
	/// </summary>
	internal class AudioResponse : EncoderResponse
	{
		/// <summary>
		/// Handles the response, converting the file to the requested file and sending it back to the caller
		/// </summary>
		public override void OnHandleResponse()
		{
			base.OnHandleResponse();

			string encodeFormat = string.Empty;
			// The dictionary indexer throws KeyNotFoundException when the request carries no
			// "format" parameter.
			encodeFormat = this.Parameters["format"].ToLower();

			int bitrate = 192000;
			int samplerate = 44100;
			int nominalquality = 0;
			if (this.IsLocalConnection)
			{
				bitrate = MediaStreamerService.Properties.Settings.Default.MusicInternalBitrate;
				nominalquality = MediaStreamerService.Properties.Settings.Default.MusicInternalSampleRate;
			}
            else
            {
                bitrate = MediaStreamerService.Properties.Settings.Default.MusicExternalBitrate;
                nominalquality = MediaStreamerService.Properties.Settings.Default.MusicExternalSampleRate;
            }

			// The sample-rate setting is an index: 0 gives 44100, 1 gives 48000, and any other
			// value keeps the 44100 default.
			switch (nominalquality)
			{
				case 0:
					samplerate = 44100;
					break;
				case 1:
					samplerate = 48000;
					break;
			}

			FileDecoderSettings decodeSettings = new FileDecoderSettings(this.FilePath);

			SocketEncoderSettings encodeSettings = new SocketEncoderSettings();
			encodeSettings.ConnectedSocket = this.ConnectedSocket;

			switch (encodeFormat.ToLower())
			{
				case "mp3":
                    encodeSettings.OutputFormat = StringEnum.GetStringValue(Formats.MP3AudioOnly);
                    encodeSettings.AudioCodecName = StringEnum.GetStringValue(AudioCodecs.MP3);
					// The header goes out before encoding starts and has no Content-Length, since
					// the encoded size is not known yet.
					this.SendHeader(DateTime.Now, this.GetMimeType("mp3"), null, "200 OK");
					break;
			}

			encodeSettings.AudioBitRate = bitrate;
			encodeSettings.AudioSampleRate = samplerate;
			encodeSettings.AudioChannels = 2;
			this.ProcessEncode(decodeSettings, encodeSettings);
		}
	}
}
