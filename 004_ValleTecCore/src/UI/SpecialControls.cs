/*
 * Declares the kinds of disc an input drive can hold, the file filters an open-files button can
 * use, and the delegate for list-order-changed events.
 */
using System.Drawing.Imaging;
using Microsoft.Win32;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace ValleTec.Core.UI
{
    public enum InputDriveDiscType
    {
        NoDisc,
        DVDVideo,
        BluRayVideo,
        AudioCD,
        Data
    }

    /// <summary>
    /// Each filter has a fixed number from 0 to 7, so a stored or bound value keeps its meaning
    /// only while these numbers stay the same.
    /// </summary>
    public enum OpenFilesButtonFilterType
    {
        Default = 0,
        VideoFiles = 1,
        VideoFilesLegacy = 2,
        AudioFiles = 3,
        AudioFilesLegacy = 4,
        MediaFiles = 5,
        ImageFiles = 6,
        Custom = 7,
    }

    public delegate void ListOrderChangedRoutedEventHandler(object sender, ListOrderChangedEventArgs e);
}
