using System;
using SolteLin.Burner;

namespace ValleTec.Burning
{
    /// <summary>
    /// A burner failure: one of the Burner error codes with its text, or an engine error whose text
    /// comes from the GetFriendlyErrorMessage helper of its facility.
    /// </summary>
    public class BurnerException : Exception
    {
        public BurnerException(int error, string message)
            : base(message)
        {
            Error = error;
        }

        public BurnerException(ErrorInfo info)
            : base(GetMessage(info))
        {
            Error = GetError(info);
        }

        /// <summary>
        /// Negative code: one of the Burner constants.
        /// </summary>
        public int Error { get; private set; }

        private static int GetError(ErrorInfo info)
        {
            switch ((ErrorFacility)info.Facility)
            {
                case ErrorFacility.Device:
                    return Burner.DEVICE_ERROR;
                case ErrorFacility.DataDisc:
                    return Burner.DATADISC_ERROR;
                case ErrorFacility.VideoDVD:
                    return Burner.VIDEODVD_ERROR;
                case ErrorFacility.AudioCD:
                    return Burner.AUDIOCD_ERROR;
                case ErrorFacility.DiscCopy:
                    return Burner.DISCCOPY_ERROR;
                default:
                    return Burner.ENGINE_INITIALIZATION;
            }
        }

        private static string GetMessage(ErrorInfo info)
        {
            string message = null;
            switch ((ErrorFacility)info.Facility)
            {
                case ErrorFacility.Device:
                    message = BurnerDeviceException.GetFriendlyErrorMessage(info.Code);
                    break;
                case ErrorFacility.DataDisc:
                    message = BurnerDataDiscException.GetFriendlyErrorMessage(info.Code);
                    break;
                case ErrorFacility.VideoDVD:
                    message = BurnerVideoDVDException.GetFriendlyErrorMessage(info.Code);
                    break;
                case ErrorFacility.AudioCD:
                    message = BurnerAudioCDException.GetFriendlyErrorMessage(info.Code);
                    break;
                case ErrorFacility.DiscCopy:
                    message = BurnerDiscCopyException.GetFriendlyErrorMessage(info.Code);
                    break;
            }
            // Codes without a friendly text keep the engine's own text.
            return message ?? info.Message;
        }
    }
}
