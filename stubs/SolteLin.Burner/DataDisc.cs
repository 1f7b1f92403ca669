// Stand-in for the burner SDK wrapper (SolteLin.Burner): a data disc. The layout (a DataFile tree)
// is staged as a folder of links and made into a real ISO9660/Joliet/UDF image by Debian's
// genisoimage; the image goes to an image file or onto the medium of a (file-backed) Device.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SolteLin.Burner
{
    public class VolumeProps
    {
        public string VolumeLabel { get; set; }
        public DateTime CreationTime { get; set; }
    }

    public class BootProps
    {
        public BootEmulation Emulation { get; set; }
        public string ImageFile { get; set; }
        public ushort LoadSegment { get; set; }
        public ushort SectorCount { get; set; }
    }

    /// <summary>
    /// How source files are read ahead while writing. The stand-in reads every file straight from
    /// its source, so the policy is kept but changes nothing.
    /// </summary>
    public class CachePolicy
    {
        public bool CacheSmallFiles { get; set; }
        public int SmallFilesCacheSize { get; set; }
        public int SmallFileSizeThreshold { get; set; }
    }

    public class DataDisc : IDisposable
    {
        private DataFile m_Layout;
        private string m_StageFolder;
        private ErrorInfo m_Error = ErrorInfo.None;

        public event EventHandler<DataDiscContinueEventArgs> OnContinueBurn;
        public event EventHandler<DataDiscFileStatusEventArgs> OnFileStatus;
        public event EventHandler<DataDiscProgressEventArgs> OnProgress;
        public event EventHandler<DataDiscStatusEventArgs> OnStatus;

        public DataDisc()
        {
            IsoVolumeProps = new VolumeProps();
            JolietVolumeProps = new VolumeProps();
            UdfVolumeProps = new VolumeProps();
            BootProps = new BootProps();
            CachePolicy = new CachePolicy();
            ImageType = ImageType.UdfIso;
            WriteMethod = WriteMethod.Tao;
        }

        #region Properties

        public Device Device { get; set; }
        public long SessionStartAddress { get; set; }
        public bool SimulateBurn { get; set; }
        public WriteMethod WriteMethod { get; set; }
        public bool CloseDisc { get; set; }
        public bool DvdVideo { get; set; }
        public ImageType ImageType { get; set; }
        public int ImageConstraints { get; set; }
        public bool Bootable { get; set; }
        public BootProps BootProps { get; private set; }
        public CachePolicy CachePolicy { get; private set; }
        public VolumeProps IsoVolumeProps { get; private set; }
        public VolumeProps JolietVolumeProps { get; private set; }
        public VolumeProps UdfVolumeProps { get; private set; }

        /// <summary>
        /// Track whose file system is loaded and kept when DataOverwrite is ContinueWrite; 0 for none.
        /// </summary>
        public int LoadTrackLayout { get; set; }
        public DataOverwriteFlags DataOverwrite { get; set; }

        public ErrorInfo Error
        {
            get { return m_Error; }
        }

        #endregion

        /// <summary>
        /// Sets the tree of files and folders to write. The children of root go to the disc's root.
        /// </summary>
        public bool SetImageLayout(DataFile root)
        {
            if (root == null || !root.IsDirectory) return Fail(DataDiscError.InvalidParameters, "The layout root must be a directory");
            if (!CheckTree(root, "")) return false;
            m_Layout = root;
            return true;
        }

        private bool CheckTree(DataFile folder, string path)
        {
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (DataFile child in folder.Children)
            {
                if (string.IsNullOrEmpty(child.LongFilename)) return Fail(DataDiscError.EmptyFileName, "Empty file name in " + path + "/");
                if (child.LongFilename.IndexOfAny(new[] { '/', '\\' }) >= 0) return Fail(DataDiscError.InvalidStructure, "Invalid file name " + child.LongFilename);
                if (!names.Add(child.LongFilename)) return Fail(DataDiscError.DuplicateFileName, "Duplicate file name " + path + "/" + child.LongFilename);
                if (child.IsDirectory)
                {
                    if (!CheckTree(child, path + "/" + child.LongFilename)) return false;
                }
                else if (!File.Exists(child.FilePath))
                {
                    return Fail(DataDiscError.InvalidDataSource, "Source file not found: " + child.FilePath);
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the layout to the medium of Device.
        /// </summary>
        public bool WriteToDisc(bool sync)
        {
            if (Device == null) return Fail(DataDiscError.DeviceNotSet, "No device set");
            if (!Device.CheckMedium()) return Fail(DataDiscError.MediumNotPresent, "No medium in the drive");
            if (!Device.MediaIsBlank && !Device.MediaIsReWritable && DataOverwrite != DataOverwriteFlags.ContinueWrite)
                return Fail(DataDiscError.IncompatibleMedia, "The medium is not blank");
            return Write(null);
        }

        /// <summary>
        /// Writes the layout as an image file to path.
        /// </summary>
        public bool WriteToImageFile(string path)
        {
            return Write(path);
        }

        /// <summary>
        /// Writes an existing image file onto the medium of Device, from SessionStartAddress.
        /// </summary>
        public bool WriteImageToDisc(string imagePath, bool sync)
        {
            if (Device == null) return Fail(DataDiscError.DeviceNotSet, "No device set");
            if (!File.Exists(imagePath)) return Fail(DataDiscError.BadImageFile, "Image not found: " + imagePath);
            if (!Device.CheckMedium()) return Fail(DataDiscError.MediumNotPresent, "No medium in the drive");
            long length = new FileInfo(imagePath).Length;
            bool append = SessionStartAddress > 0 && !Device.MediaIsReWritable;
            long free = Device.MediaIsReWritable ? Device.MediaCapacity : Device.MediaFreeSpace;
            if ((length + Device.SectorSize - 1) / Device.SectorSize > free) return Fail(DataDiscError.OutOfSpace, "The image does not fit on the medium");

            RaiseStatus(DataDiscStatus.WritingImage);
            using (var source = File.OpenRead(imagePath))
            {
                if (!Device.WriteMedium(source, length, append, SimulateBurn, RaiseProgress, Continue))
                    return Fail(DataDiscError.Interrupted, "Interrupted");
            }
            RaiseStatus(DataDiscStatus.WritingLeadOut);
            return true;
        }

        #region Image building

        private bool Write(string imagePath)
        {
            if (m_Layout == null) return Fail(DataDiscError.LayoutNotSet, "No layout set");
            try
            {
                RaiseStatus(DataDiscStatus.Initializing);
                RaiseStatus(DataDiscStatus.BuildingFileSystem);
                var args = new List<string>();
                if (!Stage(args)) return false;

                long sectors;
                string output;
                if (RunMkisofs(new List<string> { "-print-size" }.Concat(args).ToList(), null, out output) != 0 || !long.TryParse(LastLine(output), out sectors))
                    return Fail(DataDiscError.InvalidStructure, "Cannot build the file system: " + output);
                long length = sectors * Device.SectorSize;

                if (imagePath == null)
                {
                    long free = Device.MediaIsReWritable ? Device.MediaCapacity : Device.MediaFreeSpace;
                    if (sectors > free) return Fail(DataDiscError.OutOfSpace, "The image does not fit on the medium");
                    RaiseStatus(DataDiscStatus.Writing);
                }
                else
                {
                    RaiseStatus(DataDiscStatus.WritingImage);
                }

                bool interrupted = false;
                int exit = RunMkisofs(args, stdout =>
                {
                    if (imagePath == null)
                    {
                        interrupted = !Device.WriteMedium(stdout, length, false, SimulateBurn, RaiseProgress, Continue);
                    }
                    else
                    {
                        using (var file = new FileStream(imagePath, FileMode.Create, FileAccess.Write))
                            interrupted = !Device.Copy(stdout, file, length, RaiseProgress, Continue);
                    }
                }, out output);
                if (interrupted)
                {
                    if (imagePath != null) File.Delete(imagePath);
                    return Fail(DataDiscError.Interrupted, "Interrupted");
                }
                if (exit != 0) return Fail(DataDiscError.IOError, "Writing the file system failed: " + output);
                if (imagePath == null) RaiseStatus(DataDiscStatus.WritingLeadOut);
                Library.Trace("DataDisc: wrote {0} sectors to {1}", sectors, imagePath ?? "device " + Device.DriveLetter);
                return true;
            }
            catch (IOException ex)
            {
                return Fail(DataDiscError.IOError, ex.Message);
            }
            finally
            {
                DeleteStage();
            }
        }

        /// <summary>
        /// Builds the stage folder (links to the sources) and the genisoimage arguments.
        /// </summary>
        private bool Stage(List<string> args)
        {
            DeleteStage();
            m_StageFolder = Path.Combine(Path.GetTempPath(), "datadisc-" + Guid.NewGuid().ToString("N"));
            string root = Path.Combine(m_StageFolder, "root");
            Directory.CreateDirectory(root);

            if (DataOverwrite == DataOverwriteFlags.ContinueWrite && LoadTrackLayout > 0 && Device != null && !Device.MediaIsBlank)
            {
                // Keep the files already on the medium
                string output;
                if (Run("xorriso", new List<string> { "-osirrox", "on", "-indev", Device.BackingFile, "-extract", "/", root }, null, out output) != 0)
                    return Fail(DataDiscError.CannotLoadImageLayout, "Cannot load the track layout: " + output);
            }

            var hide = new List<string>();
            StageTree(m_Layout, root, hide);

            args.AddRange(new[] { "-quiet", "-f", "-input-charset", "utf-8" });
            string label = IsoVolumeProps.VolumeLabel ?? UdfVolumeProps.VolumeLabel ?? JolietVolumeProps.VolumeLabel;
            if (!string.IsNullOrEmpty(label)) args.AddRange(new[] { "-V", label });
            if (DvdVideo) args.Add("-dvd-video");
            switch (ImageType)
            {
                case ImageType.Joliet:
                    args.AddRange(new[] { "-J", "-joliet-long" });
                    break;
                case ImageType.Udf:
                case ImageType.UdfIso:
                    args.Add("-udf");
                    break;
                case ImageType.UdfJoliet:
                    args.AddRange(new[] { "-udf", "-J", "-joliet-long" });
                    break;
            }
            if (Bootable)
            {
                if (!File.Exists(BootProps.ImageFile)) return Fail(DataDiscError.InvalidDataSource, "Boot image not found: " + BootProps.ImageFile);
                string bootName = "boot.img";
                Link(Path.GetFullPath(BootProps.ImageFile), Path.Combine(root, bootName));
                args.AddRange(new[] { "-b", bootName, "-c", "boot.cat", "-hide", bootName, "-hide-joliet", bootName, "-hide", "boot.cat", "-hide-joliet", "boot.cat" });
                if (BootProps.Emulation == BootEmulation.NoEmulation)
                {
                    args.Add("-no-emul-boot");
                    if (BootProps.LoadSegment != 0) args.AddRange(new[] { "-boot-load-seg", BootProps.LoadSegment.ToString() });
                    if (BootProps.SectorCount != 0) args.AddRange(new[] { "-boot-load-size", BootProps.SectorCount.ToString() });
                }
                else if (BootProps.Emulation == BootEmulation.HardDisk)
                {
                    args.Add("-hard-disk-boot");
                }
            }
            args.AddRange(hide);
            args.Add(root);
            return true;
        }

        private void StageTree(DataFile folder, string target, List<string> hide)
        {
            foreach (DataFile child in folder.Children)
            {
                string path = Path.Combine(target, child.LongFilename);
                if ((child.HiddenMask & 1) != 0) hide.AddRange(new[] { "-hide", path });
                if ((child.HiddenMask & 2) != 0) hide.AddRange(new[] { "-hide-joliet", path });
                if ((child.HiddenMask & 4) != 0) hide.AddRange(new[] { "-hide-udf", path });
                if (child.IsDirectory)
                {
                    Directory.CreateDirectory(path);
                    StageTree(child, path, hide);
                }
                else
                {
                    if (OnFileStatus != null) OnFileStatus(this, new DataDiscFileStatusEventArgs(child.FilePath));
                    if (File.Exists(path)) File.Delete(path);
                    Link(Path.GetFullPath(child.FilePath), path);
                }
            }
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int symlink(string target, string linkPath);

        private static void Link(string target, string linkPath)
        {
            if (symlink(target, linkPath) != 0)
                File.Copy(target, linkPath, true);
        }

        private void DeleteStage()
        {
            if (m_StageFolder == null) return;
            try { Directory.Delete(m_StageFolder, true); } catch (IOException) { }
            m_StageFolder = null;
        }

        private int RunMkisofs(List<string> args, Action<Stream> readOutput, out string errors)
        {
            return Run("genisoimage", args, readOutput, out errors);
        }

        /// <summary>
        /// Runs a tool; readOutput (when given) reads its standard output. Returns the exit code;
        /// errors gets standard error (and standard output when it is not read).
        /// </summary>
        internal static int Run(string tool, List<string> args, Action<Stream> readOutput, out string errors)
        {
            var info = new ProcessStartInfo(tool, JoinArguments(args));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.CreateNoWindow = true;
            var err = new StringBuilder();
            using (Process process = Process.Start(info))
            {
                process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (err) err.AppendLine(e.Data); };
                process.BeginErrorReadLine();
                string output = "";
                try
                {
                    if (readOutput != null) readOutput(process.StandardOutput.BaseStream);
                    else output = process.StandardOutput.ReadToEnd();
                }
                finally
                {
                    if (!process.HasExited)
                    {
                        try { process.StandardOutput.BaseStream.CopyTo(Stream.Null); } catch (IOException) { }
                    }
                    process.WaitForExit();
                }
                lock (err) errors = output + err.ToString();
                return process.ExitCode;
            }
        }

        private static string JoinArguments(List<string> args)
        {
            var line = new StringBuilder();
            foreach (string arg in args)
            {
                if (line.Length > 0) line.Append(' ');
                line.Append('"').Append(arg.Replace("\\", "\\\\").Replace("\"", "\\\"")).Append('"');
            }
            return line.ToString();
        }

        private static string LastLine(string text)
        {
            string[] lines = text.Trim().Split('\n');
            return lines[lines.Length - 1].Trim();
        }

        #endregion

        #region Events and errors

        private void RaiseStatus(DataDiscStatus status)
        {
            Library.Trace("DataDisc: {0}", status);
            if (OnStatus != null) OnStatus(this, new DataDiscStatusEventArgs(status));
        }

        private void RaiseProgress(long position, long all)
        {
            if (OnProgress != null) OnProgress(this, new DataDiscProgressEventArgs(position, all));
        }

        private bool Continue()
        {
            if (OnContinueBurn == null) return true;
            var args = new DataDiscContinueEventArgs();
            OnContinueBurn(this, args);
            return args.Continue;
        }

        private bool Fail(DataDiscError error, string message)
        {
            // A failure of the drive itself is reported in the device facility
            if (error == DataDiscError.MediumNotPresent && Device != null && Device.Error.Code != 0)
                m_Error = new ErrorInfo(ErrorFacility.Device, Device.Error.Code, Device.Error.Message);
            else
                m_Error = new ErrorInfo(ErrorFacility.DataDisc, (int)error, message);
            Library.LastError = m_Error;
            return false;
        }

        #endregion

        public void Dispose()
        {
            DeleteStage();
        }
    }
}
