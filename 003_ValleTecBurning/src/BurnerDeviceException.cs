/*
 * Represents device-level burner failures and maps DeviceError codes to localized text. Unlike the
 * sibling data-disc and disc-copy exceptions, the constructor forwards the ErrorInfo unchanged and
 * never looks at a device. GetFriendlyErrorMessage is a static lookup. It concatenates a localized
 * header with one localized line picked by a switch over DeviceError members, and returns null
 * when the code matches no case. The cases fall into named groups: not-ready states,
 * compatibility, medium, security, write-method and session problems. The groups share one rule:
 * one key per member, appended after the header.
 */
using ValleTec.Core;
using SolteLin.Burner;

namespace ValleTec.Burning
{
    public class BurnerDeviceException : BurnerException
    {
        /// <summary>
        /// info goes to the base as is. There is no facility test and no device substitution here,
        /// so any remapping has to happen before this constructor is called.
        /// </summary>
        public BurnerDeviceException(ErrorInfo info)
            : base(info) { }

        /// <summary>
        /// Follows the same steps as the other two mappings: header, cast, switch, then append or
        /// null. For DeviceError.WriteSpeedNotAvailable the return is the DEVICEHEADER text
        /// immediately followed by the WRITESPEEDNOTAVAILABLE text.
        /// </summary>
        public static string GetFriendlyErrorMessage(int deviceErrorCode)
        {
            string message = Lang.GetText("TEXT_BURNING_ERROR_DEVICEHEADER");

            DeviceError lError = DeviceError.InternalEngineError;
            try
            {
                // The cast does not validate membership, so a code outside DeviceError is carried
                // into the switch and ends in default.
                lError = (DeviceError)deviceErrorCode;
            }
            catch
            {
                Logger.WriteLine("Unable to parse device error code {0} to DeviceError enum", deviceErrorCode);
            }

            switch (lError)
            {
                // Success uses TEXT_BURNING_SUCCESS, which has no ERROR segment, so the result is
                // the error header followed by a success line.
                case DeviceError.Success:
                    message += Lang.GetText("TEXT_BURNING_SUCCESS");
                    break;
                // This key is shared with the Internal cases of the data-disc and disc-copy
                // mappings.
                case DeviceError.InternalEngineError:
                    message += Lang.GetText("TEXT_BURNING_ERROR_INTERNALENGINE");
                    break;
                // These keys carry no DEVICE segment, unlike the DATADISC_ and DISCCOPY_ keys
                // elsewhere. Members with the same name in other enums therefore map to different
                // resources. For example, InvalidParameters here reads INVALIDPARAMETERS, while
                // the data-disc mapping reads DATADISC_INVALIDPARAMETERS.
                case DeviceError.ParameterListLength:
                    message += Lang.GetText("TEXT_BURNING_ERROR_PARAMETERLISTLENGTH");
                    break;
                case DeviceError.InvalidCommandOperationCode:
                    message += Lang.GetText("TEXT_BURNING_ERROR_INVALIDCOMMANDOPERATIONCODE");
                    break;
                case DeviceError.LBAOutOfRange:
                    message += Lang.GetText("TEXT_BURNING_ERROR_LBAOUTOFRANGE");
                    break;
                case DeviceError.InvalidElementAddress:
                    message += Lang.GetText("TEXT_BURNING_ERROR_INVALIDELEMENTADDRESS");
                    break;
                case DeviceError.InvalidAddressForWrite:
                    message += Lang.GetText("TEXT_BURNING_ERROR_INVALIDADDRESSFORWRITE");
                    break;
                case DeviceError.InvalidFieldInCDB:
                    message += Lang.GetText("TEXT_BURNING_ERROR_INVALIDFIELDINCDB");
                    break;
                case DeviceError.InvalidFieldInParameterList:
                    message += Lang.GetText("TEXT_BURNING_ERROR_INVALIDFIELDINPARAMETERLIST");
                    break;
                case DeviceError.ParameterNotSupported:
                    message += Lang.GetText("TEXT_BURNING_ERROR_PARAMETERNOTSUPPORTED");
                    break;
                case DeviceError.ParameterValueInvalid:
                    message += Lang.GetText("TEXT_BURNING_ERROR_PARAMETERVALUEINVALID");
                    break;
                case DeviceError.ThresholdParametersNotSupported:
                    message += Lang.GetText("TEXT_BURNING_ERROR_THRESHOLDPARAMETERSNOTSUPPORTED");
                    break;
                case DeviceError.CauseNotReportable:
                    message += Lang.GetText("TEXT_BURNING_ERROR_CAUSENOTREPORTABLE");
                    break;
                // The NotReady_ prefix is dropped from these keys, and some are reworded.
                // InitializingCommandRequired maps to INITIALIZINGCMDREQUIRED and
                // ManualIntervention to MANUALINTERVENTIONREQUIRED, so search by key rather than
                // by member name when editing text.
                case DeviceError.NotReady_InProcessOfBecomingReady:
                    message += Lang.GetText("TEXT_BURNING_ERROR_INPROCESSOFBECOMINGREADY");
                    break;
                case DeviceError.NotReady_InitializingCommandRequired:
                    message += Lang.GetText("TEXT_BURNING_ERROR_INITIALIZINGCMDREQUIRED");
                    break;
                case DeviceError.NotReady_ManualIntervention:
                    message += Lang.GetText("TEXT_BURNING_ERROR_MANUALINTERVENTIONREQUIRED");
                    break;
                case DeviceError.NotReady_FormatInProgress:
                    message += Lang.GetText("TEXT_BURNING_ERROR_FORMATINPROGRESS");
                    break;
                // FormatInProgress2 has its own key, FORMATINPROGRESS2, so its text can differ
                // from the FormatInProgress line above.
                case DeviceError.NotReady_FormatInProgress2:
                    message += Lang.GetText("TEXT_BURNING_ERROR_FORMATINPROGRESS2");
                    break;
                case DeviceError.NotReady_OperationInProgress:
                    message += Lang.GetText("TEXT_BURNING_ERROR_OPERATIONINPROGRESS");
                    break;
                case DeviceError.NotReady_LongWriteInProgress:
                    message += Lang.GetText("TEXT_BURNING_ERROR_LONGWRITEINPROGRESS");
                    break;
                // The CompatibilityError_ prefix is stripped from every key in this run. Each
                // remaining member name is upper-cased into the key.
                case DeviceError.CompatibilityError_IncompatibleMedium:
                    message += Lang.GetText("TEXT_BURNING_ERROR_INCOMPATIBLEMEDIUM");
                    break;
                case DeviceError.CompatibilityError_CannotReadUnknownFormat:
                    message += Lang.GetText("TEXT_BURNING_ERROR_CANNOTREADUNKNOWNFORMAT");
                    break;
                case DeviceError.CompatibilityError_CannotReadIncompatibleFormat:
                    message += Lang.GetText("TEXT_BURNING_ERROR_CANNOTREADINCOMPATIBLEFORMAT");
                    break;
                case DeviceError.CompatibilityError_CleaningCartridgeInstalled:
                    message += Lang.GetText("TEXT_BURNING_ERROR_CLEANINGCARTRIDGEINSTALLED");
                    break;
                case DeviceError.CompatibilityError_CannotWriteUnknownFormat:
                    message += Lang.GetText("TEXT_BURNING_ERROR_CANNOTWRITEUNKNOWNFORMAT");
                    break;
                case DeviceError.CompatibilityError_CannotWriteIncompatibleFormat:
                    message += Lang.GetText("TEXT_BURNING_ERROR_CANNOTWRITEINCOMPATIBLEFORMAT");
                    break;
                case DeviceError.CompatibilityError_CannotFormatIncompatibleMedium:
                    message += Lang.GetText("TEXT_BURNING_ERROR_CANNOTFORMATINCOMPATIBLEMEDIUM");
                    break;
                case DeviceError.CompatibilityError_CleaningFailure:
                    message += Lang.GetText("TEXT_BURNING_ERROR_CLEANINGFAILURE");
                    break;
                case DeviceError.CompatibilityError_CannotWriteUnsupportedMediumVersion:
                    message += Lang.GetText("TEXT_BURNING_ERROR_CANNOTWRITEUNSUPPORTEDMEDIUMVERSION");
                    break;
                // MediumError_ cases map by stripping the prefix. Tray-open and tray-closed
                // variants each get their own key, separate from the plain MEDIUMNOTPRESENT.
                case DeviceError.MediumError_MediumNotPresent:
                    message += Lang.GetText("TEXT_BURNING_ERROR_MEDIUMNOTPRESENT");
                    break;
                case DeviceError.MediumError_MediumNotPresentTrayClosed:
                    message += Lang.GetText("TEXT_BURNING_ERROR_MEDIUMNOTPRESENTTRAYCLOSED");
                    break;
                case DeviceError.MediumError_MediumNotPresentTrayOpen:
                    message += Lang.GetText("TEXT_BURNING_ERROR_MEDIUMNOTPRESENTTRAYOPEN");
                    break;
                case DeviceError.MediumError_NotSelfConfigured:
                    message += Lang.GetText("TEXT_BURNING_ERROR_NOTSELFCONFIGURED");
                    break;
                case DeviceError.MediumError_CommandSequenceError:
                    message += Lang.GetText("TEXT_BURNING_ERROR_COMMANDSEQUENCEERROR");
                    break;
                case DeviceError.MediumError_CurrentProgramAreaIsNotEmpty:
                    message += Lang.GetText("TEXT_BURNING_ERROR_CURRENTPROGRAMAREAISNOTEMPTY");
                    break;
                case DeviceError.MediumError_CurrentProgramAreaIsEmpty:
                    message += Lang.GetText("TEXT_BURNING_ERROR_CURRENTPROGRAMAREAISEMPTY");
                    break;
                case DeviceError.MediumError_ApplicationCodeMismatch:
                    message += Lang.GetText("TEXT_BURNING_ERROR_APPLICATIONCODEMISMATCH");
                    break;
                case DeviceError.MediumError_CurrentSessionNotFixatedForAppend:
                    message += Lang.GetText("TEXT_BURNING_ERROR_CURRENTSESSIONNOTFIXATEDFORAPPEND");
                    break;
                case DeviceError.MediumError_MediumNotFormatted:
                    message += Lang.GetText("TEXT_BURNING_ERROR_MEDIUMNOTFORMATTED");
                    break;
                case DeviceError.MediumError_SavingParametersNotSupported:
                    message += Lang.GetText("TEXT_BURNING_ERROR_SAVINGPARAMETERSNOTSUPPORTED");
                    break;
                case DeviceError.MediumError_InvalidBitsInIDentifyMessage:
                    message += Lang.GetText("TEXT_BURNING_ERROR_INVALIDBITSINIDENTIFYMESSAGE");
                    break;
                // This key reverses the member's word order (MEDIUMREMOVALPREVENTED), one of
                // several keys that cannot be found by upper-casing the member name.
                case DeviceError.PreventError_MediumRemoval:
                    message += Lang.GetText("TEXT_BURNING_ERROR_MEDIUMREMOVALPREVENTED");
                    break;
                case DeviceError.AccessDeniedError_IllegalModeForThisTrack:
                    message += Lang.GetText("TEXT_BURNING_ERROR_ILLEGALMODEFORTHISTRACK");
                    break;
                case DeviceError.AccessDeniedError_InvalidPacketSize:
                    message += Lang.GetText("TEXT_BURNING_ERROR_INVALIDPACKETSIZE");
                    break;
                // The SecurityError_ prefix is dropped. RegionRegionResetError keeps its repeated
                // word in the key as well.
                case DeviceError.SecurityError_AuthenticationFailure:
                    message += Lang.GetText("TEXT_BURNING_ERROR_AUTHENTICATIONFAILURE");
                    break;
                case DeviceError.SecurityError_KeyNotPresent:
                    message += Lang.GetText("TEXT_BURNING_ERROR_KEYNOTPRESENT");
                    break;
                case DeviceError.SecurityError_KeyNotEstablished:
                    message += Lang.GetText("TEXT_BURNING_ERROR_KEYNOTESTABLISHED");
                    break;
                case DeviceError.SecurityError_ReadWithoutAuthentication:
                    message += Lang.GetText("TEXT_BURNING_ERROR_READWITHOUTAUTHENTICATION");
                    break;
                case DeviceError.SecurityError_RegionCodeMismatch:
                    message += Lang.GetText("TEXT_BURNING_ERROR_REGIONCODEMISMATCH");
                    break;
                case DeviceError.SecurityError_RegionRegionResetError:
                    message += Lang.GetText("TEXT_BURNING_ERROR_REGIONREGIONRESETERROR");
                    break;
                // The member says Media but the key says MEDIUMFORMATCORRUPTED, grouping it with
                // the other medium-named keys.
                case DeviceError.MediaError_MediaFormatCorrupted:
                    message += Lang.GetText("TEXT_BURNING_ERROR_MEDIUMFORMATCORRUPTED");
                    break;
                case DeviceError.MediaDvdNotDvdRW:
                    message += Lang.GetText("TEXT_BURNING_ERROR_MEDIADVDNOTDVDRW");
                    break;
                case DeviceError.MediaInvalidFormatType:
                    message += Lang.GetText("TEXT_BURNING_ERROR_MEDIAINVALIDFORMATTYPE");
                    break;
                // This maps to the device key INVALIDWRITEMETHOD, not the
                // DATADISC_INVALIDWRITEMETHOD key used for the same-named DataDiscError member.
                case DeviceError.InvalidWriteMethod:
                    message += Lang.GetText("TEXT_BURNING_ERROR_INVALIDWRITEMETHOD");
                    break;
                case DeviceError.WriteMethodNotSupported:
                    message += Lang.GetText("TEXT_BURNING_ERROR_WRITEMETHODNOTSUPPORTED");
                    break;
                case DeviceError.WriteSpeedNotAvailable:
                    message += Lang.GetText("TEXT_BURNING_ERROR_WRITESPEEDNOTAVAILABLE");
                    break;
                // Handle and session cases map one-to-one by upper-casing the member name, with no
                // prefix to strip.
                case DeviceError.InvalidDeviceHandle:
                    message += Lang.GetText("TEXT_BURNING_ERROR_INVALIDDEVICEHANDLE");
                    break;
                case DeviceError.InvalidParameters:
                    message += Lang.GetText("TEXT_BURNING_ERROR_INVALIDPARAMETERS");
                    break;
                case DeviceError.SingleOpenSession:
                    message += Lang.GetText("TEXT_BURNING_ERROR_SINGLEOPENSESSION");
                    break;
                case DeviceError.NoActiveSession:
                    message += Lang.GetText("TEXT_BURNING_ERROR_NOACTIVESESSION");
                    break;
                case DeviceError.InvalidQSubchannelCrc:
                    message += Lang.GetText("TEXT_BURNING_ERROR_INVALIDQSUBCHANNELCRC");
                    break;
                case DeviceError.InvalidCDSession:
                    message += Lang.GetText("TEXT_BURNING_ERROR_INVALIDCDSESSION");
                    break;
                case DeviceError.NotBDFormattable:
                    message += Lang.GetText("TEXT_BURNING_ERROR_NOTBDFORMATTABLE");
                    break;
                case DeviceError.NotEnoughFormattableCapacity:
                    message += Lang.GetText("TEXT_BURNING_ERROR_NOTENOUGHFORMATTABLECAPACITY");
                    break;
                // MediumChanged sits here, apart from the other MediumError_ cases. Placement does
                // not affect matching, because a switch compares values. C# does reject two case
                // labels with the same constant value, so each DeviceError value can appear only
                // once.
                case DeviceError.MediumError_MediumChanged:
                    message += Lang.GetText("TEXT_BURNING_ERROR_MEDIUMCHANGED");
                    break;
                // The SessionFixationError_ keys are shortened and do not follow the member names.
                // This one maps to REGIONPARTIALRESERVEDTRACK and the next to NOTRACKRESERVATIONS.
                case DeviceError.SessionFixationError_EmptyOrPartiallyWrittenReservedTrack:
                    message += Lang.GetText("TEXT_BURNING_ERROR_REGIONPARTIALRESERVEDTRACK");
                    break;
                case DeviceError.SessionFixationError_NoMoreTrackReservationsAllowed:
                    message += Lang.GetText("TEXT_BURNING_ERROR_NOTRACKRESERVATIONS");
                    break;
                // An unmatched code discards the header and returns null, so a caller can tell an
                // unmapped code from a mapped one.
                default:
                    message = null;
                    break;
            }
            return message;
        }
    }
}
