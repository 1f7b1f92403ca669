/*
 * Wraps audio CD burning errors as burner exceptions and turns numeric audio CD error codes into
 * localized messages. The constructor picks which error info to pass to the base exception, while
 * the static message helper needs no exception instance and can be called with any stored code.
 */
using SolteLin.Burner;
using ValleTec.Core;

namespace ValleTec.Burning
{
    public class BurnerAudioCDException : BurnerException
    {
        /// <summary>
        /// Use this constructor if error info is available
        /// </summary>
        public BurnerAudioCDException(ErrorInfo info, Device device) :
            base(GetErrorInfo(info, device))
        {

        }

        /// <summary>
        /// Picks the error info for the base constructor: when the reported facility is the device
        /// facility, the device's own error replaces the passed info, otherwise the passed info is
        /// used unchanged.
        /// </summary>
        private static ErrorInfo GetErrorInfo(ErrorInfo info, Device device)
        {
            if (info.Facility == (int)ErrorFacility.Device)
            {
                return device.Error;
            }
            else
                return info;
        }


        public static string GetFriendlyErrorMessage(int audioCDErrorCode)
        {
            string friendlyMessage = Lang.GetText("TEXT_BURNING_ERROR_DATADISC_HEADER");

            AudioCDError err = AudioCDError.Internal;

            try
            {
                err = (AudioCDError)audioCDErrorCode;
            }
            catch
            {
                Logger.WriteLine("Unable to parse device error code {0} to AudioCDError enum", audioCDErrorCode);
            }

            // Known codes append their localized text to the header; any value outside the five
            // handled cases makes the method return null rather than the header alone.
            switch (err)
            {
                case AudioCDError.Internal:
                    friendlyMessage += Lang.GetText("TEXT_BURNING_ERROR_INTERNAL");
                    break;
                case AudioCDError.InvalidParameters:
                    friendlyMessage += Lang.GetText("TEXT_BURNING_ERROR_INVALIDPARAMETERS");
                    break;
                case AudioCDError.DeviceNotSet:
                    friendlyMessage += Lang.GetText("TEXT_BURNING_ERROR_DEVICENOTSET");
                    break;
                case AudioCDError.OutOfSpace:
                    friendlyMessage += Lang.GetText("TEXT_BURNING_ERROR_OUTOFSPACE");
                    break;
                case AudioCDError.OperationCanceled:
                    friendlyMessage += Lang.GetText("TEXT_BURNING_ERROR_OPERATIONCANCELED");
                    break;
                default:
                    friendlyMessage = null;
                    break;
            }


            return friendlyMessage;


        }

     
           


       
    }
}
