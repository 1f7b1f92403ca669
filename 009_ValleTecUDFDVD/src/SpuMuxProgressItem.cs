/*
 * Runs spumux as a progress item. OnStart writes a subpicture XML naming the highlight and select
 * images. It then writes a one-line batch file that pipes the input menu through spumux into the
 * output menu, and starts it through the base class. Stderr lines are filtered and logged, and the
 * first ERR: text is kept as the last message.
 */
using System;
using System.IO;
using ValleTec.Core;
using System.Windows.Threading;

namespace ValleTec.UDF.DVD
{
    internal class SpuMuxProgressItem: ProcessCallerProgressItem
    {
        public string HightlightFilePath { get; set; }

        public string SelectFilePath { get; set; }

        public string InputMenuFilePath { get; set; }

        public string OutputMenuFilePath { get; set; }

        public string XMLFile { get; set; }

        public string BatchFile { get; set; }

        public TimeSpan MenuDuration { get; set; }

        public SpuMuxProgressItem(Dispatcher dispatcher):base(dispatcher)
        {
            Title = Lang.GetText("TEXT_DVDEXTRAS_TITLE_PROCESSINGMENUBUTTONVIDEO");
        }

        /// <summary>
        /// Doubles each percent sign so the batch shell does not expand it as a variable; null
        /// passes through unchanged.
        /// </summary>
        private static string EscapeBatchText(string text)
        {
            return text == null ? text : text.Replace("%", "%%");
        }

        public override void OnStart()
        {
            Arguments = "";

            // The spu spans from zero to MenuDuration, written in TimeSpan's default string form,
            // with force set.
            string xml = string.Format("<subpictures><stream><spu start=\"00:00:00.0\" end=\"{0}\" force=\"yes\" ", MenuDuration);
            // Ampersands are escaped since the paths sit inside XML attribute values.
            xml += string.Format("highlight=\"{0}\" ", HightlightFilePath.Replace("&", "&amp;"));
            xml += string.Format("select=\"{0}\" ", SelectFilePath.Replace("&", "&amp;"));

            xml += "autooutline=\"infer\" autoorder=\"rows\"/> </stream> </subpictures>";

            File.WriteAllText(XMLFile, xml);

            string app = FileUtil.FixFolderPath(AppDomain.CurrentDomain.BaseDirectory) + "spumux.exe";
            // Where no spumux.exe ships beside the program (Linux), the system's spumux runs.
            if (!File.Exists(app))
                app = "spumux";

            // Create batch file.

            string batch = String.Format(@"""{0}"" ""{1}"" < ""{2}"" > ""{3}""",
                                                  EscapeBatchText(app), EscapeBatchText(XMLFile),
                                                  EscapeBatchText(InputMenuFilePath), EscapeBatchText(OutputMenuFilePath));

            File.WriteAllText(BatchFile, batch);

            // On Windows the batch file itself is the executable.
            ExeName = BatchFile;
            // The batch line is also a shell command line; outside Windows the shell runs it.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                ExeName = "/bin/sh";
                Arguments = "\"" + BatchFile + "\"";
            }
            
            base.OnStart();

            // An exit code of 255 is treated as success.
            if (m_Process.ExitCode == 255)
                m_Process.ExitCode = 0;
        }

        protected override void OnStdOutReceived(DataReceivedEventArgs e)
        {
            Logger.WriteLine(e.Text);

            base.OnStdOutReceived(e);
        }

        protected override void OnStdErrReceived(DataReceivedEventArgs e)
        {
            // Banner, INFO and STAT lines and blank lines are dropped before logging.
            if (e.Text.StartsWith("DVDAuthor::") ||
                e.Text.StartsWith("Build options:") ||
                e.Text.StartsWith("Send bug reports") ||
                e.Text.StartsWith("INFO:") ||
                e.Text.StartsWith("STAT:") || 
                string.IsNullOrWhiteSpace(e.Text))
                return;

            Logger.WriteLine(e.Text);

            if (e.Text.StartsWith("ERR:") && 
                string.IsNullOrWhiteSpace(m_LastMessage))
            {
                // Only the first ERR: line is kept, without its four-character prefix.
                m_LastMessage = e.Text.Substring(4);
            }
        }
    }
}
