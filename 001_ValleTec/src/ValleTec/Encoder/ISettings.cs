namespace ValleTec.Encoder
{
    /// <summary>
    /// A decoder or encoder source the engine reads from or writes to. When ProtocolName names a
    /// stream protocol the engine calls Open, Read/Write/Seek and Close on it; GuidID names it to
    /// the engine.
    /// </summary>
    public interface ISettings
    {
        string GuidID { get; set; }
        string ProtocolName { get; set; }

        bool Open();
        bool Close();
        int Read(byte[] buf, int size);
        int Write(byte[] buf, int size);
        long Seek(long pos, int whence);
    }
}
