/*
 * Runs FixVTSWrapper over a DVD folder as one progress step. The three flag properties choose
 * which wrapper options are switched on. OnStart resets the counters, copies the flags into the
 * wrapper and runs ProcessFullDVD in place. Meanwhile OnTick polls the wrapper's phase and pack
 * counters to build the status text, the bytes done and a rate estimate. InputFolder must be set
 * first, because its setter also sets the total bytes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ValleTec.Legacy;
using ValleTec.Core;

namespace ValleTec.UDF.DVD
{
	public class FixVTSProgressItem : ProgressItem
	{
		protected int m_LastTime = 0;
		protected int m_LastInLBA = 0;
		protected int m_CumulNumInputLBA = 0;

		protected string m_InputFolder;

		protected bool m_removeVCIDs;
		protected bool m_renumberVobs;
		protected bool m_fixPGClba;

		protected FixVTSWrapper m_VTSClean = new FixVTSWrapper();
		protected float m_BitRate = 20;
		protected float m_BitRateSmooth = 20;

		public FixVTSProgressItem()
		{
			m_Title = Lang.GetText("TEXT_DVDEXTRAS_TITLE_FIXVTS");
		}

		public string InputFolder
		{
			get { return m_InputFolder; }
			set
			{
				m_InputFolder = value;
				// The total is recomputed from the folder's current size on every assignment.
				m_TotalBytes = FileUtil.GetFolderSize(m_InputFolder, true);
			}
		}

		public bool RemoveVCIDs
		{
			get { return m_removeVCIDs; }
			set { m_removeVCIDs = value; }
		}
		public bool RenumberVobs
		{
			get { return m_renumberVobs; }
			set { m_renumberVobs = value; }
		}
		public bool FixPGClba
		{
			get { return m_fixPGClba; }
			set { m_fixPGClba = value; }
		}

		#region ProgressItem Members

		public override void OnStart()
		{
			base.OnStart();

			// reset progress counters
			m_LastTime = 0;
			m_LastInLBA = 0;
			m_BitRate = 20;			// set both rate estimates to ~1X as initial value
			m_BitRateSmooth = 20;
			m_CumulNumInputLBA = 0;

			// Both endpoints are the folder's parent directory, since the work is done in place.
			m_To = Path.GetDirectoryName(m_InputFolder);
			m_From = Path.GetDirectoryName(m_InputFolder);
			base.OnStart();

			m_CurrentBytes = 0;

			m_VTSClean.InPlaceProcess = true;
			m_VTSClean.FileName = m_InputFolder;
			m_VTSClean.RemapVOBID = m_renumberVobs;
			m_VTSClean.FixPGClba = m_fixPGClba;
			m_VTSClean.RemoveUnrefed = m_removeVCIDs;
			try
			{
				m_VTSClean.ProcessFullDVD();
			}
			catch (Exception ex)
			{
				// An exception ends the step with a localized error message instead of
				// propagating.
				Logger.WriteLine(ex);
				ErrorMessage = Lang.GetText("TEXT_DVDEXTRAS_ERROR_POSTPROCESSFAILED");
			}
		}

		public override void OnTick()
		{
			base.OnTick();
			string status = "";

			int newTime;
			int newCumulInPackIndex = m_VTSClean.CumulInPackIndex;
			newTime = Environment.TickCount;
			if (m_VTSClean.Phase == (int) FixVTSPhase.Processing_VOB)
			{
				// The rate is sampled at most once every 2000 ms of TickCount, and only while VOBs
				// are being processed.
				if (newTime > (m_LastTime + 2000))
				{
					// let number of input LBA from NumInputLBA stabilise before rate estimation
					if (m_CumulNumInputLBA == m_VTSClean.CumulNumInputLBA)
					{
						float newBitRate;
						// For example, 20480 packs in 2000 ms gives 2000 × 20480 / 2000 / 1024 =
						// 20.
						newBitRate = 2000.0f * (newCumulInPackIndex - m_LastInLBA) / (newTime - m_LastTime) / 1024.0f;
						// A sample more than 4 away from the current estimate replaces it
						// outright; otherwise the estimate moves 2% toward the sample. For
						// example, 20 and 30 gives 30, while 20 and 22 gives 20.04.
						// m_BitRateSmooth always moves 2%.
						if (Math.Abs(m_BitRate - newBitRate) > 4.0f) m_BitRate = 0.00f * m_BitRate + 1.0f * newBitRate;
						else m_BitRate = 0.98f * m_BitRate + 0.02f * newBitRate;
						m_BitRateSmooth = 0.98f * m_BitRateSmooth + 0.02f * newBitRate;
					}
					// The baseline advances even when a sample was skipped, so the next sample
					// measures only from this point.
					m_LastInLBA = newCumulInPackIndex;
					m_LastTime = newTime;
					m_CumulNumInputLBA = m_VTSClean.CumulNumInputLBA;
				}
			}

			switch ((FixVTSPhase) m_VTSClean.Phase)
			{
				case FixVTSPhase.Processing_VOB:
					status = Lang.GetText("TEXT_DVDEXTRAS_FIXVTS_STATUS_PROCESSING") +
							 Path.GetFileName(m_VTSClean.FileName);
					break;
				case FixVTSPhase.Processing_IFO:
					status = Lang.GetText("TEXT_DVDEXTRAS_FIXVTS_STATUS_PROCESSINGIFOS");
					break;
				case FixVTSPhase.Processing_Done:
					status = Lang.GetText("TEXT_DVDEXTRAS_FIXVTS_STATUS_FINISHINGTITLESET");
					break;
				case FixVTSPhase.Processing_Aborted:
					status = Lang.GetText("TEXT_DVDEXTRAS_FIXVTS_STATUS_ABORTED");
					break;
				case FixVTSPhase.Writing_IFO:
					status = Lang.GetText("TEXT_DVDEXTRAS_FIXVTS_STATUS_WRITINGIFOS");
					break;
			}

			m_Status = string.Concat(status);
			// Bytes done come from InPackIndex, not from the cumulative index used for the rate.
			m_CurrentBytes = Convert.ToUInt64(m_VTSClean.InPackIndex);
		}

		public override void OnCancel()
		{
			base.OnCancel();
			m_VTSClean.Cancel();
		}

		#endregion
	}
}
