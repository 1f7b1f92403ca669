/*
 * Holds the virtual player's registers and position for DVDValidator. DVDMemory keeps 16 general
 * registers with a mode byte each, 24 system registers and 5 resume registers. MemorySnapshot and
 * MenuButtonSnapshot record visited points so that loops and repeated clicks can be detected.
 * DVDValidatorState bundles the memory with titleset, PGC, program, cell, domain and resume
 * position, and its Clone makes the deep copies used to save and restore navigation points.
 */
using System;
using System.Xml.Serialization;
using ValleTec.Core;
namespace ValleTec.UDF.DVD
{
	class DVDMemory
	{
		int[] m_GeneralPurposeRegisters;
		int[] m_SystemParamRegisters;
		ushort[] m_ResumeRegisters;
		byte[] m_GPRM_mode;
		public DVDMemory()
		{
			// Sizes are fixed: 16 general, 24 system and 5 resume registers, and one mode byte per
			// general register.
			m_GeneralPurposeRegisters = new int[16];
			m_SystemParamRegisters = new int[24];
			m_ResumeRegisters = new ushort[5];
			m_GPRM_mode = new byte[16];
			
			Array.Clear(m_GeneralPurposeRegisters, 0, m_GeneralPurposeRegisters.Length);
			Array.Clear(m_SystemParamRegisters, 0, m_SystemParamRegisters.Length);
			Array.Clear(m_ResumeRegisters, 0, m_ResumeRegisters.Length);
			Array.Clear(m_GPRM_mode, 0, m_GPRM_mode.Length);
		}
		#region Properties

		public int[] GeneralRegisters
		{
			get
			{
				return m_GeneralPurposeRegisters;
			}
		}
		public int[] SystemRegisters
		{
			get
			{
				return m_SystemParamRegisters;
			}
		}
		public ushort[] ResumeRegisters
		{
			get
			{
				return m_ResumeRegisters;
			}
		}
		public byte[] GPRM_mode
		{
			get
			{
				return m_GPRM_mode;
			}
		}
		/// <summary>
		/// A general register in counter mode, with mode bit 0 set, is not supported and throws;
		/// otherwise the value is returned truncated to 16 bits.
		/// </summary>
		public ushort GetGPRM(byte reg)
		{
			if ((GPRM_mode[reg] & 1) > 0)
			{
				throw new NotImplementedException(Lang.GetText("TEXT_DVD_ERROR_COUNTERMODENOTIMPLEMENTED"));
			}
			else
			{
				return (ushort)GeneralRegisters[reg];
			}
		}
		public void SetGPRM(byte reg, ushort value)
		{
				if ((GPRM_mode[reg] & 1) > 0)
				{
					throw new NotImplementedException(Lang.GetText("TEXT_DVD_ERROR_COUNTERMODENOTIMPLEMENTED"));
				}
				else
				{
					GeneralRegisters[reg] = value;
				}
		}
		/// <summary>
		/// A register byte with bit 0x80 set addresses a system register by its low 5 bits,
		/// otherwise a general register by its low 4 bits; 0x85 reads system register 5, and 0x12
		/// reads general register 2.
		/// </summary>
		public ushort GetReg(byte reg)
		{
			if ((reg & 0x80) > 0)
			{
				if ((reg & 0x1F) == 20)
				{
					Console.WriteLine("Suspected RCE Region Protection!!!");
				}
				return (ushort)SystemRegisters[reg & 0x1F];
			}
			else
			{
				return GetGPRM((byte)(reg & 0x0F));
			}
		}
		#endregion
		/// <summary>
		/// Copies another memory's values into this instance array by array, so the two never share
		/// arrays.
		/// </summary>
		public void Clone(DVDMemory mem)
		{
			Array.Copy(mem.GeneralRegisters, m_GeneralPurposeRegisters, m_GeneralPurposeRegisters.Length);
			Array.Copy(mem.SystemRegisters, m_SystemParamRegisters, m_SystemParamRegisters.Length);
			Array.Copy(mem.ResumeRegisters, m_ResumeRegisters, m_ResumeRegisters.Length);
			Array.Copy(mem.GPRM_mode, m_GPRM_mode, m_GPRM_mode.Length);
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		/// <summary>
		/// Compares general, system and mode registers but not resume registers; any object other
		/// than a DVDMemory falls back to reference equality.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is DVDMemory)
			{
				DVDMemory comp = (DVDMemory)obj;
				for (int i = 0; i < m_GeneralPurposeRegisters.Length; i++)
				{
					if (m_GeneralPurposeRegisters[i] != comp.GeneralRegisters[i])
					return false;
				}
				for (int i = 0; i < m_SystemParamRegisters.Length; i++)
				{
					if (m_SystemParamRegisters[i] != comp.SystemRegisters[i])
						return false;
				}
				for (int i = 0; i < m_GPRM_mode.Length; i++)
				{
					if (m_GPRM_mode[i] != comp.GPRM_mode[i])
						return false;
				}
				return true;
			}
			return base.Equals(obj);
		}
	}
	
	/// <summary>
	/// Copies the memory at creation, so later register changes do not affect the snapshot.
	/// </summary>
	class MemorySnapshot
	{
		int m_Titleset;
		int m_Title;
		int m_Cell;
		DVDMemory m_Memory;
		public MemorySnapshot(int titleset,int title,int cell,DVDMemory mem)
		{
			m_Titleset = titleset;
			m_Title = title;
			m_Cell = cell;
			m_Memory = new DVDMemory();
			m_Memory.Clone(mem);
		}
		#region Properties
		public int Titleset
		{
			get
			{
				return m_Titleset;
			}
		}
		public int Title
		{
			get
			{
				return m_Title;
			}
		}
		public int Cell
		{
			get
			{
				return m_Cell;
			}
		}
		public DVDMemory Memory
		{
			get
			{
				return m_Memory;
			}
		}
		#endregion
	}
	/// <summary>
	/// Identifies one clicked button by titleset, menu PGC number and 1-based button number.
	/// </summary>
	class MenuButtonSnapshot
	{
		int m_ButtonNumber;
		int m_PGCNumber;
		int m_Titleset;
		public MenuButtonSnapshot(int titleset,int pgcNumber,int buttonNumber)
		{
			m_Titleset = titleset;
			m_PGCNumber = pgcNumber;
			m_ButtonNumber = buttonNumber;
		}
		#region Properties
		public int Titleset
		{
			get
			{
				return m_Titleset;
			}
		}
		public int PGCNumber
		{
			get
			{
				return m_PGCNumber;
			}
		}
		public int ButtonNumber
		{
			get
			{
				return m_ButtonNumber;
			}
		}
		public override string ToString()
		{
			return "Titleset#: " + Titleset + " PGC#: " + PGCNumber + " Button#:" + ButtonNumber;
		}
		#endregion
	}
	/// <summary>
	/// Current navigation position plus the resume point; Clone copies every field.
	/// </summary>
	class DVDValidatorState
	{

		DVDMemory m_CurrentMemory;

		int currentTitleset;
		int currentTitle;
		int currentCellNumber;
		int currentProgramNumber;
		int cellRestart;
		int currentLogicalBlockNumber;
		int currentPGCNumber;
		DomainType currentDomain;
		int resumeVTSNumber;
		int resumePGCNumber;
		int resumeCellNumber;
		int resumeBlockNumber;
		#region Properties
		public DVDMemory CurrentMemory{
			set
			{
				m_CurrentMemory = value;
			}
			get
			{
				return m_CurrentMemory;
			}
		}
		public int CurrentTitleset
		{
			set
			{
				currentTitleset = value;
			}
			get
			{
				return currentTitleset;
			}
		}
		public int CurrentTitle
		{
			set
			{
				currentTitle = value;
			}
			get
			{
				return currentTitle;
			}
		}
		public int CurrentCellNumber
		{
			set
			{
				currentCellNumber = value;
			}
			get
			{
				return currentCellNumber;
			}
		}
		public int CurrentProgramNumber
		{
			set
			{
				currentProgramNumber = value;
			}
			get
			{
				return currentProgramNumber;
			}
		}
		public int CellRestart
		{
			set
			{
				cellRestart = value;
			}
			get
			{
				return cellRestart;
			}
		}

		public int CurrentLogicalBlockNumber
		{
			set
			{
				currentLogicalBlockNumber = value;
			}
			get
			{
				return currentLogicalBlockNumber;
			}
		}
		public int CurrentPGCNumber
		{
			set
			{
				currentPGCNumber = value;
			}
			get
			{
				return currentPGCNumber;
			}
		}
		public DomainType CurrentDomain
		{
			set
			{
				currentDomain = value;
			}
			get
			{
				return currentDomain;
			}
		}
		public int ResumeVTSNumber
		{
			set
			{
				resumeVTSNumber = value;
			}
			get
			{
				return resumeVTSNumber;
			}
		}

		public int ResumePGCNumber
		{
			set
			{
				resumePGCNumber = value;
			}
			get
			{
				return resumePGCNumber;
			}
		}
		public int ResumeCellNumber
		{
			set
			{
				resumeCellNumber = value;
			}
			get
			{
				return resumeCellNumber;
			}
		}
		public int ResumeBlockNumber
		{
			set
			{
				resumeBlockNumber = value;
			}
			get
			{
				return resumeBlockNumber;
			}
		}
		#endregion
		public DVDValidatorState()
		{
			CurrentMemory = new DVDMemory();
		}
		//Copy Contructor
		public DVDValidatorState Clone()
		{
			// Deep copy: scalar fields are copied, and the memory is copied into the clone's own
			// DVDMemory, so changing one state never changes the other.
			DVDValidatorState clone = new DVDValidatorState();

			clone.CellRestart = CellRestart;
			clone.CurrentCellNumber = CurrentCellNumber;
			clone.CurrentLogicalBlockNumber = CurrentLogicalBlockNumber;
			clone.CurrentPGCNumber = CurrentPGCNumber;
			clone.CurrentProgramNumber = CurrentProgramNumber;
			clone.CurrentTitle = CurrentTitle;
			clone.CurrentTitleset = CurrentTitleset;
			clone.CurrentDomain = CurrentDomain;
			clone.ResumeBlockNumber = ResumeBlockNumber;
			clone.ResumeCellNumber = ResumeCellNumber;
			clone.ResumePGCNumber = ResumePGCNumber;
			clone.ResumeVTSNumber = ResumeVTSNumber;
			clone.CurrentMemory.Clone(CurrentMemory);
			return clone;
		}
	}
}
