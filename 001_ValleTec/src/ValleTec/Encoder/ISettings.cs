namespace ValleTec.Encoder
{
    /// <summary>
    /// A decoder or encoder source the engine reads from or writes to. When ProtocolName names a
    /// stream protocol the engine calls Open, Read/Write/Seek and Close on it; GuidID keys it in
    /// MediaEncoder.SettingsDictionary.
    /// </summary>
    public interface ISettings
    {
        string GuidID { get; set; }
        string ProtocolName { get; set; }

        /// <summary>
        /// The buffer the engine stages stream bytes in; it only grows.
        /// </summary>
        byte[] MarshalDataBuffer { get; set; }

        bool Open();
        bool Close();
        int Read(byte[] buf, int size);
        int Write(byte[] buf, int size);
        long Seek(long pos, int whence);
    }
}
