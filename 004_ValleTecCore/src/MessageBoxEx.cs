using System.Windows;

namespace ValleTec.Core
{
    /// <summary>
    /// Message boxes owned by the program's main window (DefaultOwner, set by DocumentWindow), so
    /// they open centred over it.
    /// </summary>
    public static class MessageBoxEx
    {
        /// <summary>
        /// The window message boxes belong to; null shows them without an owner.
        /// </summary>
        public static Window DefaultOwner { get; set; }

        private static string Caption
        {
            get { return DefaultOwner != null ? DefaultOwner.Title : ""; }
        }

        public static MessageBoxResult Show(string text)
        {
            return Show(text, MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string text, MessageBoxButton buttons)
        {
            return Show(text, buttons, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(string text, MessageBoxButton buttons, MessageBoxImage image)
        {
            if (DefaultOwner != null)
                return MessageBox.Show(DefaultOwner, text, Caption, buttons, image);
            return MessageBox.Show(text, Caption, buttons, image);
        }

        /// <summary>
        /// Shows an error with the error icon and an OK button.
        /// </summary>
        public static MessageBoxResult ShowError(string text)
        {
            return Show(text, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
