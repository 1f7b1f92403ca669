/*
 * Writes encoder output to a file. Open creates the FileStream at OutputPath, Write and Seek pass
 * through to it, and Close releases it. Write and Seek return -1 until Open has succeeded. Errors
 * are logged and returned as false or -1, not thrown.
 */
using System;
using System.IO;
using ValleTec.Core;

namespace ValleTec.Encoding
{
    /// <summary>
    /// Encoder settings that write the output to OutputPath, through a FileStream opened in Open.
    /// </summary>
    public class FileEncoderSettings : ManagedEncoderSettings
    {
        protected Stream m_OutputStream;

        public string OutputPath { get; set; }

        public override bool Open()
        {
            if (String.IsNullOrWhiteSpace(OutputPath))
            {
                Logger.WriteLine("No output file specified for encoding.");
                return false;
            }

            try
            {
                // FileMode.Create truncates an existing file, and FileShare.Read lets other
                // readers open it during the encode.
                m_OutputStream = new FileStream(OutputPath, FileMode.Create, FileAccess.Write, FileShare.Read);
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Could not open the output file for encoding. " + ex.Message);
                return false;
            }

            return true;
        }

        public override bool Close()
        {
            if (m_OutputStream != null)
            {
                m_OutputStream.Close();
                // Clearing the field makes a second Close do nothing and makes later Write and
                // Seek calls return -1.
                m_OutputStream = null;
            }

            return true;
        }

        public override int Write(byte[] buf, int size)
        {
            if (m_OutputStream == null)
            {
                Logger.WriteLine("FileEncoderSettings: Output stream is not open.");
                return -1;
            }

            try
            {
                m_OutputStream.Write(buf, 0, size);
            }
            catch (Exception ex)
            {
                Logger.WriteLine("FileEncoderSettings: Output stream failed to write data. " + ex.Message);
                return -1;
            }

            // The whole buffer is written in one call, so success always reports size bytes.
            return size;
        }

        /// <summary>
        /// FFSEEK_SIZE returns the length written so far and leaves the position alone.
        /// </summary>
        public override long Seek(long pos, int whence)
        {
            if (m_OutputStream == null)
                return -1;

            if (whence == FFSEEK_SIZE)
                return m_OutputStream.Length;

            // Any whence other than FFSEEK_SET or FFSEEK_END, including unknown values, seeks from
            // the current position.
            SeekOrigin origin = SeekOrigin.Current;
            if (whence == FFSEEK_SET)
                origin = SeekOrigin.Begin;
            else if (whence == FFSEEK_END)
                origin = SeekOrigin.End;

            try
            {
                // Returns the new position, counted from the start of the file.
                return m_OutputStream.Seek(pos, origin);
            }
            catch (Exception ex)
            {
                Logger.WriteLine("FileEncoderSettings: seek failed. " + ex.Message);
                return -1;
            }
        }
    }
}
