/*
 * Runs dvdauthor to build a DVD title set from one input video. When no XMLPath is given, OnStart
 * writes a temporary control XML holding the destination, input file, chapter times, aspect and TV
 * standard, then passes it with -x. Stderr lines are filtered: banner, status and blank lines are
 * dropped, other lines are logged, and the first ERR: line becomes m_LastMessage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Threading;
using ValleTec.Core;

namespace ValleTec.UDF.DVD
{
    public class DVDAuthorProgressItem : ProcessCallerProgressItem
    {
        /// <summary>
        /// Placeholders: {0} destination, {1} input file, {2} chapter list, {3} aspect, {4} video
        /// format.
        /// </summary>
        private const string BASIC_XML = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><dvdauthor dest=\"{0}\"><vmgm></vmgm><titleset><titles><video format=\"{4}\" aspect=\"{3}\" /><pgc><vob file=\"{1}\" chapters=\"{2}\" /><post>exit; </post></pgc></titles></titleset></dvdauthor>";

        #region Properties

        public bool IsNTSC { get; set; }
        public string InputPath { get; set; }
        /// <summary>
        /// Chapter start times in whole seconds from the start of the input.
        /// </summary>
        public List<Int32> Chapters { get; set; }
        public bool IsWidescreen { get; set; }
        public string OutputPath { get; set; }
        public string XMLPath { get; set; }

        #endregion // Properties

        #region DVDAuthorProgressItem
        public DVDAuthorProgressItem(Dispatcher dispatcher)
            : base(dispatcher)
        {
            Title = Lang.GetText("TEXT_DVDEXTRAS_TITLE_IFOGENERATION");
            Chapters = new List<Int32>();
            ExeName = FileUtil.FixFolderPath(AppDomain.CurrentDomain.BaseDirectory) + "dvdauthor.exe";
        }
        #endregion

        #region OnStart
        public override void OnStart()
        {
            // A caller-supplied XMLPath skips generation, so then the other properties do not
            // shape the XML.
            if (string.IsNullOrWhiteSpace(XMLPath) == true)
            {
                // Chapter 0 is always at the start. For Chapters [90, 3725], the list becomes
                // 00:00:00.00,00:01:30.00,01:02:05.00.
                string chapterString = "00:00:00.00";
                for (int x = 0; x < Chapters.Count; x++)
                {
                    TimeSpan span = TimeSpan.FromSeconds(Chapters[x]);
                    chapterString += string.Format(",{0:hh}:{0:mm}:{0:ss}.00", span);
                }

                string ntscString = "ntsc";
                if (IsNTSC == false)
                {
                    ntscString = "pal";
                }

                string widescreenString = "4:3";
                if (IsWidescreen == true)
                {
                    widescreenString = "16:9";
                }

                XMLPath = TempManager.GetTempFile("xml");
                // Only ampersands are escaped in the two paths before they are placed into
                // attribute values.
                File.WriteAllText(XMLPath, string.Format(BASIC_XML, OutputPath.Replace("&", "&amp;"), InputPath.Replace("&", "&amp;"), chapterString, widescreenString, ntscString));
            }

            Arguments = string.Format("-x \"{0}\"", XMLPath);
            // Where no dvdauthor.exe ships beside the program (Linux), the system's dvdauthor runs;
            // it takes the menu video format, which the XML leaves out, from VIDEO_FORMAT.
            if (!File.Exists(ExeName))
            {
                ExeName = "dvdauthor";
                Environment.SetEnvironmentVariable("VIDEO_FORMAT", IsNTSC ? "NTSC" : "PAL");
            }
            base.OnStart();
        }
        #endregion // OnStart

        #region OnStdOutReceived
        protected override void OnStdOutReceived(DataReceivedEventArgs e)
        {
            base.OnStdOutReceived(e);
        }
        #endregion // OnStdOutReceived

        #region OnStdErrReceived
        protected override void OnStdErrReceived(DataReceivedEventArgs e)
        {
            // Banner, info, status and chapter lines are dropped and not logged.
            if (e.Text.StartsWith("DVDAuthor::") == true ||
                e.Text.StartsWith("Build options:") == true ||
                e.Text.StartsWith("Send bug reports") == true ||
                e.Text.StartsWith("INFO:") == true ||
                e.Text.StartsWith("STAT:") == true ||
                e.Text.StartsWith("CHAPTERS:") == true ||
                string.IsNullOrWhiteSpace(e.Text) == true)
            {
                return;
            }

            if (e.Text == "WARN: unknown mpeg2 aspect ratio 1")
            {
                return;
            }

            Logger.WriteLine(e.Text);

            // Only the first ERR: line is kept; the text after the four-character prefix is
            // stored, including its leading space.
            if (e.Text.StartsWith("ERR:") == true && string.IsNullOrWhiteSpace(m_LastMessage) == true)
            {
                m_LastMessage = e.Text.Substring(4);
            }
        }
        #endregion
    }
}
