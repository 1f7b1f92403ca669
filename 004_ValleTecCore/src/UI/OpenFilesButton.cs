using System.Windows.Controls;
using Microsoft.Win32;

namespace ValleTec.Core.UI
{
    /// <summary>
    /// A button that lets the user pick files to open; FilesOpened tells which.
    /// </summary>
    public class OpenFilesButton : Button
    {
        public event FilesOpenedEventHandler FilesOpened;

        public OpenFilesButton()
        {
            Content = "...";
        }

        protected override void OnClick()
        {
            base.OnClick();

            OpenFileDialog dialog = new OpenFileDialog();
            if (dialog.ShowDialog() == true && FilesOpened != null)
            {
                FilesOpened(this, new OpenFilesEventArgs(dialog.FileNames));
            }
        }
    }
}
