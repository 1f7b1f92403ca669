using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using SolteLin.Burner;
using ValleTec.Burning;
using ValleTec.Core;
using Xunit;

namespace ValleTec.Tests.Burning
{
    /// <summary>
    /// The burning tests share the drive setting of the burner SDK stand-in, so they run one
    /// after another.
    /// </summary>
    [CollectionDefinition("Burning", DisableParallelization = true)]
    public class BurningCollection
    {
    }

    /// <summary>
    /// A temp folder with the file-backed drives of the SDK stand-in and the test data.
    /// </summary>
    public class BurnDrives : IDisposable
    {
        public const long DvdSectors = 2295104;

        public string Folder { get; private set; }

        public BurnDrives()
        {
            Folder = Path.Combine(Path.GetTempPath(), "vt-burn-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
        }

        /// <summary>
        /// Sets the drives up: each is (profile, backing file content or null for no medium).
        /// Returns the backing files, one per drive (E:, F:, ...).
        /// </summary>
        public string[] SetDrives(params Tuple<string, byte[]>[] drives)
        {
            var backing = new string[drives.Length];
            var setting = new System.Text.StringBuilder();
            for (int i = 0; i < drives.Length; i++)
            {
                backing[i] = Path.Combine(Folder, "drive" + i + "-" + Guid.NewGuid().ToString("N") + ".img");
                if (drives[i].Item2 != null)
                    File.WriteAllBytes(backing[i], drives[i].Item2);
                setting.AppendFormat("{0},{1},{2},{3};", (char)('E' + i), drives[i].Item1, DvdSectors, backing[i]);
            }
            Environment.SetEnvironmentVariable(Engine.DrivesSetting, setting.ToString());
            return backing;
        }

        public static Tuple<string, byte[]> Drive(string profile, byte[] content)
        {
            return Tuple.Create(profile, content);
        }

        /// <summary>
        /// Opens the burner and selects the drive at index (or an image target: 1024, 2048).
        /// </summary>
        public static T Open<T>(int index) where T : Burner, new()
        {
            T burner = new T();
            burner.Open();
            DeviceInfo[] devices = burner.EnumerateDevices();
            Assert.Contains(devices, d => d.Index == index);
            burner.SelectDevice(index, true);
            return burner;
        }

        /// <summary>
        /// A folder with a text file and a binary file in a subfolder.
        /// </summary>
        public string MakeSourceFolder(out byte[] binary)
        {
            string source = Path.Combine(Folder, "source-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(source, "Sub Folder"));
            File.WriteAllText(Path.Combine(source, "readme.txt"), "burned by the test");
            binary = new byte[70000];
            new Random(7).NextBytes(binary);
            File.WriteAllBytes(Path.Combine(source, "Sub Folder", "data.bin"), binary);
            return source;
        }

        /// <summary>
        /// An ISO image of a small folder, made with genisoimage.
        /// </summary>
        public string MakeIso(string label)
        {
            byte[] binary;
            string source = MakeSourceFolder(out binary);
            string iso = Path.Combine(Folder, label + ".iso");
            Tool("genisoimage", "-quiet -V " + label + " -o \"" + iso + "\" \"" + source + "\"");
            return iso;
        }

        /// <summary>
        /// Runs a tool and returns its standard output; fails the test when it fails.
        /// </summary>
        public static string Tool(string name, string arguments)
        {
            var info = new ProcessStartInfo(name, arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (var process = Process.Start(info))
            {
                var output = new MemoryStream();
                var copy = process.StandardOutput.BaseStream.CopyToAsync(output);
                string error = process.StandardError.ReadToEnd();
                copy.Wait();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, name + " failed: " + error);
                return System.Text.Encoding.UTF8.GetString(output.ToArray());
            }
        }

        public static byte[] IsoFile(string image, string path)
        {
            var info = new ProcessStartInfo("isoinfo", "-i \"" + image + "\" -x \"" + path + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (var process = Process.Start(info))
            {
                var output = new MemoryStream();
                process.StandardOutput.BaseStream.CopyTo(output);
                process.WaitForExit();
                return output.ToArray();
            }
        }

        /// <summary>
        /// Runs a job and returns which of its three events it raised.
        /// </summary>
        public static string RunJob(Job job)
        {
            string result = null;
            var done = new ManualResetEvent(false);
            job.JobCompleted += (s, e) => { result = "completed"; done.Set(); };
            job.JobErroredOut += (s, e) => { result = "errored"; done.Set(); };
            job.JobCanceled += (s, e) => { result = "canceled"; done.Set(); };
            job.Run();
            Assert.True(done.WaitOne(TimeSpan.FromMinutes(2)), "the job raised no event");
            return result;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(Engine.DrivesSetting, null);
            try { Directory.Delete(Folder, true); } catch { }
        }
    }

    /// <summary>
    /// Gives the file tree of a folder the way the burner builds it.
    /// </summary>
    public class FolderDataBurner : DataBurner
    {
        public DataFile GetTree(string folder)
        {
            DataFile root = new DataFile();
            root.IsDirectory = true;
            root.LongFilename = "\\";
            root.FilePath = "\\";
            CreateFileTree(root, folder);
            return root;
        }
    }
}
