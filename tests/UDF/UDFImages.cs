/*
 * Builds three disc images for the UDF tests in a fresh temporary folder, then removes that folder
 * on Dispose. The constructor first writes a source tree of two files, then runs external tools
 * through Run, which feeds a script on standard input and throws if the tool exits with a nonzero
 * code. Assign points a drive letter at an image through a process-wide environment variable.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using ZENNEDEX.NativeIO;

namespace ValleTec.Tests.UDF
{
    /// <summary>
    /// Disc images made once for the UDF tests: a plain UDF 1.02 image (genisoimage -udf), a
    /// sparable CD-RW image (mkudffs, files written with udfclient) and a VAT CD-R image (mkudffs).
    /// </summary>
    public sealed class UDFImages : IDisposable
    {
        public readonly string Folder;
        public readonly string Source;
        public readonly string Plain;
        public readonly string Sparable;
        public readonly string Vat;
        public readonly byte[] Top = System.Text.Encoding.ASCII.GetBytes("hello udf\n");
        public readonly byte[] Data;

        public UDFImages()
        {
            // A new GUID per instance keeps separate instances from sharing files.
            Folder = Path.Combine(Path.GetTempPath(), "udftests-" + Guid.NewGuid().ToString("N"));
            Source = Path.Combine(Folder, "src");
            Directory.CreateDirectory(Path.Combine(Source, "Sub"));

            // 300 * 1024 + 123 = 307323 bytes, which is 150 whole 2048-byte sectors plus 123
            // bytes, so the file ends in a partial sector.
            Data = new byte[300 * 1024 + 123];
            // The fixed seed 7 gives the same bytes on every run.
            new Random(7).NextBytes(Data);
            File.WriteAllBytes(Path.Combine(Source, "top.txt"), Top);
            File.WriteAllBytes(Path.Combine(Source, "Sub", "data.bin"), Data);

            Plain = Path.Combine(Folder, "plain.iso");
            Run("genisoimage", "-quiet -udf -V PLAINVOL -o \"" + Plain + "\" \"" + Source + "\"", null, Folder);

            Sparable = Path.Combine(Folder, "sparable.img");
            Run("mkudffs", "--media-type=cdrw --label=SPARVOL \"" + Sparable + "\" 6000", null, Folder);
            // Lists the image's volumes so that the full volume name holding SPARVOL can be read
            // from the output.
            string list = Run("udfclient", "-b 2048 \"" + Sparable + "\"", "ls\nquit\n", Source);
            string volume = Regex.Match(list, @"\S+:SPARVOL:\S+").Value;
            // The working folder is Source, so the relative paths given to put resolve to the
            // files written above.
            Run("udfclient", "-W -b 2048 \"" + Sparable + "\"",
                "cd " + volume + "\nmkdir Sub\ncd Sub\nput Sub/data.bin data.bin\ncd ..\nput top.txt\nquit\n", Source);

            Vat = Path.Combine(Folder, "vat.img");
            Run("mkudffs", "--media-type=cdr --label=VATVOL \"" + Vat + "\" 1000", null, Folder);
        }

        /// <summary>
        /// Assigns an image to a drive letter through the drive's setting.
        /// </summary>
        public static void Assign(char letter, string image)
        {
            // The variable is set for the whole process, so it remains set after the call returns.
            Environment.SetEnvironmentVariable(Cdrom.ImageSettingPrefix + letter, image);
        }

        public string Copy(string image, string name)
        {
            string copy = Path.Combine(Folder, name);
            // Overwrites any earlier copy of that name, and because the copy lives in Folder,
            // Dispose removes it.
            File.Copy(image, copy, true);
            return copy;
        }

        private static string Run(string program, string arguments, string input, string folder)
        {
            ProcessStartInfo info = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = folder
            };
            using (Process process = Process.Start(info))
            {
                process.StandardInput.Write(input ?? "");
                // Closing the input marks the end of the script.
                process.StandardInput.Close();
                // Reading standard error in the background while standard output is read keeps
                // either pipe from filling up and stalling the tool.
                System.Threading.Tasks.Task<string> error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException(program + " failed: " + output + error.Result);
                return output;
            }
        }

        public void Dispose()
        {
            try
            {
                // Only an IOException is ignored, and any other exception propagates to the
                // caller.
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
