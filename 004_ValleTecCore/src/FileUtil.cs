using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace ValleTec.Core
{
    /// <summary>
    /// Path and file helpers.
    /// </summary>
    public static class FileUtil
    {
        private static readonly char[] WINDOWS_INVALID_FILE_CHARS = new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

        /// <summary>
        /// Ends a folder path with a directory separator, so a file name can be appended to it.
        /// </summary>
        public static string FixFolderPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            if (path.EndsWith("\\") || path.EndsWith("/"))
                return path;
            return path + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Replaces the characters a file name cannot hold with '_' in the last part of the path; the
        /// folder part is left as it is. "C:\out\a:b?.ts" gives "C:\out\a_b_.ts".
        /// </summary>
        public static string FixFilePath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            int split = Math.Max(path.LastIndexOf('\\'), path.LastIndexOf('/')) + 1;
            StringBuilder name = new StringBuilder(path.Substring(split));
            char[] invalid = Path.GetInvalidFileNameChars();
            for (int i = 0; i < name.Length; i++)
            {
                if (Array.IndexOf(invalid, name[i]) >= 0 || Array.IndexOf(WINDOWS_INVALID_FILE_CHARS, name[i]) >= 0 || name[i] < ' ')
                    name[i] = '_';
            }
            return path.Substring(0, split) + name.ToString();
        }

        /// <summary>
        /// Returns a path in folder for name + extension that does not exist yet: "name.ext", then
        /// "name (1).ext", "name (2).ext" ... The extension may be given with or without its dot.
        /// </summary>
        public static string GenerateFilePath(string folder, string name, string extension)
        {
            folder = FixFolderPath(folder);
            name = FixFilePath(name);
            if (string.IsNullOrEmpty(extension))
                extension = "";
            else if (!extension.StartsWith("."))
                extension = "." + extension;

            string path = folder + name + extension;
            for (int i = 1; File.Exists(path) || Directory.Exists(path); i++)
            {
                path = string.Format("{0}{1} ({2}){3}", folder, name, i, extension);
            }
            return path;
        }

        /// <summary>
        /// The user's video folder, or the documents folder where the system has none (or it does
        /// not exist).
        /// </summary>
        public static string DefaultVideoPath
        {
            get
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
                if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
                    path = DefaultDocumentPath;
                return FixFolderPath(path);
            }
        }

        /// <summary>
        /// The user's documents folder, or the home folder where the system has none.
        /// </summary>
        public static string DefaultDocumentPath
        {
            get
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                if (string.IsNullOrEmpty(path))
                    path = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                return FixFolderPath(path);
            }
        }

        /// <summary>
        /// Writes a byte count in the largest unit that keeps it at 1 or more: 1536 gives "1.50 KB"
        /// with decimals, "2 KB" without.
        /// </summary>
        public static string UpConvertBytes(double bytes, bool showDecimals)
        {
            string[] units = new string[] { "bytes", "KB", "MB", "GB", "TB" };
            int unit = 0;
            while (Math.Abs(bytes) >= 1024 && unit < units.Length - 1)
            {
                bytes /= 1024;
                unit++;
            }
            if (unit == 0)
                return string.Format("{0:0} {1}", bytes, units[unit]);
            return string.Format(showDecimals ? "{0:0.00} {1}" : "{0:0} {1}", bytes, units[unit]);
        }

        /// <summary>
        /// The total size in bytes of the files in a folder, with its subfolders when recursive. A
        /// missing folder has size 0.
        /// </summary>
        public static long GetFolderSize(string folder, bool recursive)
        {
            if (!Directory.Exists(folder))
                return 0;
            long size = 0;
            foreach (string file in Directory.GetFiles(folder))
            {
                size += new FileInfo(file).Length;
            }
            if (recursive)
            {
                foreach (string sub in Directory.GetDirectories(folder))
                {
                    size += GetFolderSize(sub, true);
                }
            }
            return size;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int GetShortPathName(string longPath, StringBuilder shortPath, int bufferSize);

        /// <summary>
        /// The 8.3 short form of a path on Windows. Where the system has no short names the path
        /// is returned as given.
        /// </summary>
        public static string GetShortPath(string path)
        {
            try
            {
                StringBuilder shortPath = new StringBuilder(1024);
                int length = GetShortPathName(path, shortPath, shortPath.Capacity);
                if (length > 0)
                    return shortPath.ToString();
            }
            catch (Exception)
            {
            }
            return path;
        }
    }
}
