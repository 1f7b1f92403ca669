using System;
using System.Windows;

namespace ValleTec.Core
{
    /// <summary>
    /// One line of text a process wrote, without its line end.
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        public DataReceivedEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }

    /// <summary>
    /// A block of bytes a process or stream delivered.
    /// </summary>
    public class ByteDataReceivedEventArgs : EventArgs
    {
        public ByteDataReceivedEventArgs(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }
    }

    /// <summary>
    /// A routed event that carries an error message up the element tree.
    /// </summary>
    public class ErrorMessageRoutedEventArgs : RoutedEventArgs
    {
        public ErrorMessageRoutedEventArgs(RoutedEvent routedEvent, string errorMessage)
            : base(routedEvent)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; private set; }
    }

    /// <summary>
    /// Asks the handler whether the work should go on; Continue starts true.
    /// </summary>
    public class ContinueEventArgs : EventArgs
    {
        public ContinueEventArgs(string message)
        {
            Message = message;
            Continue = true;
        }

        public string Message { get; private set; }
        public bool Continue { get; set; }
    }

    /// <summary>
    /// The progress item an event is about.
    /// </summary>
    public class ProgressItemEventArgs : EventArgs
    {
        public ProgressItemEventArgs(ProgressItem progressItem)
        {
            ProgressItem = progressItem;
        }

        public ProgressItem ProgressItem { get; private set; }
    }
}
