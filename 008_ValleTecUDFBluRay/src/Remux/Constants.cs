namespace ValleTec.UDF.BluRay.Remux
{
    /// <summary>
    /// Fixed descriptors of the transport stream program map.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Registration descriptor: tag 5, length 4, format identifier "AC-3".
        /// </summary>
        internal static readonly byte[] ac3_registration_descriptor = new byte[] { 0x05, 0x04, (byte)'A', (byte)'C', (byte)'-', (byte)'3' };
    }
}
