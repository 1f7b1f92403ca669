namespace MediaStreamerService
{
	using ValleTec.Encoder;
	
	/// <summary>
	/// Test response for the encoder; it sends nothing back.
	/// </summary>
	internal class EncoderTestResponse : ServiceResponse
	{
		/// <summary>
		/// Cleanups the specified encoder.
		/// </summary>
		/// <param name="encoder">The encoder.</param>
		protected void Cleanup(MediaEncoder encoder)
		{
			// Disposes the encoder that is passed in; nothing in this class calls it.
			encoder.Dispose();
		}

		/// <summary>
		/// Handles the response.
		/// </summary>
		public override void OnHandleResponse()
		{
			base.OnHandleResponse();
		}
	}
}
