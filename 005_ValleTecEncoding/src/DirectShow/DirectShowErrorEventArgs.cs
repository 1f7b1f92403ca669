/*
 * Carries an error message string alongside WPF routed event data, so a handler of the routed
 * event can read what failed from Error.
 */
using System.Text;
using System.Windows;

namespace ValleTec.Encoding.DirectShow
{
    public class DirectShowErrorEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Gets or Sets the error message
        /// </summary>
        public string Error
        {
            get;
            set;
        }

        public DirectShowErrorEventArgs(RoutedEvent routedEvent, object source, string error)
            : base(routedEvent, source)
        {
            Error = error;
        }

        public DirectShowErrorEventArgs(RoutedEvent routedEvent, string error)
            : base(routedEvent)
        {
            Error = error;
        }

        /// <summary>
        /// Without an explicit routed event, this and the next constructor bind to
        /// DirectShowRecording.DirectShowErrorEvent; the forms without a source leave Source unset
        /// here.
        /// </summary>
        public DirectShowErrorEventArgs(string error)
            : base(DirectShowRecording.DirectShowErrorEvent)
        {
            Error = error;
        }

        public DirectShowErrorEventArgs(object source, string error)
            : base(DirectShowRecording.DirectShowErrorEvent, source)
        {
            Error = error;
        }
    }
}
