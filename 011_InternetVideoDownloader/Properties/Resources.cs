using System.Drawing;
using System.IO;

namespace InternetVideoDownloader.Properties
{
    /// <summary>
    /// The resources built into the program: the icon of the program and its tray icon.
    /// </summary>
    internal class Resources
    {
        internal static Icon MainApp
        {
            get
            {
                using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("InternetVideoDownloader.Properties.MainApp.ico"))
                {
                    return new Icon(stream);
                }
            }
        }
    }
}
