using System;
using System.Windows.Controls;

namespace ValleTec.Core.UI
{
    /// <summary>
    /// A button that lets the user pick a folder. The chosen folder is in TextDisplay when
    /// FolderSelected is raised.
    /// </summary>
    public class BrowseFolderButton : Button
    {
        public event EventHandler FolderSelected;

        /// <summary>
        /// The folder last chosen; also where the folder dialog starts.
        /// </summary>
        public string TextDisplay { get; set; }

        public BrowseFolderButton()
        {
            Content = "...";
        }

        protected override void OnClick()
        {
            base.OnClick();

            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (!string.IsNullOrEmpty(TextDisplay))
                {
                    dialog.SelectedPath = TextDisplay;
                }
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    TextDisplay = dialog.SelectedPath;
                    if (FolderSelected != null)
                    {
                        FolderSelected(this, EventArgs.Empty);
                    }
                }
            }
        }
    }
}
