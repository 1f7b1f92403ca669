// Stand-in for the burner SDK wrapper (SolteLin.Burner): one file or directory of a disc layout.
using System;
using System.Collections.Generic;

namespace SolteLin.Burner
{
    public class DataFile
    {
        public DataFile()
        {
            Children = new List<DataFile>();
        }

        public bool IsDirectory { get; set; }

        /// <summary>
        /// Name on the disc.
        /// </summary>
        public string LongFilename { get; set; }

        /// <summary>
        /// Source path of a file; a directory carries its name.
        /// </summary>
        public string FilePath { get; set; }

        public DateTime FileTime { get; set; }

        /// <summary>
        /// Bit 1 hides the entry in the ISO9660 tree, bit 2 in Joliet, bit 4 in UDF.
        /// </summary>
        public int HiddenMask { get; set; }

        public IList<DataFile> Children { get; private set; }
    }
}
