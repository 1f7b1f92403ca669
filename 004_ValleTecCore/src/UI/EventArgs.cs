using System.Windows;

namespace ValleTec.Core.UI
{
    /// <summary>
    /// The files the user picked.
    /// </summary>
    public class OpenFilesEventArgs : RoutedEventArgs
    {
        public OpenFilesEventArgs(RoutedEvent routedEvent, string[] files)
            : base(routedEvent)
        {
            Files = files;
        }

        public OpenFilesEventArgs(string[] files)
        {
            Files = files;
        }

        public string[] Files { get; private set; }
    }

    /// <summary>
    /// An item of a list moved from OldIndex to NewIndex.
    /// </summary>
    public class ListOrderChangedEventArgs : RoutedEventArgs
    {
        public ListOrderChangedEventArgs(RoutedEvent routedEvent, int oldIndex, int newIndex)
            : base(routedEvent)
        {
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }

        public int OldIndex { get; private set; }
        public int NewIndex { get; private set; }
    }
}
