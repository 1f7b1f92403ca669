/*
 * Drives the external tsMuxeR program through meta text files. Stream lists are turned into meta
 * lines, one per stream, each naming the codec tag from GetCodecName, the source file(s), and
 * options such as track, lang, down-conversion or mplsFile. The usual order is: write demux.meta
 * and run it, locate the extracted files with FindExtractedStreams, then feed that file-to-stream
 * list into Mux, which writes mux.meta and starts the muxer. Demux and the GetCommandLine
 * overloads only write the meta file and return the quoted argument string; Mux and Launch start
 * the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using ValleTec.UDF.BluRay;
using ValleTec.Core;

namespace ValleTec.UDF.BluRay
{
	public class TsMuxeR
	{
		/// <summary>
		/// Chosen once at type initialisation: the bare name on Unix, the .exe name elsewhere.
		/// </summary>
		public static readonly string ApplicationName = Environment.OSVersion.Platform == PlatformID.Unix ? "tsMuxeR" : "tsMuxeR.exe";
		public const string muxMetaFileName = "mux.meta";
		public const string demuxMetaFileName = "demux.meta";

        /// <summary>
        /// Header line for a muxing run; it differs from DEMUXOPT only by --blu-ray in place of
        /// --demux.
        /// </summary>
        public const string MUXOPT =  
            "MUXOPT --no-pcr-on-video-pid --blu-ray --new-audio-pes --vbr --vbv-len=500";

        public const string DEMUXOPT =
            "MUXOPT --no-pcr-on-video-pid --demux --new-audio-pes --vbr --vbv-len=500";
		/// <summary>
		/// {0} takes the H.264 file path, which is quoted inside the line.
		/// </summary>
		public const string H264OPT = "V_MPEG4/ISO/AVC, \"{0}\", insertSEI, contSPS";

        /// <summary>
        /// Maps a stream coding type to the muxer's codec tag. TRUE_HD and the AC3 Plus codes are
        /// all sent as A_AC3, and the DTS-HD variants, secondary too, as A_DTS. Any unlisted value
        /// yields an empty string, which makes an unusable meta line.
        /// </summary>
        public static string GetCodecName(CodingType streamType)
        {
            switch (streamType)
            {
                case CodingType.MPEG_1_VIDEO: return "V_MPEG-1";
                case CodingType.MPEG_2_VIDEO: return "V_MPEG-2";
                case CodingType.MPEG_1_AUDIO: return "A_MPEG-1";
                case CodingType.MPEG_2_AUDIO: return "A_MPEG-2";
                case CodingType.H_264: return "V_MPEG4/ISO/AVC";

                case CodingType.LPCM: return "A_LPCM";
                case CodingType.AC3: return "A_AC3";
                case CodingType.DTS: return "A_DTS";
                case CodingType.TRUE_HD: return "A_AC3";

                case CodingType.AC3_PLUS: return "A_AC3";
                case CodingType.DD_AC3_PLUS: return "A_AC3";
                case CodingType.DTS_HD_SECONDARY: return "A_DTS";

                case CodingType.DTS_HD: return "A_DTS";
                case CodingType.DTS_HD_MASTER: return "A_DTS";
                case CodingType.VC_1: return "V_MS/VFW/WVC1";
                case CodingType.PG: return "S_HDMV/PGS";
                case CodingType.IG: return "S_HDMV/PGS";
                case CodingType.TEXT_SUBTITLE: return "S_HDMV/PGS";
            }
            return "";
        }

        /// <summary>
        /// Output starts with the option header and the H.264 line, then one line per stream that
        /// points at the same m2ts file and picks the stream by track=PID, so the m2ts holds every
        /// listed stream.
        /// </summary>
        public static string GenerateMuxMeta(string h264File, string m2tsFile, IEnumerable<StreamInfo> m2tsStreams, bool downconvertAudio)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(MUXOPT);
            // AppendFormat adds no line break; the first AppendLine in the loop ends this line, so
            // an empty stream list leaves the H.264 line unterminated.
            sb.AppendFormat(H264OPT, h264File);
            foreach (StreamInfo info in m2tsStreams)
            {
                sb.AppendLine();
                sb.AppendFormat("{1}, \"{0}\", track={2}, lang={3}", m2tsFile, GetCodecName(info.codingType), info.numberStreamPID, info.language);
                // Only AC3_PLUS gets down-to-ac3 here, and DTS_HD and DTS_HD_MASTER get
                // down-to-dts; other codecs pass through as-is.
                if (downconvertAudio)
                {
                    if (info.codingType == CodingType.AC3_PLUS)
                        sb.Append(", down-to-ac3");
                    else if (info.codingType == CodingType.DTS_HD || info.codingType == CodingType.DTS_HD_MASTER)
                        sb.Append(", down-to-dts");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds one stand-alone meta line ending in CRLF; video lines carry the SEI/SPS options
        /// and no language, other lines carry lang.
        /// </summary>
        public static string GenerateMuxMetaSimple(string file, CodingType codingType, string language, bool isVideo)
        {
            if (isVideo)
                return string.Format("{0}, \"{1}\", insertSEI, contSPS\r\n", GetCodecName(codingType), file);
            else
                return string.Format("{0}, \"{1}\", lang={2}\r\n", GetCodecName(codingType), file, language);
        }

        /// <summary>
        /// Each key is the list of extracted files for one stream, as returned by
        /// FindExtractedStreams. Every stream becomes one line after the header, with no trailing
        /// line break.
        /// </summary>
        public static string GenerateMuxMeta(IEnumerable<KeyValuePair<List<string>, StreamInfo>> streams, bool isAudioDisconverted)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(MUXOPT);
            foreach (KeyValuePair<List<string>, StreamInfo> pair in streams)
            {
                sb.AppendLine();
                // Video lines use only the first file of the list and always the H.264 template,
                // whatever the stream's coding type.
                if (pair.Value.IsVideo)
                    sb.AppendFormat(H264OPT, pair.Key[0]);
                else
                {
                    StringBuilder sb2 = new StringBuilder();

                    CodingType codingType = pair.Value.codingType;
                    // The coding type is rewritten before the codec-tag lookup, so AC3_PLUS is
                    // looked up as AC3 and both DTS-HD codes as DTS.
                    if (isAudioDisconverted)
                    {
                        switch (codingType)
                        {
                            case CodingType.AC3_PLUS:
                                {
                                    codingType = CodingType.AC3;
                                    break;
                                }
                            case CodingType.DTS_HD:
                            case CodingType.DTS_HD_MASTER:
                                {
                                    codingType = CodingType.DTS;
                                    break;
                                }
                        }
                    }

                    // Several files for one stream are joined with '+', each quoted, e.g.
                    // ["a.dts", "a.1.dts"] becomes "a.dts"+"a.1.dts".
                    foreach (string s in pair.Key)
                    {
                        if (sb2.Length > 0)
                            sb2.Append("+");
                        sb2.Append("\"" + s + "\"");
                    }
                    sb.AppendFormat("{1}, {0}, lang={2}", sb2.ToString(), GetCodecName(codingType), pair.Value.language);
                }
            }
            return sb.ToString();
        }

		/// <summary>
		/// The container files are joined once into a '+'-separated quoted list, e.g.
		/// ["00001.m2ts", "00002.m2ts"] gives "00001.m2ts"+"00002.m2ts", and that list is repeated
		/// on each stream's line.
		/// </summary>
		public static string GenerateDemuxMeta(string[] containerFileNames, IEnumerable<StreamInfo> streams, string mplsFile, bool downconvertAudio)
		{
			StringBuilder sbFile = new StringBuilder();
			foreach (string s in containerFileNames)
			{
				if (sbFile.Length > 0)
					sbFile.Append("+");
				sbFile.AppendFormat("\"{0}\"", s);
			}
			string fileStr = sbFile.ToString();

			StringBuilder sb = new StringBuilder();
			sb.Append(DEMUXOPT);
			foreach (StreamInfo info in streams)
			{
				sb.AppendLine();
				// With an H_264 stream of PID 4113 the line starts V_MPEG4/ISO/AVC,
				// "00001.m2ts"+"00002.m2ts", track=4113.
				sb.AppendFormat("{1}, {0}, track={2}", fileStr, GetCodecName(info.codingType), info.numberStreamPID);

				//Some streams have no language
				if (!string.IsNullOrEmpty(info.language))
					sb.AppendFormat(", lang={0}", info.language);

				// Here TRUE_HD joins AC3_PLUS in getting down-to-ac3; the two DTS-HD codes get
				// down-to-dts.
				if (downconvertAudio)
				{
					switch (info.codingType)
					{
						case CodingType.AC3_PLUS:
						case CodingType.TRUE_HD:
							sb.Append(", down-to-ac3");
							break;
						case CodingType.DTS_HD:
						case CodingType.DTS_HD_MASTER:
							sb.Append(", down-to-dts");
							break;
					}
				}

				if (!string.IsNullOrEmpty(mplsFile)) //only use the MPLS file when this parameter is available
					sb.AppendFormat(", mplsFile={0}", mplsFile);
			}
			return sb.ToString();
		}

		/// <summary>
		/// The muxer is looked up in muxerFolder when one is given, otherwise by its bare name.
		/// Both arguments are wrapped in quotes so paths with spaces stay single arguments. The
		/// process runs hidden, without the shell, and is lowered to below-normal priority right
		/// after it starts.
		/// </summary>
		public static Process Launch(string metaFileName, string outputFolder, string muxerFolder, bool downconvertAudio)
		{
			string appFile = ApplicationName;
			if (!string.IsNullOrEmpty(muxerFolder))
				appFile = Path.Combine(muxerFolder, appFile);

			string args = string.Format("\"{0}\" \"{1}\"", metaFileName, outputFolder);

			ProcessStartInfo psi = new ProcessStartInfo();
			psi.FileName = appFile;
			psi.Arguments = args;
			psi.UseShellExecute = false;
			psi.CreateNoWindow = true;

			Process p = Process.Start(psi);
			p.PriorityClass = ProcessPriorityClass.BelowNormal;
			return p;
		}

		/// <summary>
		/// Creates outputFolder if needed, writes demux.meta into it, and returns the quoted
		/// argument string without starting the muxer.
		/// </summary>
		public static string Demux(string[] containerFileNames, string outputFolder, string muxerFolder, IEnumerable<StreamInfo> streams, string mplsFile, bool downconvertAudio)
		{
			string demuxMeta = TsMuxeR.GenerateDemuxMeta(containerFileNames, streams, mplsFile, downconvertAudio);
			string metaFileName = Path.Combine(outputFolder, TsMuxeR.demuxMetaFileName);
			if (!Directory.Exists(outputFolder))
				Directory.CreateDirectory(outputFolder);
			File.WriteAllText(metaFileName, demuxMeta);

            return string.Format("\"{0}\" \"{1}\"", metaFileName, outputFolder);
		}

        /// <summary>
        /// Writes the same demux.meta as Demux and returns the same argument string.
        /// </summary>
        public static string GetCommandLine(
            string[] containerFileNames, 
            string outputFolder, 
            string muxerFolder, 
            IEnumerable<StreamInfo> streams, 
            string mplsFile, 
            bool downconvertAudio)
        {
            string demuxMeta = TsMuxeR.GenerateDemuxMeta(containerFileNames, streams, mplsFile, downconvertAudio);
            string metaFileName = Path.Combine(outputFolder, TsMuxeR.demuxMetaFileName);
            if (!Directory.Exists(outputFolder))
                Directory.CreateDirectory(outputFolder);
            File.WriteAllText(metaFileName, demuxMeta);

            return string.Format("\"{0}\" \"{1}\"", metaFileName, outputFolder);
        }

        /// <summary>
        /// For each stream, collects the files in demuxFolder whose name, without extension,
        /// matches ".track_&lt;PID&gt;" optionally followed by numeric parts, skipping names
        /// containing "-comp". Streams come back in the input order with their file lists. If any
        /// stream has no matching file, a FileNotFoundException with a localised message is thrown
        /// instead of returning a partial list.
        /// </summary>
        public static List<KeyValuePair<List<string>, StreamInfo>> FindExtractedStreams(string demuxFolder, IEnumerable<StreamInfo> streams)
        {
            int counter = 0;
            string[] files = Directory.GetFiles(demuxFolder);
            bool findedFile = false;
            List<KeyValuePair<List<string>, StreamInfo>> list = new List<KeyValuePair<List<string>, StreamInfo>>();
            foreach (StreamInfo info in streams)
            {
                findedFile = false;
                counter++;

                // The pattern matches anywhere in the name after at least one character, e.g.
                // "00001.track_4352" or "00001.track_4352.1" for PID 4352.
                string trackName = string.Format(@"\.track_{0}", info.numberStreamPID);
                Regex reg = new Regex(".+" + trackName + @"(\.\d+)*");
                List<string> fileNameList = new List<string>();

                foreach (string sFile in files)
                {
                    // workaround for thumbnails 
                    if (reg.IsMatch(Path.GetFileNameWithoutExtension(sFile)) && !Path.GetFileNameWithoutExtension(sFile).Contains("-comp"))
                    {
                        fileNameList.Add(sFile);
                        findedFile = true;
                    }
                }
                if (findedFile)
                    list.Add(new KeyValuePair<List<string>, StreamInfo>(fileNameList, info));
            }

            // counter equals the number of streams, and list only gains an entry for a stream with
            // files, so the two differ exactly when some stream found nothing.
            if (list.Count != counter)
                throw new FileNotFoundException(Lang.GetText("TEXT_BLURAY_ERROR_FILESFORSTREAMSNOTFOUND"));

            return list;
        }

        /// <summary>
        /// Writes mux.meta into tmpFolder, which must already exist because only outputFolder is
        /// created here, then starts the muxer on it and returns the running process.
        /// </summary>
        public static Process Mux(string outputFolder, string tmpFolder, IEnumerable<KeyValuePair<List<string>, StreamInfo>> streams, string muxerFolder, bool downconvertAudio)
		{
            string muxMeta = TsMuxeR.GenerateMuxMeta(streams, downconvertAudio);
			string metaFileName = Path.Combine(tmpFolder, TsMuxeR.muxMetaFileName);
			if (!Directory.Exists(outputFolder))
				Directory.CreateDirectory(outputFolder);
			File.WriteAllText(metaFileName, muxMeta);

            Process muxerProcess = TsMuxeR.Launch(metaFileName, outputFolder, muxerFolder, downconvertAudio);
			return muxerProcess;
		}

        /// <summary>
        /// Writes mux.meta the same way as Mux but returns the quoted argument string instead of
        /// starting the process.
        /// </summary>
        public static string GetCommandLine(
            string outputFolder, 
            string tmpFolder, 
            IEnumerable<KeyValuePair<List<string>, StreamInfo>> streams, 
            string muxerFolder, 
            bool downconvertAudio)
        {
            string muxMeta = TsMuxeR.GenerateMuxMeta(streams, downconvertAudio);
            string metaFileName = Path.Combine(tmpFolder, TsMuxeR.muxMetaFileName);
            if (!Directory.Exists(outputFolder))
                Directory.CreateDirectory(outputFolder);
            File.WriteAllText(metaFileName, muxMeta);

            return string.Format("\"{0}\" \"{1}\"", metaFileName, outputFolder);
        }
	}
}
