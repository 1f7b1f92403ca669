using System;
using AudioSoundEditor;
using ValleTec.Core;

namespace ValleTec
{
    namespace Audio
    {
        /// <summary>
        /// Determines the type of a ring tone.
        /// </summary>
        public enum RingtoneFormats
        {
            /// <summary>
            /// Android devices.
            /// </summary>
            Android,
            /// <summary>
            /// iPhone/iPod Device.
            /// </summary>
            iPhone,
            /// <summary>
            /// Mp3 Ring Tone
            /// </summary>
            MP3,
            /// <summary>
            /// Windows Mobile PCM-8
            /// </summary>
            LPCM8,
            /// <summary>
            /// Windows Mobile PCM-16
            /// </summary>
            LPCM16,
        }

        /// <summary>
        /// Determines the type of output audio file we are writing.
        /// </summary>
        public enum AudioFileFormat
        {
            /// <summary>
            /// AAC File wrapped in an Mp4 container (iOS Devices)
            /// </summary>
            Mpeg4Audio,
            /// <summary>
            /// Raw AAC File.
            /// </summary>
            AdvancedAudioCoding,
            /// <summary>
            /// Flac Audio Codec.
            /// </summary>
            Flac,
            /// <summary>
            /// Mp3 File
            /// </summary>
            MpegLayer3,
            /// <summary>
            /// Ogg Vorbis Encoded File
            /// </summary>
            OggVorbis,
            /// <summary>
            /// Windows PCM Wave File
            /// </summary>
            Wave,
            /// <summary>
            /// WMA File
            /// </summary>
            WindowsMediaAudio,
        }


        /// <summary>
        /// Information about how we would like to encode an audio file.
        /// </summary>
        public class AudioEncodeSettings
        {
            
            /// <summary>
            /// Gets or sets the Format index used in your sound recorder or sound editor
            /// </summary>
            public int Format { get; set; }
            
            /// <summary>
            /// Gets or sets the bitrate of the encoded file
            /// </summary>
            public int Bitrate { get; set; }
            
            /// <summary>
            /// Gets or sets the sampling rate of the ecoded file.
            /// </summary>
            public int SamplingRate { get; set; }

            /// <summary>
            /// Gets or sets whether we should encode the AAC output as a true MP4File.
            /// </summary>
            public bool IsMP4 { get; set; }
            
            /// <summary>
            /// Gets or sets the encode mode for a wav file, such as 
            /// the PCM mode.
            /// </summary>
            public int WavMode { get; set; }

            /// <summary>
            /// Gets or sets the mode used for Flac Mode Compression.
            /// </summary>
            public int FlacMode { get; set; }
            
            /// <summary>
            /// Gets or sets the file extension we should encode this file as.
            /// </summary>
            public string FileExtension { get; set; }

            /// <summary>
            /// Reads and Audio File and reads its bitrate, sample rate and 
            /// default format based upon the file extension.
            /// </summary>
            /// <param name="info">Audio File Information We want to load.</param>
            /// <returns></returns>
            public bool LoadFromAudioInfo(AudioFileInfo info)
            {

                // Bitrate and sampling rate are copied even when the extension is not recognised
                // and false is returned.
                String fileName = info.FileName;
                Bitrate = info.Bitrate;
                SamplingRate = info.SamplingRate;

                // Extensions are matched by suffix only, with no dot, so a name such as "xmp3"
                // also matches as mp3.
                if (fileName.EndsWith("mp3", StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    SetAudioFileFormat(AudioFileFormat.MpegLayer3);
                }
                else if (fileName.EndsWith("m4a", StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    SetAudioFileFormat(AudioFileFormat.Mpeg4Audio);
                }
                else if (fileName.EndsWith("m4r", StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    SetAudioFileFormat(AudioFileFormat.Mpeg4Audio);
                    // This must come after SetAudioFileFormat, which sets the extension to "m4a";
                    // here it is overridden to keep "m4r".
                    FileExtension = "m4r";
                }
                else if (fileName.EndsWith("aac", StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    SetAudioFileFormat(AudioFileFormat.AdvancedAudioCoding);
                }
                else if (fileName.EndsWith("ogg", StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    SetAudioFileFormat(AudioFileFormat.OggVorbis);
                }
                else if (fileName.EndsWith("wma", StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    SetAudioFileFormat(AudioFileFormat.WindowsMediaAudio);
                }
                else if (fileName.EndsWith("wav", StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    SetAudioFileFormat(AudioFileFormat.Wave);
                }
                else if (fileName.EndsWith("flac", StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    SetAudioFileFormat(AudioFileFormat.Flac);
                }
                else
                {
                    // On an unrecognised extension the earlier Format and FileExtension values are
                    // left as they were.
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Sets the recommened audio output format for a ring tone.  This
            /// internally sets the format extension
            /// </summary>
            /// <param name="format">Output format</param>
            public void SetRingtoneFormat(RingtoneFormats format)
            {
                switch (format)
                {
                    case RingtoneFormats.Android:
                    // Android shares the MP3 preset. IsMP4 and WavMode are left untouched.
                    case RingtoneFormats.MP3:
                        Format = (int)enumEncodingFormats.ENCODING_FORMAT_MP3;
                        FileExtension = "mp3";
                        break;

                    case RingtoneFormats.LPCM8:
                        // The wave presets only choose the PCM depth; the sampling rate and
                        // bitrate are not changed.
                        Format = (int)enumEncodingFormats.ENCODING_FORMAT_WAV;
                        WavMode = (int)enumWavEncodeModes.WAV_ENCODE_PCM_8;
                        FileExtension = "wav";
                        break;
                    case RingtoneFormats.LPCM16:
                        Format = (int)enumEncodingFormats.ENCODING_FORMAT_WAV;
                        WavMode = (int)enumWavEncodeModes.WAV_ENCODE_PCM_16;
                        FileExtension = "wav";
                        break;
                    case RingtoneFormats.iPhone:
                        Format = (int)enumEncodingFormats.ENCODING_FORMAT_AAC;
                        // The iPhone preset is AAC wrapped in MP4 and saved with the "m4r"
                        // extension.
                        IsMP4 = true;
                        FileExtension = "m4r";
                        break;
                }

            }

            /// <summary>
            /// Gets the format of encoding
            /// </summary>
            /// <returns></returns>
            public AudioFileFormat GetAudioFileFormat()
            {
                // Format is stored as an int using the editor's enum values, and the recorder
                // overload compares against those same values.
                switch ((AudioSoundEditor.enumEncodingFormats)Format)
                {
                    case enumEncodingFormats.ENCODING_FORMAT_AAC:
                        if (IsMP4 == true)
                        {
                            return AudioFileFormat.Mpeg4Audio;
                        }
                        else
                        {
                            return AudioFileFormat.AdvancedAudioCoding;
                        }
                    case enumEncodingFormats.ENCODING_FORMAT_MP3:
                        return AudioFileFormat.MpegLayer3;
                    case enumEncodingFormats.ENCODING_FORMAT_OGG:
                        return AudioFileFormat.OggVorbis;
                    case enumEncodingFormats.ENCODING_FORMAT_WAV:
                        return AudioFileFormat.Wave;
                    case enumEncodingFormats.ENCODING_FORMAT_WMA:
                        return AudioFileFormat.WindowsMediaAudio;
                    case enumEncodingFormats.ENCODING_FORMAT_FLAC:
                        return AudioFileFormat.Flac;
                }

                // Any unknown Format value falls back to MpegLayer3.
                return AudioFileFormat.MpegLayer3;
            }

            /// <summary>
            /// Sets the encoding format.
            /// </summary>
            /// <param name="format">Output format</param>
            public void SetAudioFileFormat(AudioFileFormat format)
            {
                switch (format)
                {
                    case AudioFileFormat.AdvancedAudioCoding:
                        Format = (int)enumEncodingFormats.ENCODING_FORMAT_AAC;
                        IsMP4 = false;
                        FileExtension = "aac";
                        break;
                    case AudioFileFormat.Mpeg4Audio:
                        Format = (int)enumEncodingFormats.ENCODING_FORMAT_AAC;
                        IsMP4 = true;
                        FileExtension = "m4a";
                        break;
                    case AudioFileFormat.Flac:
                        Format = (int)enumEncodingFormats.ENCODING_FORMAT_FLAC;
                        // Choosing Flac always resets FlacMode to compression level 8 and WAV
                        // always resets WavMode to 32-bit PCM. Set these modes after choosing the
                        // format.
                        FlacMode = (int)enumFLACEncodeModes.FLAC_ENCODE_COMPRESSION_8;
                        FileExtension = "flac";
                        break;
                    case AudioFileFormat.MpegLayer3:
                        Format = (int)enumEncodingFormats.ENCODING_FORMAT_MP3;
                        FileExtension = "mp3";
                        break;
                    case AudioFileFormat.OggVorbis:
                        Format = (int)enumEncodingFormats.ENCODING_FORMAT_OGG;
                        FileExtension = "ogg";
                        break;
                    case AudioFileFormat.Wave:
                        Format = (int)enumEncodingFormats.ENCODING_FORMAT_WAV;
                        // This overrides any 8 or 16 bit mode set by SetRingtoneFormat, so call
                        // SetAudioFileFormat first.
                        WavMode = (int)enumWavEncodeModes.WAV_ENCODE_PCM_32;
                        FileExtension = "wav";
                        break;
                    case AudioFileFormat.WindowsMediaAudio:
                        Format = (int)enumEncodingFormats.ENCODING_FORMAT_WMA;
                        FileExtension = "wma";
                        break;
                }
            }

            /// <summary>
            /// Sets the encoder settings for the audio editor.
            /// </summary>
            /// <param name="editor">The instance of the editor we are going to change.  This change is
            /// permanent and lasts for the duration of the instance in AudioSoundEditor.</param>
            public void ApplySettings(AudioSoundEditor.AudioSoundEditor editor)
            {
                // An unknown Format falls through with no case, which leaves the editor's current
                // encoder settings unchanged.
                switch (Format)
                {
                    case (int)enumEncodingFormats.ENCODING_FORMAT_MP3:
                        editor.EncodeFormats.FormatToUse = enumEncodingFormats.ENCODING_FORMAT_MP3;
                        editor.EncodeFormats.MP3.EncodeMode = enumMp3EncodeModes.MP3_ENCODE_CBR;
                        editor.EncodeFormats.MP3.CBR = Bitrate;
                        break;
                    case (int)enumEncodingFormats.ENCODING_FORMAT_AAC:
                        editor.EncodeFormats.FormatToUse = enumEncodingFormats.ENCODING_FORMAT_AAC;
                        editor.EncodeFormats.AAC.EncodeMode = enumAacEncodeModes.AAC_ENCODE_CMDLINE;
                        // Bitrate is divided by 1000 for the command-line option, using integer
                        // division. For example, 128000 gives "-b 128" and 999 gives "-b 0".
                        editor.EncodeFormats.AAC.CustomString = "-b " + (Bitrate / 1000).ToString();
                        editor.EncodeFormats.AAC.WrapInMP4 = IsMP4;
                        break;
                    case (int)enumEncodingFormats.ENCODING_FORMAT_WMA:
                        editor.EncodeFormats.FormatToUse = enumEncodingFormats.ENCODING_FORMAT_WMA;
                        editor.EncodeFormats.WMA.EncodeMode = enumWmaEncodeModes.WMA_ENCODE_CBR;
                        editor.EncodeFormats.WMA.CBR = Bitrate;
                        break;
                    case (int)enumEncodingFormats.ENCODING_FORMAT_OGG:
                        editor.EncodeFormats.FormatToUse = enumEncodingFormats.ENCODING_FORMAT_OGG;
                        editor.EncodeFormats.OGG.EncodeMode = enumOggEncodeModes.OGG_ENCODE_CBR;
                        editor.EncodeFormats.OGG.Bitrate = Bitrate;
                        break;
                    case (int)enumEncodingFormats.ENCODING_FORMAT_WAV:
                        editor.EncodeFormats.FormatToUse = enumEncodingFormats.ENCODING_FORMAT_WAV;
                        // WavMode and FlacMode are cast straight to the editor's enums, so they
                        // must hold valid values from those enums.
                        editor.EncodeFormats.WAV.EncodeMode = (enumWavEncodeModes)WavMode;
                        break;
                    case (int)enumEncodingFormats.ENCODING_FORMAT_FLAC:
                        editor.EncodeFormats.FormatToUse = enumEncodingFormats.ENCODING_FORMAT_FLAC;
                        editor.EncodeFormats.FLAC.EncodeMode = (enumFLACEncodeModes)FlacMode;
                        break;
                }
            }

            /// <summary>
            /// Sets the encoder settings for the audio recorder.
            /// </summary>
            /// <param name="recorder">The instance of the recorder we are going to change.  This change is
            /// permanent and lasts for the duration of the instance in AudioSoundRecorder.</param>
            public void ApplySettings(AudioSoundRecorder.AudioSoundRecorder recorder)
            {
                // The same format is set for recording, exporting and CD ripping, so one settings
                // object serves both conversion and ripping.
                switch (Format)
                {
                    case (int)enumEncodingFormats.ENCODING_FORMAT_MP3:
                        recorder.EncodeFormats.ForRecording = AudioSoundRecorder.enumEncodingFormats.ENCODING_FORMAT_MP3;
                        recorder.EncodeFormats.ForExporting = AudioSoundRecorder.enumEncodingFormats.ENCODING_FORMAT_MP3;
                        recorder.EncodeFormats.ForCdRipping = AudioSoundRecorder.enumEncodingFormats.ENCODING_FORMAT_MP3;
                        recorder.EncodeFormats.MP3.EncodeMode = AudioSoundRecorder.enumMp3EncodeModes.MP3_ENCODE_CBR;
                        recorder.EncodeFormats.MP3.CBR = Bitrate;
                        break;

                    case (int)enumEncodingFormats.ENCODING_FORMAT_AAC:

                        recorder.EncodeFormats.ForRecording = AudioSoundRecorder.enumEncodingFormats.ENCODING_FORMAT_AAC;
                        recorder.EncodeFormats.ForExporting = AudioSoundRecorder.enumEncodingFormats.ENCODING_FORMAT_AAC;
                        recorder.EncodeFormats.ForCdRipping = AudioSoundRecorder.enumEncodingFormats.ENCODING_FORMAT_AAC;
                        recorder.EncodeFormats.AAC.EncodeMode = AudioSoundRecorder.enumAacEncodeModes.AAC_ENCODE_CMDLINE;
                        // The bitrate is again divided by 1000 with integer division, as in the
                        // editor overload, so 192000 gives "-b 192".
                        recorder.EncodeFormats.AAC.CustomString = "-b " + (Bitrate / 1000).ToString();
                        recorder.EncodeFormats.AAC.WrapInMP4 = IsMP4;
                        break;

                    case (int)enumEncodingFormats.ENCODING_FORMAT_WMA:

                        recorder.EncodeFormats.ForRecording = AudioSoundRecorder.enumEncodingFormats.ENCODING_FORMAT_WMA;
                        recorder.EncodeFormats.ForExporting = AudioSoundRecorder.enumEncodingFormats.ENCODING_FORMAT_WMA;
                        recorder.EncodeFormats.ForCdRipping = AudioSoundRecorder.enumEncodingFormats.ENCODING_FORMAT_WMA;
                        recorder.EncodeFormats.WMA.EncodeMode = AudioSoundRecorder.enumWmaEncodeModes.WMA_ENCODE_CBR;
                        recorder.EncodeFormats.WMA.CBR = Bitrate;
                        break;

                    case (int)enumEncodingFormats.ENCODING_FORMAT_OGG:

                        recorder.EncodeFormats.ForRecording = AudioSoundRecorder.enumEncodingFormats.ENCODING_FORMAT_OGG;
                        recorder.EncodeFormats.ForExporting = AudioSoundRecorder.enumEncodingFormats.ENCODING_FORMAT_OGG;
                        recorder.EncodeFormats.ForCdRipping = AudioSoundRecorder.enumEncodingFormats.ENCODING_FORMAT_OGG;
                        recorder.EncodeFormats.OGG.EncodeMode = AudioSoundRecorder.enumOggEncodeModes.OGG_ENCODE_CBR;
                        recorder.EncodeFormats.OGG.Bitrate = Bitrate;
                        break;
                    case (int)enumEncodingFormats.ENCODING_FORMAT_WAV:

                        recorder.EncodeFormats.ForRecording = AudioSoundRecorder.enumEncodingFormats.ENCODING_FORMAT_WAV;
                        recorder.EncodeFormats.ForExporting = AudioSoundRecorder.enumEncodingFormats.ENCODING_FORMAT_WAV;
                        recorder.EncodeFormats.ForCdRipping = AudioSoundRecorder.enumEncodingFormats.ENCODING_FORMAT_WAV;
                        // WavMode is cast to the recorder's enum, so its value must line up with
                        // the editor's enum value it was set from.
                        recorder.EncodeFormats.WAV.EncodeMode = (AudioSoundRecorder.enumWavEncodeModes)WavMode;
                        break;

                    case (int)enumEncodingFormats.ENCODING_FORMAT_FLAC:

                        recorder.EncodeFormats.ForRecording = AudioSoundRecorder.enumEncodingFormats.ENCODING_FORMAT_FLAC;
                        recorder.EncodeFormats.ForExporting = AudioSoundRecorder.enumEncodingFormats.ENCODING_FORMAT_FLAC;
                        recorder.EncodeFormats.ForCdRipping = AudioSoundRecorder.enumEncodingFormats.ENCODING_FORMAT_FLAC;
                        recorder.EncodeFormats.FLAC.EncodeMode = (AudioSoundRecorder.enumFLACEncodeModes)FlacMode;
                        break;
                }
            }
        }
    }
}
