// Stand-in for the burner SDK wrapper (SolteLin.Burner): the base of the audio sources an audio CD
// reads its tracks from (the burning layer's FileAudioStream derives from it).
namespace SolteLin.Burner
{
    public abstract class AudioStream
    {
        public abstract bool CanRead { get; }
        public abstract bool CanSeek { get; }
        public abstract bool IsOpen { get; }

        /// <summary>
        /// Extension naming the stream's audio format (e.g. "wav", "mp3"), without the dot.
        /// </summary>
        public abstract string Extension { get; }

        /// <summary>
        /// Current position in bytes; -1 on error.
        /// </summary>
        public abstract long Position { get; }

        /// <summary>
        /// Size in bytes; -1 when not known.
        /// </summary>
        public abstract long Size { get; }

        public abstract bool Open();
        public abstract void Close();
        public abstract bool Read(byte[] readBuffer, int readBufferSize, out int bytesRead);
        public abstract bool Seek(long offset);
    }
}
