// Stand-in for the burner SDK wrapper (SolteLin.Burner): error info and the error codes of each
// facility (engine, device, data disc, disc copy, video DVD, audio CD).
namespace SolteLin.Burner
{
    /// <summary>
    /// Which part of the engine reported an error; ErrorInfo.Facility holds it as an int.
    /// </summary>
    public enum ErrorFacility
    {
        Engine = 1000,
        Device = 1001,
        DataDisc = 1002,
        DiscCopy = 1003,
        VideoDVD = 1004,
        AudioCD = 1005,
    }

    /// <summary>
    /// One error: the facility that raised it, its code in that facility's enum and a text.
    /// </summary>
    public class ErrorInfo
    {
        public ErrorInfo(ErrorFacility facility, int code, string message)
        {
            Facility = (int)facility;
            Code = code;
            Message = message;
        }

        public int Facility { get; private set; }
        public int Code { get; private set; }
        public string Message { get; private set; }

        internal static readonly ErrorInfo None = new ErrorInfo(ErrorFacility.Engine, 0, "Success");

        public override string ToString()
        {
            return string.Format("{0}/{1}: {2}", (ErrorFacility)Facility, Code, Message);
        }
    }

    public enum DeviceError
    {
        Success = 0,
        InternalEngineError = 1,
        InvalidDeviceHandle,
        NoDevice,
        NotReady,
        MediaNotSupported,
        InvalidParameters,
        InvalidWriteMethod,
        WriteMethodNotSupported,
        WriteSpeedNotAvailable,
        NoActiveSession,
        SingleOpenSession,
        InvalidCDSession,
        InvalidAddressForWrite,
        InvalidQSubchannelCrc,
        MediaDvdNotDvdRW,
        MediaInvalidFormatType,
        NotBDFormattable,
        NotEnoughFormattableCapacity,
        ParameterListLength,
        InvalidCommandOperationCode,
        LBAOutOfRange,
        InvalidElementAddress,
        InvalidFieldInCDB,
        InvalidFieldInParameterList,
        ParameterNotSupported,
        ParameterValueInvalid,
        ThresholdParametersNotSupported,
        CauseNotReportable,
        NotReady_InProcessOfBecomingReady,
        NotReady_InitializingCommandRequired,
        NotReady_ManualIntervention,
        NotReady_FormatInProgress,
        NotReady_FormatInProgress2,
        NotReady_LongWriteInProgress,
        NotReady_OperationInProgress,
        AccessDeniedError_IllegalModeForThisTrack,
        AccessDeniedError_InvalidPacketSize,
        CompatibilityError_CannotReadUnknownFormat,
        CompatibilityError_CannotReadIncompatibleFormat,
        CompatibilityError_CleaningCartridgeInstalled,
        CompatibilityError_CannotWriteUnknownFormat,
        CompatibilityError_CannotWriteIncompatibleFormat,
        CompatibilityError_CannotFormatIncompatibleMedium,
        CompatibilityError_CleaningFailure,
        CompatibilityError_CannotWriteUnsupportedMediumVersion,
        CompatibilityError_IncompatibleMedium,
        MediaError_MediaFormatCorrupted,
        MediumError_MediumNotPresent,
        MediumError_MediumNotPresentTrayClosed,
        MediumError_MediumNotPresentTrayOpen,
        MediumError_MediumNotFormatted,
        MediumError_MediumChanged,
        MediumError_CurrentProgramAreaIsEmpty,
        MediumError_CurrentProgramAreaIsNotEmpty,
        MediumError_CurrentSessionNotFixatedForAppend,
        MediumError_ApplicationCodeMismatch,
        MediumError_CommandSequenceError,
        MediumError_InvalidBitsInIDentifyMessage,
        MediumError_NotSelfConfigured,
        MediumError_SavingParametersNotSupported,
        PreventError_MediumRemoval,
        SecurityError_AuthenticationFailure,
        SecurityError_KeyNotPresent,
        SecurityError_KeyNotEstablished,
        SecurityError_ReadWithoutAuthentication,
        SecurityError_RegionCodeMismatch,
        SecurityError_RegionRegionResetError,
        SessionFixationError_EmptyOrPartiallyWrittenReservedTrack,
        SessionFixationError_NoMoreTrackReservationsAllowed,
    }

    public enum DataDiscError
    {
        Success = 0,
        Internal,
        InvalidParameters,
        DeviceNotSet,
        LayoutNotSet,
        MediumNotPresent,
        IncompatibleMedia,
        OutOfSpace,
        Interrupted,
        IOError,
        InvalidImageType,
        InvalidWriteMethod,
        InvalidStructure,
        InvalidDataSource,
        DuplicateFileName,
        EmptyFileName,
        FileTooBig,
        BadImageFile,
        CannotLoadImageLayout,
        DataStreamOpen,
        DataStreamRead,
        BufferUnderrun,
        Checksum,
        ISO9660NotSupported,
        ISO9660Level1NotSupported,
        JolietNotSupported,
        UDFNotSupported,
    }

    public enum DiscCopyError
    {
        Success = 0,
        Internal,
        InvalidParameters,
        MediumNotPresent,
        SourceDiscIsBlank,
        SourceDiscLastSessionOpen,
        DestinationDiscIsNotBlank,
        DestinationAndSourceCoincide,
        IncompatibleMedia,
        InsufficientSpace,
        Interrupted,
        ImageFormatUnknown,
        InvalidImage,
        InvalidLayout,
        InvalidLayer0Size,
        InvalidReadAddress,
        TackSizeUnknown,
    }

    public enum VideoDVDError
    {
        None = 0,
        InvalidVtsSearchPointer,
        VideoTsIfoAccessFailed,
        VideoTsIfoBadSize,
        VideoTsVobAccessFailed,
        VtsIfoAccessFailed,
        VtsIfoCorrupted,
        VtsIfoBadSize,
        VtsVobAccessFailed,
        VtsVobIfoIcorrectSize,
        VtsVobNotExpected,
        VtsVobNotFound,
        VtsVobBadSize,
    }

    public enum AudioCDError
    {
        Success = 0,
        Internal,
        InvalidParameters,
        DeviceNotSet,
        OutOfSpace,
        OperationCanceled,
    }
}
