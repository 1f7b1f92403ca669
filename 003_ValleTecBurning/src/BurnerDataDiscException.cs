/*
 * Wraps data-disc burning failures as BurnerException instances and turns numeric DataDiscError
 * codes into localized text. The constructor sends the incoming ErrorInfo through GetErrorInfo
 * before the base class receives it, so one facility value is swapped for the error recorded on
 * the device. GetFriendlyErrorMessage is static and needs no instance. It starts from a localized
 * header and appends one localized line chosen by enum member, or returns null for a code it has
 * no case for.
 */
using ValleTec.Core;
using SolteLin.Burner;

namespace ValleTec.Burning
{
    public class BurnerDataDiscException : BurnerException
    {
        /// <summary>
        /// Facility value that makes GetErrorInfo replace the incoming info with device.Error.
        /// Facility is cast to int before comparing, so only a numeric match counts.
        /// BurnerDiscCopyException declares its own copy of this value, so changing one does not
        /// change the other.
        /// </summary>
        private const int BurnerFacility = 1001;

        /// <summary>
        /// GetErrorInfo has to be static because it runs in the base-constructor initializer,
        /// before this instance exists.
        /// </summary>
        public BurnerDataDiscException(ErrorInfo info, Device device)
            : base(GetErrorInfo(info, device)) { }

        /// <summary>
        /// When the facility matches, device.Error is returned with no check of its Code, unlike
        /// the disc-copy variant. device is read only on that branch, so it must be non-null
        /// whenever info carries that facility, and may be null otherwise.
        /// </summary>
        private static ErrorInfo GetErrorInfo(ErrorInfo info, Device device)
        {
            if ((int)info.Facility == BurnerFacility)
                return device.Error;
            
            // Any other facility keeps the original info. For example, an info whose Facility
            // casts to 1000 passes through untouched.
            return info;
        }

        /// <summary>
        /// The result is the header text followed directly by the case text, with no separator
        /// added here. For DataDiscError.BufferUnderrun it is GetText of the header key
        /// concatenated with GetText of the BUFFERUNDERRUN key. Callers must be ready for null.
        /// </summary>
        public static string GetFriendlyErrorMessage(int dataDiscErrorCode)
        {
            string message = Lang.GetText("TEXT_BURNING_ERROR_DATADISC_HEADER");

            DataDiscError lError = DataDiscError.Internal;
            try
            {
                // Casting an int to an enum keeps any value, whether or not a member defines it,
                // so an undefined code reaches the default branch below.
                lError = (DataDiscError)dataDiscErrorCode;
            }
            catch
            {
                Logger.WriteLine("Unable to parse device error code {0} to DataDiscError enum", dataDiscErrorCode);
            }

            switch (lError)
            {
                case DataDiscError.Success:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_SUCCESS");
                    break;
                // Internal uses the same engine-wide key as the device and disc-copy mappings, so
                // editing that resource text changes all three messages.
                case DataDiscError.Internal:
                    message += Lang.GetText("TEXT_BURNING_ERROR_INTERNALENGINE");
                    break;
                case DataDiscError.InvalidParameters:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_INVALIDPARAMETERS");
                    break;
                case DataDiscError.DeviceNotSet:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_DEVICENOTSET");
                    break;
                case DataDiscError.BadImageFile:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_BADIMAGEFILE");
                    break;
                case DataDiscError.BufferUnderrun:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_BUFFERUNDERRUN");
                    break;
                case DataDiscError.LayoutNotSet:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_LAYOUTNOTSET");
                    break;
                case DataDiscError.Interrupted:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_INTERRUPTED");
                    break;
                case DataDiscError.ISO9660NotSupported:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_ISO9660NOTSUPPORTED");
                    break;
                case DataDiscError.JolietNotSupported:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_JOLIETNOTSUPPORTED");
                    break;
                case DataDiscError.ISO9660Level1NotSupported:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_ISO9660LEVEL1NOTSUPPORTED");
                    break;
                case DataDiscError.Checksum:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_CHECKSUM");
                    break;
                case DataDiscError.InvalidStructure:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_INVALIDSTRUCTURE");
                    break;
                case DataDiscError.InvalidDataSource:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_INVALIDDATASOURCE");
                    break;
                case DataDiscError.DataStreamOpen:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_DATASTREAMOPEN");
                    break;
                case DataDiscError.IncompatibleMedia:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_INCOMPATIBLEMEDIA");
                    break;
                case DataDiscError.DataStreamRead:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_DATASTREAMREAD");
                    break;
                case DataDiscError.CannotLoadImageLayout:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_CANNOTLOADIMAGELAYOUT");
                    break;
                case DataDiscError.FileTooBig:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_FILETOOBIG");
                    break;
                case DataDiscError.MediumNotPresent:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_MEDIUMNOTPRESENT");
                    break;
                case DataDiscError.InvalidImageType:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_INVALIDIMAGETYPE");
                    break;
                case DataDiscError.IOError:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_IOERROR");
                    break;
                case DataDiscError.InvalidWriteMethod:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_INVALIDWRITEMETHOD");
                    break;
                case DataDiscError.UDFNotSupported:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_UDFNOTSUPPORTED");
                    break;
                case DataDiscError.EmptyFileName:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_EMPTYFILENAME");
                    break;
                case DataDiscError.DuplicateFileName:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_DUPLICATEFILENAME");
                    break;
                case DataDiscError.OutOfSpace:
                    message += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_OUTOFSPACE");
                    break;
                // Codes with no case, including values outside the enum, throw away the header and
                // yield null rather than a header-only message.
                default:
                    message = null;
                    break;
            }
            return message;
        }
    }
}
