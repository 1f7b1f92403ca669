namespace ValleTec.Encoding.MediaPlayer
{
    /// <summary>
    /// The unit a decoder's seek positions count in: seconds, bytes, 2048-byte sectors or
    /// 6144-byte transport-stream units.
    /// </summary>
    public enum SeekUnit
    {
        Time,
        Byte,
        Sector,
        TSUnit
    }
}
