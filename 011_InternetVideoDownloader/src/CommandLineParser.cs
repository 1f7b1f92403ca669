/*
 * Turns the program's arguments into static request lists and flags that startup and the
 * already-running handler read.
 */
using System;
using System.Collections.Generic;

namespace InternetVideoDownloader
{
    class CommandLineParser
    {
        /// <summary>
        /// Static and never cleared, so calling ParseCommandLine twice appends the URLs again, and
        /// duplicates are kept.
        /// </summary>
        public static List<string> DownloadUrls = new List<string>();
        public static List<string> ConvertUrls = new List<string>();
        public static List<string> AudioUrls = new List<string>();
        public static bool ShowShop = false;
        public static bool ShowSettings = false;
        #region ParseCommandLine
        /// <summary>
        /// Determines which URLs and requests have been provided in the command line
        /// </summary>
        public static void ParseCommandLine(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                // Switches may start with / or -; arguments that are neither, and unknown
                // switches, are skipped.
                if (args[i].StartsWith("/") || args[i].StartsWith("-"))
                {
                    string param = args[i].Substring(1);

                    // Names compare case-insensitively, and download, video and audio take the
                    // next argument as their URL and skip over it; for example, "/download X
                    // -SHOP" puts X in DownloadUrls and sets ShowShop.
                    if (param.Equals("download", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // A URL switch given as the last argument has nothing to take and is
                        // ignored.
                        if (i + 1 < args.Length)
                        {
                            try
                            {
                                string url = args[i + 1];
                                DownloadUrls.Add(url);
                                // The next argument is taken as it is, even if it begins with / or
                                // -.
                                i++;
                            }
                            catch { }
                        }
                    }
                    else if (param.Equals("video", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (i + 1 < args.Length)
                        {
                            try
                            {
                                string url = args[i + 1];
                                ConvertUrls.Add(url);
                                i++;
                            }
                            catch { }
                        }
                    }
                    else if (param.Equals("audio", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (i + 1 < args.Length)
                        {
                            try
                            {
                                string url = args[i + 1];
                                AudioUrls.Add(url);
                                i++;
                            }
                            catch { }
                        }
                    }
                    else if (param.Equals("shop", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Repeating shop or settings just sets the same flag again.
                        ShowShop = true;
                    }
                    else if (param.Equals("settings", StringComparison.CurrentCultureIgnoreCase))
                    {
                        ShowSettings = true;
                    }
                }
            }
        }
        #endregion
    }
}
