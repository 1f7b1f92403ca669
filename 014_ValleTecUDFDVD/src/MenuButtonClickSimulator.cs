namespace ValleTec.UDF.DVD
{
	/// <summary>
	/// Presses menu buttons for the validator: highlights a button and runs its command.
	/// </summary>
	class MenuButtonClickSimulator
	{
		private DVDValidator m_Validator;

		public MenuButtonClickSimulator(DVDValidator validator)
		{
			m_Validator = validator;
		}

		/// <summary>
		/// Sets the highlighted button register (SPRM 8, button number times 1024) and runs the
		/// button's command.
		/// </summary>
		public bool SelectAndActivateButton(NAVPacket packet, int buttonNumber)
		{
			m_Validator.State.CurrentMemory.SystemRegisters[8] = buttonNumber << 10;
			return m_Validator.ExecuteCommand(packet.GetButtonCommand(buttonNumber));
		}
	}
}
