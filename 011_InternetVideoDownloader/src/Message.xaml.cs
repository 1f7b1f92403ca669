/*
 * A popup window that shows one text message, held in a Message dependency property whose default
 * is an empty string. MessageWindowQueue sets the text and handles sizing, placement and
 * animation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace InternetVideoDownloader
{
    /// <summary>
    /// Interaction logic for MessageWindow.xaml
    /// </summary>
    public partial class MessageWindow : Window
	{
		public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(MessageWindow), new PropertyMetadata(""));

		public MessageWindow()
		{
			InitializeComponent();
		}

		public string Message
		{
			get { return (string)GetValue(MessageProperty); }
			set { SetValue(MessageProperty, value); }
		}

		public void FadeIn()
		{
		}
	}
}
