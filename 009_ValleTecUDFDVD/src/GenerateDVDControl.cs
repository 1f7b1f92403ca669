/*
 * A window-backed control that drives GenerateDVDWrapper and receives its progress and status as
 * window messages. The constructor gives the wrapper this control's handle, the properties pass
 * straight through to the wrapper, and WndProc turns incoming messages into CurrentPercent,
 * Status, ErrorMessage and KeepGoing. Callers call Start and then poll KeepGoing until it becomes
 * false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ValleTec.Core;
using ValleTec.UDF.DVD.Properties;

namespace ValleTec.UDF.DVD
{
	public class GenerateDVDControl : Control
	{
		bool m_IsGenerating;
		GenerateDVDWrapper m_GenerateDVDWrapper = new GenerateDVDWrapper();

		public GenerateDVDControl()
		{
			// Reading Handle creates the window, so the wrapper's messages arrive at this WndProc.
			m_GenerateDVDWrapper.MessageWindow = Handle.ToInt32();
		}

		public bool KeepGoing { get; set; }
		public int CurrentPercent { get; set; }
		public string ErrorMessage { get; set; }
		public string Status { get; set; }

		public List<int> Chapters
		{
			get { return m_GenerateDVDWrapper.Chapters; }
			set { m_GenerateDVDWrapper.Chapters = value; }
		}
		public TimeSpan Duration
		{
			get { return TimeSpan.FromSeconds(m_GenerateDVDWrapper.Duration); }
			// Only whole seconds are kept, so 90.7 s becomes 90.
			set { m_GenerateDVDWrapper.Duration = (int)value.TotalSeconds; }
		}
		public bool IsWidescreen
		{
			get { return m_GenerateDVDWrapper.IsWidescreen; }
			set { m_GenerateDVDWrapper.IsWidescreen = value; }
		}
		public string VobPath
		{
			get { return m_GenerateDVDWrapper.VobPath; }
			set { m_GenerateDVDWrapper.VobPath = value; }
		}
		public string OutputFolder
		{
			get { return m_GenerateDVDWrapper.OutputFolder; }
			set { m_GenerateDVDWrapper.OutputFolder = value; }
		}

		public void Start()
		{
			KeepGoing = true;
			// A failed start clears KeepGoing at once, which ends any polling loop.
			if (!m_GenerateDVDWrapper.Start(AppDomain.CurrentDomain.BaseDirectory))
			{
				ErrorMessage = Lang.GetText("TEXT_DVDEXTRAS_ERROR_UNABLETOINITIALIZE");
				KeepGoing = false;
			}
		}

		public void Cancel()
		{
			m_GenerateDVDWrapper.Abort();
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == GenerateDVDWrapper.MessageProgress)
			{
				base.WndProc(ref m);
				return;
			}

			if (m.Msg == GenerateDVDWrapper.MessageProgressAll)
			{
				int percent = m.LParam.ToInt32();
				// m_IsGenerating latches on the first positive percent, and a later 0 then counts
				// as the end. A 0 that arrives before any progress does not stop the run.
				if (percent > 0 && !m_IsGenerating)
					m_IsGenerating = true;

				CurrentPercent = percent;
				if (percent == 0 && m_IsGenerating)
					KeepGoing = false;
			}
			else if (m.Msg == GenerateDVDWrapper.MessageStatus)
			{
				// The code in WParam selects a resource named like DVDLIB_2742.
				string resourceName = string.Format("DVDLIB_{0}", m.WParam.ToInt32());
				string errorMessage = IFOData.ResourceManager.GetString(resourceName);
				int messageNr = m.WParam.ToInt32();

				// Codes in these ranges are fatal: they set ErrorMessage, stop the run and skip
				// base.WndProc.
				if ((messageNr >= 1990 && messageNr <= 1999) ||
					messageNr == 2742 ||
					(messageNr >= 2901 && messageNr <= 2995) ||
					(messageNr >= 3500 && messageNr <= 3513 && messageNr != 3502) ||
					messageNr == 3790 ||
					(messageNr >= 6993 && messageNr <= 6998))
				{
					ErrorMessage = errorMessage;
					Logger.WriteLine(errorMessage);

					m_IsGenerating = false;
					KeepGoing = false;
					return;
				}
				// All other codes are logged and shown as the current status.
				Logger.WriteLine(errorMessage);

				Status = errorMessage;
			}

			base.WndProc(ref m);
		}
	}
}
