/*
 * Adapts a .NET Stream to the decoder's read, write and seek callbacks under the "stream" protocol
 * name. m_InputStream is set outside this class, as FileDecoderSettings does in Open. Until it is
 * set, Read and Seek return -1, and values based on position fall back to 0 or to the base class.
 * Close releases the stream and nulls it, so calling it again does nothing. Writing is not
 * supported and always reports 0 bytes.
 */
using System;
using System.IO;
using ValleTec.Encoder;
using ValleTec.Encoding.MediaPlayer;
using ValleTec.Core;


namespace ValleTec.Encoding
{
    public class StreamDecoderSettings : ManagedDecoderSettings
    {
        /// <summary>
        /// The input stream used by FFMpeg for decoding
        /// </summary>
        protected System.IO.Stream m_InputStream;

        public StreamDecoderSettings()
        {
            ProtocolName = "stream";
        }

        public override double CurrentSeekUnits
        {
            get
            {
                if (m_InputStream == null)
                    return 0;
                return m_InputStream.Position;
            }
        }

        /// <summary>
        /// Once a stream is open, progress is the raw byte position, which matches the byte-sized
        /// total that FileDecoderSettings reports.
        /// </summary>
        public override long GetCurrentProgressBytes(TimeSpan currentFrameTime)
        {
            if (m_InputStream == null)
                return base.GetCurrentProgressBytes(currentFrameTime);
            return m_InputStream.Position;
        }

        public override bool Close()
        {
            if (m_InputStream != null)
            {
                m_InputStream.Close();
                m_InputStream = null;
            }

            return true;
        }

        /// <summary>
        /// Reads at most size bytes into buf, starting at offset 0. Returns -1 when no stream is
        /// open, and 0 at end of stream, on any exception or on a zero-byte read. Otherwise it
        /// returns the number of bytes read.
        /// </summary>
        public override int Read(byte[] buf, int size)
        {
            int read = 0;
            if (m_InputStream == null)
            {
                Logger.WriteLine("StreamDecoderSettings: Input stream is not open, please open the stream before attempting to read.");
                return -1;
            }

            try
            {
                read = m_InputStream.Read(buf, 0, size);
            }
            catch (EndOfStreamException)
            {
                Logger.WriteLine("StreamDecoderSettings: end of stream reached.");
                return 0;
            }
            catch (Exception ex)
            {
                // this exception SHOULD end the operation
                Logger.WriteLine("StreamDecoderSettings: threw an exception. " + ex.Message);
                Logger.WriteLine("StreamDecoderSettings: " + m_InputStream.Position + ". Stream Length: " + m_InputStream.Length);
                return 0;
            }

            // A zero-length read is logged differently at the end of the stream and in the middle
            // of it, but both cases return 0.
            if (read <= 0)
            {
                if (m_InputStream.Position == m_InputStream.Length)
                {
                    Logger.WriteLine("StreamDecoderSettings: Tried to read at end of the stream.");
                    Logger.WriteLine("StreamDecoderSettings: " + m_InputStream.Position + ". Stream Length: " + m_InputStream.Length);
                }
                else
                {
                    Logger.WriteLine("StreamDecoderSettings: Input stream read 0 bytes with no exceptions thrown.");
                    Logger.WriteLine("StreamDecoderSettings: " + m_InputStream.Position + ". Stream Length: " + m_InputStream.Length);
                }

                return 0;
            }

            return read;
        }

        public override int Write(byte[] buf, int size)
        {
            return 0;
        }

        public override long Seek(long pos, int whence)
        {
            if (m_InputStream == null)
            {
                Logger.WriteLine("StreamDecoderSettings: File Stream is not open, must open the file stream before attempting to seek in it");
                return -1;
            }

            // FFSEEK_SIZE is a size query: it returns the length without moving the position.
            if (whence == FFSEEK_SIZE)
            {
                return m_InputStream.Length;
            }
            else
            {
                // Maps FFSEEK_CUR, FFSEEK_SET and FFSEEK_END to SeekOrigin. Any other whence value
                // is treated as relative to the current position.
                SeekOrigin seekOrigin;

                if (whence == FFSEEK_CUR)
                    seekOrigin = SeekOrigin.Current;
                else if (whence == FFSEEK_SET)
                    seekOrigin = SeekOrigin.Begin;
                else if (whence == FFSEEK_END)
                    seekOrigin = SeekOrigin.End;
                else
                    seekOrigin = SeekOrigin.Current;

                // If Seek throws, the error is logged and 0 is returned, which reads as the start
                // of the stream. A successful seek returns the new absolute position.
                long position = 0;

                try
                {
                    position = m_InputStream.Seek(pos, seekOrigin);
                }
                catch (Exception ex)
                {
                    Logger.WriteLine("StreamDecoderSettings: threw an exception. " + ex.Message);
                }

                return position;
            }
        }
    }
}
