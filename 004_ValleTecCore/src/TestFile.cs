using System;
using System.Collections.Generic;
using System.IO;

namespace ValleTec.Core
{
    /// <summary>
    /// Class for testing existence of testing files.
    /// </summary>
    public static class TestFile
    {

        private static Dictionary<String, bool> g_FileList = new Dictionary<string, bool>();

        private static String g_BasePath = FileUtil.FixFolderPath(System.AppDomain.CurrentDomain.BaseDirectory) + "Testing\\";

        /// <summary>
        /// Checks if a test file exists.
        /// </summary>
        /// <param name="filename">the file name of the test file without the ext</param>
        /// <returns>if the test file is present</returns>
        public static bool CheckTestFile(String filename)
        {
            // Each name is checked on disk once and the answer is cached for the life of the
            // process. A marker added or removed later is not seen.
            if (!g_FileList.ContainsKey(filename))
            {
                // The marker is <app folder>\Testing\<filename>.dat.
                bool exists = File.Exists(g_BasePath + filename + ".dat");
                g_FileList.Add(filename,exists);
            }
            return g_FileList[filename];
        }
    }
}
