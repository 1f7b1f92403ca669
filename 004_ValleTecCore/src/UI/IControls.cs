/*
 * Declares the files-opened event delegate and an interface for any object whose Content can be
 * read and set.
 */
using System.Windows;
using System.Windows.Controls;

namespace ValleTec.Core.UI
{
    public delegate void FilesOpenedEventHandler(object sender, OpenFilesEventArgs e);

    public interface IDocumentContentBox
    {
        object Content { get; set; }
    }
}
