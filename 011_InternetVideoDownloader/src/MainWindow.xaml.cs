/*
 * Hosts the downloader document and keeps the app running in the system tray. Closing the window
 * minimizes it instead, and minimizing hides it and shows a balloon tip. Double-clicking the tray
 * icon restores the last non-minimized state. Only the tray's Exit item lets a close go through.
 */
using System.Windows;
using System.Windows.Forms;
using ValleTec.Core.UI;

namespace InternetVideoDownloader
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : DocumentWindow
	{
		/// <summary>
		/// Loaded into the window by the constructor.
		/// </summary>
		private InternetDownloaderDocument	m_DownloaderDoc	= new InternetDownloaderDocument();
		/// <summary>
		/// While false, OnClosing cancels every close. Only ExitMenuItem_Click sets it.
		/// </summary>
		bool					m_AllowClose	= false;
		/// <summary>
		/// Last non-minimized state, written by OnStateChanged and restored by a tray double-click.
		/// It starts at the enum default, Normal.
		/// </summary>
		WindowState				m_StoredWindowState;
		NotifyIcon				m_SystemTrayIcon	= new NotifyIcon();
		
		public MainWindow()
		{
			this.InitializeComponent();
			
			// Hands the XAML-named elements to the DocumentWindow properties ahead of
			// LoadDocument.
			ContentBox		= m_ContentBox;
			ModalControlHost= m_ModalControlHost;
			LoadingStatusText = m_LoadingStatusText;

			LoadDocument(m_DownloaderDoc);

			#region Setup System Tray Icon
			m_SystemTrayIcon.BalloonTipTitle = "Internet Video Downloader";
			m_SystemTrayIcon.BalloonTipText = "The Internet Video Downloader is still open. Double Click on this icon to bring it back.";
			m_SystemTrayIcon.Text = "Internet Video Downloader";
			m_SystemTrayIcon.Icon = Properties.Resources.MainApp;
			m_SystemTrayIcon.Visible = true;
			m_SystemTrayIcon.DoubleClick += new System.EventHandler(SystemTrayIcon_DoubleClick);
			m_SystemTrayIcon.ContextMenu = new System.Windows.Forms.ContextMenu(new MenuItem[] { new System.Windows.Forms.MenuItem("Exit", new System.EventHandler(ExitMenuItem_Click)) });
			ShowInTaskbar = true;
			#endregion Setup System Tray Icon
		}
		
		void ExitMenuItem_Click(object sender, System.EventArgs e)
		{
			// Set before Shutdown so OnClosing lets the close proceed instead of minimizing.
			m_AllowClose = true;
			System.Windows.Application.Current.Shutdown();
		}
		
		void SystemTrayIcon_DoubleClick(object sender, System.EventArgs e)
		{
			Show();
			WindowState = m_StoredWindowState;
		}

		protected override void OnClosed(System.EventArgs e)
		{
			base.OnClosed(e);
			m_SystemTrayIcon.Dispose();
		}

		protected override void OnStateChanged(System.EventArgs e)
		{
			base.OnStateChanged(e);
			
			// A minimized window is hidden entirely, so the tray icon is the only way back.
			if (WindowState == WindowState.Minimized)
			{
				Hide();
				if (m_SystemTrayIcon != null)
					m_SystemTrayIcon.ShowBalloonTip(2000);
			}
			else
				m_StoredWindowState = WindowState;
		}
		
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			if (m_AllowClose == false)
			{
				// Minimizing raises OnStateChanged, which hides the window.
				WindowState = WindowState.Minimized;
				e.Cancel = true;
			}
			
			base.OnClosing(e);
		}

		public override bool LoadDocument(DocumentControl doc)
		{
			// OnDocumentLoaded runs only when the base load succeeds.
			if (base.LoadDocument(doc))
			{
				doc.OnDocumentLoaded();
			}

			return false;
		}
	}
}
