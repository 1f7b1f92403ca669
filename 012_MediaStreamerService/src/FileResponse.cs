namespace MediaStreamerService
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Microsoft.Win32;

    /// <summary>
    /// This class handles an intial file response, by providing the intial background processing thread, and opening the source file.
    /// </summary>
    internal class FileResponse : ServiceResponse
    {
        /// <summary>
        /// Initializes a new instance of the FileResponse class.
        /// </summary>
        public FileResponse()
        {
        }

        /// <summary>
        /// Gets or sets the path to the file.
        /// </summary>
        /// <value>The path of the file.</value>
        public string FilePath
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets additional parameters related specifically to the file.
        /// </summary>
        /// <value>The parameters dictionary.</value>
        public Dictionary<string, string> Parameters
        {
            get;
            set;
        }

        /// <summary>
        /// Without a registry (Linux) the system's MIME table holds the same entries: a type
        /// followed by its extensions. Read once; an extension listed twice keeps its first type.
        /// </summary>
        private static readonly Lazy<Dictionary<string, string>> g_MimeTypes = new Lazy<Dictionary<string, string>>(() =>
        {
            Dictionary<string, string> types = new Dictionary<string, string>();
            if (!File.Exists("/etc/mime.types"))
                return types;
            foreach (string line in File.ReadAllLines("/etc/mime.types"))
            {
                string[] fields = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length < 2 || fields[0].StartsWith("#"))
                    continue;
                for (int i = 1; i < fields.Length; i++)
                {
                    if (!types.ContainsKey(fields[i]))
                        types[fields[i]] = fields[0];
                }
            }
            return types;
        });

        /// <summary>
        /// Gets the file-type of the source.
        /// </summary>
        /// <returns>Returns the file-type associated with the provided path of the source file.</returns>
        public string GetMimeType()
        {
            // The extension is passed without its leading dot, as the "ts" and "m3u8" checks below
            // take it.
            string ext = Path.GetExtension(this.FilePath).ToLower().TrimStart('.');

            return this.GetMimeType(ext);
        }

        /// <summary>
        /// Gets the file-type of the source.
        /// </summary>
        /// <param name="ext">The extension of the file</param>
        /// <returns>Returns the file-type associated with the provided path of the source file.</returns>
        public virtual string GetMimeType(string ext)
        {
            // Stays "application/unknown" when neither the registry nor the system's MIME table
            // has a Content Type entry for the extension.
            string mime = "application/unknown";
            if (ext == "ts")
            {
                mime = "video/MP2T";
            }
            else if (ext == "m3u8")
            {
                mime = "application/x-mpegURL";
            }
            else
            {
                // An empty extension becomes "." and so stays unknown.
                if (!ext.StartsWith("."))
                {
                    ext = string.Format(".{0}", ext);
                }

                // The MIME type comes from the machine's registry, so results can differ between
                // hosts.
                RegistryKey rkRoot = Registry.ClassesRoot;
                RegistryKey rkFileType = rkRoot.OpenSubKey(ext);
                if (rkFileType != null)
                {
                    if (rkFileType.GetValue("Content Type") != null)
                    {
                        mime = rkFileType.GetValue("Content Type").ToString();
                    }
                }
                else if (g_MimeTypes.Value.ContainsKey(ext.Substring(1)))
                {
                    mime = g_MimeTypes.Value[ext.Substring(1)];
                }
            }

            return mime;
        }
    }
}
