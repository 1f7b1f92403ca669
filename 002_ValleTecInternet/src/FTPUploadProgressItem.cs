/*
 * Runs one FTP upload as a progress item by configuring an FTPUploader and calling it
 * synchronously in OnStart. The uploader's Update event copies its byte count into the inherited
 * m_CurrentBytes, while m_TotalBytes comes from the input file's length. OnCancel sets the
 * uploader's isCanceled flag, which the upload loop checks after each chunk. Upload errors are
 * logged and kept in ErrorMessage rather than thrown.
 */
using System;
using ValleTec.Core;
using System.IO;

namespace ValleTec.Internet
{
    public class FTPUploadProgressItem : ProgressItem
    {
        private string m_InputPath = "";
        private string m_HostName = "";
        private string m_BasePath = "";
        private string m_CreatePath = "";
        private string m_UserName = "";
        private string m_Password = "";

        private FTPUploader m_Uploader = new FTPUploader();

        public FTPUploadProgressItem()
        {
            m_Title = "Uploading Data";

            // FTPUploader calls Update on every chunk, so a handler must be attached before any
            // upload.
            m_Uploader.Update += new FTPUploader.UpdateEventHandler(Uploader_Update);

            OutputFileNameOverride = null;
        }

        public string InputPath
        {
            get
            {
                return m_InputPath;
            }
            set
            {
                m_InputPath = value;

                // The total is taken when the path is set and again in OnStart, so a file created
                // later still gets its size.
                if (File.Exists(m_InputPath))
                {
                    FileInfo info = new FileInfo(m_InputPath);
                    m_TotalBytes = info.Length;
                }
            }
        }
        public string OutputFileNameOverride
        {
            get;
            set;
        }
        /// <summary>
        /// Returns the name handed to the uploader, not the remote URL; the uploader puts its
        /// file-name part under CreatePath on the server.
        /// </summary>
        public string OutputPath
        {
            get
            {
                return m_Uploader.OutputFileName;
            }
        }
        public string HostName
        {
            get
            {
                return m_HostName;
            }
            set
            {
                m_HostName = value;
            }
        }
        public string BasePath
        {
            get
            {
                return m_BasePath;
            }
            set
            {
                m_BasePath = value;
            }
        }
        public string CreatePath
        {
            get
            {
                return m_CreatePath;
            }
            set
            {
                m_CreatePath = value;
            }
        }
        public string UserName
        {
            get
            {
                return m_UserName;
            }
            set
            {
                m_UserName = value;
            }
        }
        public string Password
        {
            get
            {
                return m_Password;
            }
            set
            {
                m_Password = value;
            }
        }

        void Uploader_Update()
        {
            m_CurrentBytes = m_Uploader.BytesRead;
        }

        public override void OnStart()
        {
            base.OnStart();

            m_Uploader.InputFileName = m_InputPath;

            if (OutputFileNameOverride == null)
            {
                // Spaces and square brackets are dropped, e.g. "C:\My Files\a [1].mp3" becomes
                // "C:\MyFiles\a1.mp3", so the remote file is named "a1.mp3".
                m_Uploader.OutputFileName = m_InputPath.Replace(" ", "").Replace("[", "").Replace("]", "");
            }
            else
            {
                m_Uploader.OutputFileName = OutputFileNameOverride;
            }

            // CreatePath becomes the directory that the uploader creates on the host and uploads
            // into.
            m_Uploader.Guid = m_CreatePath;
            m_CurrentBytes = 0;

            if (File.Exists(m_InputPath))
            {
                FileInfo info = new FileInfo(m_InputPath);
                m_TotalBytes = info.Length;
            }

            m_To = "FTP SERVER";
            m_From = m_InputPath;

            Logger.WriteHeader("FTP Upload");

            try
            {
                m_Uploader.UploadFile(m_HostName, m_UserName, m_Password, true);
            }
            catch (Exception e)
            {
                Logger.WriteLine("Failed to upload the ringtone.");
                Logger.WriteLine(e);

                // A failed upload still ends OnStart normally, with only ErrorMessage set.
                ErrorMessage = e.Message;
            }
        }

        public override void OnCancel()
        {
            base.OnCancel();

            m_Uploader.isCanceled = true;
        }
    }
}
