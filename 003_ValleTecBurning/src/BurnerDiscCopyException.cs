/*
 * Wraps disc-copy failures as BurnerException instances and maps DiscCopyError codes to localized
 * text. The constructor chooses which ErrorInfo reaches the base class: for one facility value it
 * prefers a non-zero error from the source device, then from the destination device, and otherwise
 * keeps the original. GetFriendlyErrorMessage is a static header-plus-line lookup that returns
 * null for codes with no case.
 */
using ValleTec.Core;
using SolteLin.Burner;

namespace ValleTec.Burning
{
    public class BurnerDiscCopyException : BurnerException
    {
        /// <summary>
        /// Same value as the data-disc exception's constant, declared separately, so the two must
        /// be kept equal by hand.
        /// </summary>
        private const int BurnerFacility = 1001;

        /// <summary>
        /// Both devices are optional here, because GetErrorInfo null-checks each one before reading
        /// it.
        /// </summary>
        public BurnerDiscCopyException(ErrorInfo info, Device srcDevice, Device dstDevice)
            : base(GetErrorInfo(info, srcDevice, dstDevice)) { }

        /// <summary>
        /// Source wins over destination. If both devices report non-zero codes, srcDevice.Error is
        /// returned. A device error with Code 0 or a null Error is skipped, so with src Code 0 and
        /// dst Code 5 the destination error is used.
        /// </summary>
        private static ErrorInfo GetErrorInfo(ErrorInfo info, Device srcDevice, Device dstDevice)
        {
            if ((int)info.Facility == BurnerFacility)
            {
                if (srcDevice != null && srcDevice.Error != null && srcDevice.Error.Code != 0)
                    return srcDevice.Error;
                else if (dstDevice != null && dstDevice.Error != null && dstDevice.Error.Code != 0)
                    return dstDevice.Error;
            }

            // Reached for any other facility, or when the facility matches but neither device
            // holds a non-zero error. In that case the engine's own info is kept.
            return info;
        }

        /// <summary>
        /// Builds the DISCCOPY_HEADER text followed directly by one case text. For
        /// DiscCopyError.InsufficientSpace that is the header plus the INSUFFICIENTSPACE line.
        /// </summary>
        public static string GetFriendlyErrorMessage(int discCopyErrorCode)
        {
            string message = Lang.GetText("TEXT_BURNING_ERROR_DISCCOPY_HEADER");

            DiscCopyError lError = DiscCopyError.Internal;
            try
            {
                // An enum cast accepts any int, so an undefined code is not caught here and falls
                // to default.
                lError = (DiscCopyError)discCopyErrorCode;
            }
            catch
            {
                Logger.WriteLine("Unable to parse device error code {0} to DataDiscError enum", discCopyErrorCode);
            }

            switch (lError)
            {
                // Success reads the DATADISC_SUCCESS key, so its text is shared with the data-disc
                // mapping's success line.
                case DiscCopyError.Success:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_SUCCESS");
                    break;
                // The shared engine-wide key; editing it also changes the device and data-disc
                // Internal messages.
                case DiscCopyError.Internal:
                    message += Lang.GetText("TEXT_BURNING_ERROR_INTERNALENGINE");
                    break;
                case DiscCopyError.DestinationAndSourceCoincide:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DISCCOPY_DESTINATIONANDSOURCECOINCIDE");
                    break;
                case DiscCopyError.DestinationDiscIsNotBlank:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DISCCOPY_DESTINATIONDISCISNOTBLANK");
                    break;
                case DiscCopyError.ImageFormatUnknown:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DISCCOPY_IMAGEFORMATUNKNOWN");
                    break;
                case DiscCopyError.IncompatibleMedia:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DISCCOPY_INCOMPATIBLEMEDIA");
                    break;
                case DiscCopyError.InsufficientSpace:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DISCCOPY_INSUFFICIENTSPACE");
                    break;
                case DiscCopyError.Interrupted:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DISCCOPY_INTERRUPTED");
                    break;
                case DiscCopyError.InvalidImage:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DISCCOPY_INVALIDIMAGE");
                    break;
                case DiscCopyError.InvalidLayer0Size:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DISCCOPY_INVALIDLAYER0SIZE");
                    break;
                case DiscCopyError.InvalidLayout:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DISCCOPY_INVALIDLAYOUT");
                    break;
                case DiscCopyError.InvalidParameters:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DISCCOPY_INVALIDPARAMETERS");
                    break;
                case DiscCopyError.InvalidReadAddress:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DISCCOPY_INVALIDREADADDRESS");
                    break;
                case DiscCopyError.MediumNotPresent:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DISCCOPY_MEDIUMNOTPRESENT");
                    break;
                case DiscCopyError.SourceDiscIsBlank:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DISCCOPY_SOURCEDISCISBLANK");
                    break;
                case DiscCopyError.SourceDiscLastSessionOpen:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DISCCOPY_SOURCEDISCLASTSESSIONOPEN");
                    break;
                case DiscCopyError.TackSizeUnknown:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DISCCOPY_TACKSIZEUNKNOWN");
                    break;
                // Unmatched codes return null instead of the header alone.
                default:
                    message = null;
                    break;
            }
            return message;
        }
    }
}
