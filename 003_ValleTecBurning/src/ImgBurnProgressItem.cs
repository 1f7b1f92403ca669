/*
 * Runs an external burning program in write mode on an image. Its executable is found through an
 * install directory stored under the current user's registry Software key.
 */
using System;
using System.Windows.Threading;
using System.IO;
using ValleTec.Core;
using Microsoft.Win32;

namespace ValleTec.Burning
{
	public class ImgBurnProgressItem : ProcessCallerProgressItem
	{
		public ImgBurnProgressItem(Dispatcher dispatcher)
			: base(dispatcher)
		{
			RegistryKey imgburnKey = Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("ImgBurn");
			if (imgburnKey == null)
			{
				// A missing program key stops construction with a FileNotFoundException that
				// carries localized text.
				throw new FileNotFoundException(Lang.GetText("TEXT_BURNING_ERROR_IMGBURNNOTFOUND"));
			}
			string exepath = imgburnKey.GetValue("InstallDirectory").ToString();
			exepath = FileUtil.FixFolderPath(exepath);
			exepath += "ImgBurn.exe";
			ExeName = exepath;
		}

		#region Public interface
		private string m_InputImage;
		public string InputImage
		{
			get
			{
				return m_InputImage;
			}
			set
			{
				m_InputImage = value;
				// Each assignment rebuilds the command line, and the quotes keep a path containing
				// spaces as one argument.
				Arguments = String.Format("/MODE WRITE /SRC \"{0}\"", m_InputImage);
			}
		}

        
	    #endregion
	}
}
