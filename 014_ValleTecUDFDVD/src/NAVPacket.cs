using System;

namespace ValleTec.UDF.DVD
{
	/// <summary>
	/// The presentation control (PCI) packet of a navigation pack: its highlight information and
	/// the menu buttons with their commands.
	/// </summary>
	public class NAVPacket
	{
		// Offsets in the PCI data (after the substream byte).
		private const int HLI_SS = 0x61;
		private const int BTN_NS = 0x71;
		private const int BTNI = 0x8E;
		private const int BTNI_SIZE = 18;
		private const int BTN_CMD = 10;

		private byte[] m_PCI;

		public NAVPacket()
		{
			m_PCI = new byte[0];
		}

		/// <summary>
		/// Reads packets until the next PCI packet; false when the PGC ends first.
		/// </summary>
		public bool Read(PGCReader reader)
		{
			PESPacket packet = new PESPacket();
			while (packet.Read(reader))
			{
				if (packet.StreamID == 0xBF && packet.Payload.Length > BTNI && packet.Payload[0] == 0x00)
				{
					m_PCI = new byte[packet.Payload.Length - 1];
					Array.Copy(packet.Payload, 1, m_PCI, 0, m_PCI.Length);
					return true;
				}
			}
			m_PCI = new byte[0];
			return false;
		}

		/// <summary>
		/// Logical block number of this navigation pack.
		/// </summary>
		public int LogicalBlockNumber
		{
			get { return m_PCI.Length < 4 ? 0 : (m_PCI[0] << 24) | (m_PCI[1] << 16) | (m_PCI[2] << 8) | m_PCI[3]; }
		}

		/// <summary>
		/// Highlight status: 0 when the pack carries no buttons.
		/// </summary>
		public int HighlightStatus
		{
			get { return m_PCI.Length <= HLI_SS ? 0 : m_PCI[HLI_SS] & 0x03; }
		}

		/// <summary>
		/// Number of buttons, 0 when there is no highlight information.
		/// </summary>
		public int ButtonsCount
		{
			get
			{
				if (HighlightStatus == 0 || m_PCI.Length <= BTN_NS)
					return 0;
				return Math.Min((int)m_PCI[BTN_NS], 36);
			}
		}

		/// <summary>
		/// The 8 command bytes of button buttonNumber (1-based).
		/// </summary>
		public byte[] GetButtonCommand(int buttonNumber)
		{
			byte[] command = new byte[8];
			int offset = BTNI + (buttonNumber - 1) * BTNI_SIZE + BTN_CMD;
			if (buttonNumber >= 1 && offset + 8 <= m_PCI.Length)
				Array.Copy(m_PCI, offset, command, 0, 8);
			return command;
		}
	}
}
