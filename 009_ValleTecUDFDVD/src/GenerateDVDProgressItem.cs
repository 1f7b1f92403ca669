/*
 * Runs a GenerateDVDControl as a progress step. OnStart starts the control and blocks until it
 * clears KeepGoing, then copies any error. OnTick copies the percent and status, and OnCancel
 * forwards to the control. DVDGenerator must be set first, because its setter reads the folders
 * from it.
 */
using System.Threading;
using ValleTec.Core;

namespace ValleTec.UDF.DVD
{
	public class GenerateDVDProgressItem : ProgressItem
	{
		private GenerateDVDControl m_DVDGenerator;

		public GenerateDVDProgressItem()
		{
			m_Title = Lang.GetText("TEXT_DVDEXTRAS_TITLE_GENERATINGDVD");

			m_TotalBytes = 4700372992; // Default to a single-layer DVD
		}

		public GenerateDVDControl DVDGenerator
		{
			get { return m_DVDGenerator; }
			set
			{
				m_DVDGenerator = value;
				m_To = m_DVDGenerator.OutputFolder;
				m_From = m_DVDGenerator.VobPath;
			}
		}

		#region ProgressItem Members

		public override void OnStart()
		{
			base.OnStart();

			// Start generating the DVD
			DVDGenerator.Start();

			// Checks every 100 ms; this returns only once the control clears KeepGoing.
			while (DVDGenerator.KeepGoing)
				Thread.Sleep(100);

			// A null error leaves the item's ErrorMessage unchanged.
			if (DVDGenerator.ErrorMessage != null)
				ErrorMessage = DVDGenerator.ErrorMessage;
		}

		public override void OnCancel()
		{
			base.OnCancel();
			DVDGenerator.Cancel();
		}

		public override void OnTick()
		{
			base.OnTick();

			// The actual progress comes as MessageProgressAll
			UpdatePercent(DVDGenerator.CurrentPercent);

			// Fetch all status messages raised by DVDGenerator
			if (DVDGenerator.Status != null)
				m_Status = DVDGenerator.Status;
		}

		#endregion
	}
}
