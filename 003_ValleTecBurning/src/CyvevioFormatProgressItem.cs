/*
 * Formats or erases rewritable media in the assigned burner as a progress item. Assigning the
 * burner subscribes status, continue, format and erase handlers. OnStart chooses between format
 * and erase by the media profile, and the handlers relay percentages and cancellation while that
 * runs. Errors are kept in ErrorMessage, the burner log is appended, and the item is marked
 * complete.
 */
using System;
using System.IO;
using SolteLin.Burner;
using ValleTec.Core;
using System.Windows.Threading;

namespace ValleTec.Burning
{
    public class CyvevioFormatProgressItem : ProgressItem
    {
        #region Private members
        private Burner m_Burner = null;
        #endregion

        public CyvevioFormatProgressItem()
            : base()
        {
            // Quick and forced operation are the defaults, and OnStart copies them into the format
            // or erase settings it builds.
            m_Title = "Disc Formatting";
            this.Quick = true;
            this.Force = true;
        }

        #region Public interface
        public Burner Burner
        {
            get { return m_Burner; }
            set 
            {
                // A null value is ignored. Each non-null assignment adds this item's handlers to
                // that burner.
                if (value == null)
                {
                    return;
                }
                m_Burner = value;
                m_Burner.Status += new BurnerCallback.Status(Burner_Status);
                m_Burner.Continue += new BurnerCallback.Continue(Burner_Continue);
                m_Burner.FormatProgress += new BurnerCallback.FormatProgress(Burner_FormatProgress);
                m_Burner.EraseProgress += new BurnerCallback.EraseProgress(Burner_EraseProgress);
            }
        }
        
        public bool Quick { get; set; }

        public bool Force { get; set; }
        #endregion
        public override void OnStart()
        {
            
            base.OnStart();
            // A job cancelled before it starts returns here without touching the disc, writing to
            // the log or marking completion.
            if (m_ShouldCancel)
            {
                return;
            }
            // The burner must be assigned before start, because this line sits outside the try
            // block.
            m_From = m_Burner.ToString();
            try
            {
                m_To = "";
                // The free space on the media is used as the byte total, while progress itself
                // arrives only as percentages.
                m_TotalBytes = m_Burner.MediaFreeSpace;
                m_CurrentBytes = 0;


                MediaProfile currentProfile = m_Burner.MediaProfile;

                // DVD+RW and BD-RE media are formatted, and DVD-RW and CD-RW media are erased. Any
                // other profile does nothing, and the item still finishes at 100 percent.
                if ((MediaProfile.DvdPlusRw == currentProfile) || (MediaProfile.BdRe == currentProfile))//Plus RW and BD-RE
                {
                    FormatSettings prP7RWSettings = new FormatSettings();
                    prP7RWSettings.Force = this.Force;
                    prP7RWSettings.Quick = this.Quick;

                    try
                    {
                        // This inner handler catches every failure, including BurnerException, and
                        // does not log it. The outer catches therefore see only errors from
                        // reading the free space or the profile.
                        m_Burner.Format(prP7RWSettings);
                    }
                    catch (Exception ex)
                    {
                        ErrorMessage = ex.Message;
                    }
                }
                else if ((MediaProfile.DvdMinusRwSeq == currentProfile) || (MediaProfile.DvdMinusRwRo == currentProfile) || (MediaProfile.CdRw == currentProfile))//Minus RW and CD-RW
                {
                    EraseSettings eraseSettings = new EraseSettings();
                    eraseSettings.Force = this.Force;
                    eraseSettings.Quick = this.Quick;

                    try
                    {
                        m_Burner.Erase(eraseSettings);
                    }
                    catch (Exception ex)
                    {
                        ErrorMessage = ex.Message;
                    }
                }
            }
            catch (BurnerException ex)
            {
                Logger.WriteHeader("Cyvevio Burner Exception Error List");
                Logger.WriteLine("DataDiscError: {0}", ex.Error);
                Logger.WriteLine("DeviceError: {0}", ex.Message);
                Logger.WriteFooter("Cyvevio Burner Exception Error List");

                ErrorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Unhandled exception during burn");
                Logger.WriteLine(ex);
                ErrorMessage = ex.Message;
            }
            finally
            {
                Logger.WriteHeader("Cyvevio Log File");
                Logger.AppendLog(".\\log\\CyvevioBurner.log");
                Logger.WriteFooter("Cyvevio Log File");
            }
            // This line is also reached after any caught error.
            UpdatePercent(1);
        }

        private void Burner_Status(string message)
        {
            Logger.WriteLine("Burner status update: " + message);

            m_Status = message;
        }

        private bool Burner_Continue()
        {
            // Returning false once cancellation has been requested makes the burner stop.
            return !m_ShouldCancel;
        }

        private void Burner_FormatProgress(double percentCompleted)
        {
            // A percentage from 0 to 100 becomes a fraction, so 60 becomes 0.6.
            UpdatePercent(percentCompleted / 100d);
        }

        private void Burner_EraseProgress(double percentCompleted)
        {
            UpdatePercent(percentCompleted / 100d);
        }

    }
}
