/*
 * Declares, with no logic of its own, the shared vocabulary of a disc-burning interop layer:
 * result-code enums, option and state enums, event-handler delegates, public interfaces for the
 * engine, disc copying, SCSI access, media info, video DVD layout and UDF properties, and internal
 * event-raiser interfaces. Result-code enums keep their groups apart by high byte (0x01 for part
 * of DeviceError, 0x07 VideoDVDError, 0x08 EngineError, 0x09 DiscCopyError) while reusing 0, 1 and
 * 2 for Success, SystemError and InternalError. Each internal raiser interface takes exactly the
 * argument types of a set of public handler delegates, so an implementation can fire those events
 * through it. Every bool parameter and return that is marked U1 is passed as a single byte when it
 * crosses into native code, instead of the default four-byte form.
 */
using System;
using System.Runtime.InteropServices;

namespace SolteLin.Burner
{
    /// <summary>
    /// Result codes for device operations. Apart from Success, SystemError, InternalError and
    /// FormatInProgress2, every value below 0x01000000 has a nonzero third byte. Several entries
    /// ending in 2 share their two low bytes with an unsuffixed twin and differ only in that third
    /// byte. For example, CannotWriteUnsupportedMediumVersion is 0x00023011 and
    /// CannotWriteUnsupportedMediumVersion2 is 0x00053011. Compare whole values; matching on the
    /// low 16 bits would merge the twins.
    /// </summary>
    public enum DeviceError
    {
        StandbyConditionActivatedByCommand = 0x00065E04,
        IdleConditionActivatedByCommand = 0x00065E03,
        StandbyConditionActivatedByTimer = 0x00065E02,
        IdleConditionActivatedByTimer = 0x00065E01,
        LowPowerConditionOn = 0x00065E00,
        FailurePredictionThresholdExceededFalse = 0x00015DFF,
        ExhaustionFailurePredictionThresholdExceeded = 0x00015D03,
        FailurePredictionThresholdExceeded3 = 0x00015D02,
        FailurePredictionThresholdExceeded2 = 0x00015D01,
        FailurePredictionThresholdExceeded = 0x00015D00,
        LogListCodesExhausted = 0x00065B03,
        LogCounterAtMaximum = 0x00065B02,
        ThresholdConditionMet = 0x00065B01,
        LogException = 0x00065B00,
        OperatorSelectedWritePermit = 0x00065A03,
        OperatorSelectedWriteProtect = 0x00065A02,
        OperatorMediumRemovalRequest = 0x00065A01,
        OperatorRequestOrStateChangeInput = 0x00065A00,
        UnableToRecoverTableOfContents = 0x00035700,
        SystemResourceFailure = 0x00055500,
        MediumRemovalPrevented = 0x00055302,
        MediaLoadOrEjectFailed = 0x00045300,
        EraseFailureIncompleteEraseOperationDetected = 0x00035101,
        EraseFailure = 0x00035100,
        OverlappedCommandsAttempted = 0x000B4E00,
        FailedSelfConfiguration = 0x00044C00,
        DataPhaseError = 0x00044B00,
        CommandPhaseError = 0x00044A00,
        InvalidMessageError = 0x000B4900,
        InitiatorDetectedErrorMessageReceived = 0x000B4800,
        ScsiParityError = 0x00044700,
        UnsuccessfulSoftReset = 0x00044600,
        SelectOrReselectFailure = 0x000B4500,
        InternalTargetFailure = 0x00044400,
        MessageError = 0x00054300,
        InquiryDataHasChanged = 0x00063F03,
        ChangedOperatingDefinition = 0x00063F02,
        MicrocodeHasBeenChanged = 0x00063F01,
        TargetOperatingConditionsHaveChanged = 0x00063F00,
        TimeoutOnLogicalUnit = 0x00043E02,
        LogicalUnitFailure = 0x00043E01,
        NotSelfConfigured = 0x00023E00,
        InvalidBitsInIdentifyMessage = 0x00053D00,
        MechanicalPositioningOrChangerError = 0x00043B16,
        MediumMagazineUnlocked = 0x00063B15,
        MediumMagazineLocked = 0x00063B14,
        MediumMagazineInserted = 0x00063B13,
        MediumMagazineRemoved = 0x00063B12,
        MediumMagazineNotAccessible = 0x00063B11,
        EndOfMediumReached = 0x00063B0F,
        MediumSourceElementEmpty = 0x00063B0E,
        MediumDestinationElementFull = 0x00063B0D,
        MediumNotPresentLoadable = 0x00023A03,
        MediumNotPresentTrayOpen = 0x00023A02,
        MediumNotPresentTrayClosed = 0x00023A01,
        MediumNotPresent = 0x00023A00,
        SavingParametersNotSupported = 0x00053900,
        RoundedParameter = 0x00013700,
        NoDefectSpareLocationAvailable = 0x00033200,
        ZonedFormattingFailedDueToSpareLinking = 0x00033102,
        FormatCommandFailed = 0x00033101,
        MediumFormatCorrupted = 0x00033100,
        CannotWriteUnsupportedMediumVersion2 = 0x00053011,
        CannotWriteUnsupportedMediumVersion = 0x00023011,
        MediumNotFormatted = 0x00053010,
        CurrentSessionNotFixatedForAppend = 0x00053009,
        ApplicationCodeMismatch = 0x00053008,
        CleaningFailure2 = 0x00053007,
        CleaningFailure = 0x00023007,
        CannotFormatIncompatibleMedium2 = 0x00053006,
        CannotFormatIncompatibleMedium = 0x00023006,
        CannotWriteIncompatibleFormat2 = 0x00053005,
        CannotWriteIncompatibleFormat = 0x00023005,
        CannotWriteUnknownFormat2 = 0x00053004,
        CannotWriteUnknownFormat = 0x00023004,
        CleaningCartridgeInstalled2 = 0x00053003,
        CleaningCartridgeInstalled = 0x00023003,
        CannotReadIncompatibleFormat2 = 0x00053002,
        CannotReadIncompatibleFormat = 0x00023002,
        CannotReadUnknownFormat2 = 0x00053001,
        CannotReadUnknownFormat = 0x00023001,
        IncompatibleMedium2 = 0x00053000,
        IncompatibleMedium = 0x00023000,
        CommandsClearedByAnotherInitiator = 0x00062F00,
        InsufficientTimeForOperation = 0x00062E00,
        CurrentProgramAreaIsEmpty = 0x00052C04,
        CurrentProgramAreaIsNotEmpty = 0x00052C03,
        CommandSequenceError = 0x00052C00,
        ReservationsPreempted = 0x00062A03,
        LogParametersChanged = 0x00062A02,
        ModeParametersChanged = 0x00062A01,
        ParametersChanged = 0x00062A00,
        DeviceInternalReset = 0x00062904,
        BusDeviceResetFunctionOccurred = 0x00062903,
        BusResetOccurred = 0x00062902,
        PowerOnOccurred = 0x00062901,
        PowerOnReset = 0x00062900,
        FormatLayerMayHaveChanged = 0x00062802,
        ImportOrExportElementAccessed = 0x00062801,
        MediumChanged = 0x00062800,
        ConditionalWriteProtect = 0x00072706,
        PermanentWriteProtect = 0x00072705,
        PersistentWriteProtect = 0x00072704,
        AssociatedWriteProtect = 0x00072703,
        SoftwareWriteProtected = 0x00072702,
        HardwareWriteProtected = 0x00072701,
        InvalidReleaseOfPersistentReservation = 0x00052604,
        ThresholdParametersNotSupported = 0x00052603,
        ParameterValueInvalid = 0x00052602,
        ParameterNotSupported = 0x00052601,
        InvalidFieldInParameterList = 0x00052600,
        NotSupported = 0x00052500,
        InvalidFieldInCdb = 0x00052400,
        IllegalFunction = 0x00052200,
        InvalidWriteCrossingLayerJump = 0x00052103,
        InvalidAddressForWrite = 0x00052102,
        InvalidElementAddress = 0x00052101,
        LbaOutOfRange = 0x00052100,
        InvalidCommandOperationCode = 0x00052000,
        MiscompareDuringVerifyOperation = 0x000A1D00,
        SynchronousDataTransferError = 0x00041B00,
        ParameterListLength = 0x00051A00,
        RecoveredDataWithLinking = 0x00011808,
        RecoveredDataRecommendRewrite = 0x00011806,
        RecoveredDataRecommendReassignment = 0x00011805,
        RecoveredDataWithLEc = 0x00011804,
        RecoveredDataWithCirc = 0x00011803,
        RecoveredDataDataAutoReallocated = 0x00011802,
        RecoveredDataErrorCorrectionRetriesApplied = 0x00011801,
        RecoveredDataErrorCorrectionApplied = 0x00011800,
        RecoveredDataWithoutEccDataRewritten = 0x00011709,
        RecoveredDataWithoutEccRecommendRewrite = 0x00011708,
        RecoveredDataWithoutEccRecommendReassignment = 0x00011707,
        RecoveredDataPreviousSectorId = 0x00011705,
        RecoveredDataRetriesCircApplied = 0x00011704,
        RecoveredDataNegativeHeadOffset = 0x00011703,
        RecoveredDataPositiveHeadOffset = 0x00011702,
        RecoveredDataWithRetries = 0x00011701,
        RecoveredDataNoErrorCorrectionApplied = 0x00011700,
        PositioningErrorDetected = 0x00031502,
        MechanicalPositioningError2 = 0x00041501,
        MechanicalPositioningError = 0x00031501,
        RandomPositioningError2 = 0x00041500,
        RandomPositioningError = 0x00031500,
        ReadErrorLossOfStreaming = 0x000B1111,
        ErrorReadingIsrcNumber = 0x00031110,
        ErrorReadingUpceanNumber = 0x0003110F,
        CircUnrecoveredError = 0x00031106,
        LEcUncorrectableError = 0x00031105,
        ErrorTooLongToCorrect = 0x00031102,
        ReadRetriesExhausted = 0x00031101,
        UnrecoveredReadError = 0x00031100,
        DefectsInErrorWindow = 0x00020C0F,
        WriteErrorPaddingBlocksAdded = 0x00030C0A,
        WriteErrorLossOfStreaming = 0x00030C09,
        WriteErrorRecoveryFailed = 0x00030C08,
        WriteErrorRecoveryNeeded2 = 0x00030C07,
        WriteErrorRecoveryNeeded = 0x00020C07,
        WriteErrorRecommendReassignment = 0x00030C03,
        WriteErrorAutoReallocFailed = 0x00030C02,
        WriteErrorRecoveredWithAutoRealloc = 0x00010C01,
        WriteError = 0x00030C00,
        BackgroundMediumScanMediumError = 0x00010B05,
        BackgroundPreScanMediumError = 0x00010B04,
        BackgroundSelfTestFailed = 0x00010B03,
        EnclosureDegraded = 0x00010B02,
        SpecifiedTemperatureExceeded = 0x00010B01,
        Warning = 0x00010B00,
        ErrorLogOverflow = 0x00060A00,
        HeadSelectFault = 0x00040904,
        SpindleServoFailure = 0x00040903,
        FocusServoFailure = 0x00040902,
        TrackingServoFailure = 0x00040901,
        TrackFollowingError = 0x00040900,
        CommunicationCrcError = 0x00040803,
        CommunicationParityError = 0x00040802,
        CommunicationTimeout = 0x00040801,
        CommunicationFailure = 0x00040800,
        NoReferencePositionFound = 0x00030600,
        NotRespondToSelection = 0x00040500,
        SelfTestInProgress = 0x00020409,
        LongWriteInProgress = 0x00020408,
        OperationInProgress = 0x00020407,
        FormatInProgress = 0x00020404,
        /// <summary>
        /// Twin of FormatInProgress (0x00020404) with a zero third byte, so numerically it sits
        /// among the small codes 0 to 2 rather than with the other in-progress entries.
        /// </summary>
        FormatInProgress2 = 0x00000404,
        ManualInterventionRequired = 0x00020403,
        InitializingCmdRequired = 0x00020402,
        InProcessOfBecomingReady = 0x00020401,
        CauseNotReportable = 0x00020400,
        NoSeekComplete = 0x00030200,
        CleaningRequested = 0x00040017,
        OperationInProgress2 = 0x00050016,
        IoProcessTerminated = 0x000B0006,
        /// <summary>
        /// This block starts at 0x01000000, above every other DeviceError value. It counts up
        /// without gaps from InvalidParameters at 0x01000001 to NotEnoughFormattableCapacity at
        /// 0x01000010.
        /// </summary>
        NotEnoughFormattableCapacity = 0x01000010,
        NotBDFormattable = 0x0100000F,
        InvalidCdSession = 0x0100000E,
        InvalidQSubchannelCrc = 0x0100000D,
        NoActiveSession = 0x0100000C,
        InvalidWriteMethod = 0x0100000B,
        SingleOpenSession = 0x0100000A,
        WriteSpeedsNotAvailable = 0x01000009,
        DvdWriteMethodNotSupported = 0x01000008,
        DvdInvalidWriteMethod = 0x01000007,
        InvalidFormatType = 0x01000006,
        DvdNotDvdRW = 0x01000005,
        OsFeatureNotAvailable = 0x01000004,
        AspiFeatureNotAvailable = 0x01000003,
        InvalidDeviceHandle = 0x01000002,
        InvalidParameters = 0x01000001,
        /// <summary>
        /// SystemError 1, InternalError 2 and Success 0 carry the same names and numbers in
        /// DiscCopyError and EngineError. ScsiInterfaceError also uses 1 for SystemError but gives
        /// 2 to DeviceError.
        /// </summary>
        SystemError = 0x00000001,
        RdzFull = 0x00057317,
        CurrentPowerCalibrationAreaFull = 0x00037311,
        CurrentPowerCalibrationAreaAlmostFull = 0x00037310,
        RmapmaAlmostFull = 0x00017306,
        ProgramMemoryAreaFull = 0x00037305,
        ProgramMemoryAreaUpdateFailure = 0x00037304,
        PowerCalibrationAreaError = 0x00037303,
        PowerCalibrationAreaFull = 0x00037302,
        PowerCalibrationAreaAlmostFull = 0x00017301,
        CdControlError = 0x00037300,
        NoMoreTestZoneExtensionsAreAllowed = 0x00057207,
        RmzExtensionNotAllowed = 0x00057206,
        NoTrackReservations = 0x00057205,
        RegionPartialReservedTrack = 0x00057204,
        SessionFixationErrorIncompleteTrackInSession = 0x00057203,
        SessionFixationErrorWritingLeadOut = 0x00037202,
        SessionFixationErrorWritingLeadIn = 0x00037201,
        SessionFixationError = 0x00037200,
        ConflictInBindingNonceRecording = 0x00056F07,
        InsufficientBlockCount = 0x00056F06,
        RegionRegionResetError = 0x00056F05,
        RegionCodeMismatch = 0x00056F04,
        ReadWithoutAuthentication = 0x00056F03,
        KeyNotEstablished = 0x00056F02,
        KeyNotPresent = 0x00056F01,
        AuthenticationFailure = 0x00056F00,
        VoltageFault = 0x00046500,
        InvalidPacketSize = 0x00056401,
        IllegalModeForThisTrack = 0x00056400,
        PacketDoesNotFitInAvailableSpace = 0x00056301,
        EndOfUserAreaEncounteredOnThisTrack = 0x00056300,
        WriteProtected = 0x00072700,
        InternalError = 0x00000002,
        /// <summary>
        /// Success is 0, so default(DeviceError) and any unassigned field of this type read as
        /// Success.
        /// </summary>
        Success = 0x00000000,
    }

    /// <summary>
    /// The only Device_ handler with a return value. Invoking a multicast delegate of this type
    /// directly yields just the last subscriber's answer. U1 matters only when the delegate is
    /// marshalled to a native function pointer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool Device_ContinueReadEventHandler(Object sender, EventArgs e);

    /// <summary>
    /// This and the following void handlers each pair a sender with one Device_ event-args type;
    /// nothing flows back to the raiser through them.
    /// </summary>
    public delegate void Device_EraseEventHandler(Object sender, Device_EraseEventArgs e);

    public delegate void Device_FormatEventHandler(Object sender, Device_FormatEventArgs e);

    public delegate void Device_ReadEventHandler(Object sender, Device_ReadEventArgs e);

    public delegate void Device_WriteLeadInEventHandler(Object sender, Device_WriteLeadInEventArgs e);

    public delegate void Device_WriteLeadOutEventHandler(Object sender, Device_WriteLeadOutEventArgs e);

    /// <summary>
    /// Copy and imaging contract for CD, DVD and BD media, where each operation reports success as
    /// a one-byte bool. LastError is typed DiscCopyError, the same type GetErrorMessage accepts, so
    /// the two combine to turn a failure into text.
    /// </summary>
    public interface DiscCopy : IDisposable
    {
        /// <summary>
        /// Write-only, like DeleteImageAfterBurn: the interface has no getter, so a caller that
        /// needs the current setting must keep its own copy.
        /// </summary>
        bool SimulateWrite { [param: MarshalAs(UnmanagedType.U1)] set; }

        bool DeleteImageAfterBurn { [param: MarshalAs(UnmanagedType.U1)] set; }

        /// <summary>
        /// The CD operations come in overload pairs where the shorter form drops the read or write
        /// method. The DVD and BD operations take no read or write method at all.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool CreateImageFromCD(string imageFile, Device sourceDevice, CDCopyReadMethod readMethod);

        [return: MarshalAs(UnmanagedType.U1)]
        bool CreateImageFromCD(string imageFile, Device sourceDevice);

        [return: MarshalAs(UnmanagedType.U1)]
        bool WriteImageToCD(Device destinationDevice, string imageFile, CDCopyWriteMethod writeMethod);

        [return: MarshalAs(UnmanagedType.U1)]
        bool WriteImageToCD(Device destinationDevice, string imageFile);

        /// <summary>
        /// CopyCD is the only call here that takes both a read and a write method.
        /// useTemporaryFiles is marshalled as one byte like the result.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool CopyCD(Device destinationDevice, Device sourceDevice, [MarshalAs(UnmanagedType.U1)] bool useTemporaryFiles, CDCopyReadMethod readMethod, CDCopyWriteMethod writeMethod);

        [return: MarshalAs(UnmanagedType.U1)]
        bool CopyCD(Device destinationDevice, Device sourceDevice);

        [return: MarshalAs(UnmanagedType.U1)]
        bool CreateImageFromDVD(string imageFile, Device sourceDevice);

        [return: MarshalAs(UnmanagedType.U1)]
        bool WriteImageToDVD(Device destinationDevice, string imageFile);

        [return: MarshalAs(UnmanagedType.U1)]
        bool CopyDVD(Device destinationDevice, Device sourceDevice, [MarshalAs(UnmanagedType.U1)] bool useTemporaryFiles);

        [return: MarshalAs(UnmanagedType.U1)]
        bool CopyDVD(Device destinationDevice, Device sourceDevice);

        [return: MarshalAs(UnmanagedType.U1)]
        bool CreateImageFromBD(string imageFile, Device sourceDevice);

        [return: MarshalAs(UnmanagedType.U1)]
        bool WriteImageToBD(Device destinationDevice, string imageFile);

        [return: MarshalAs(UnmanagedType.U1)]
        bool CopyBD(Device destinationDevice, Device sourceDevice, [MarshalAs(UnmanagedType.U1)] bool useTemporaryFiles);

        [return: MarshalAs(UnmanagedType.U1)]
        bool CopyBD(Device destinationDevice, Device sourceDevice);

        DiscCopyError LastError { get; }

        string GetErrorMessage(DiscCopyError error);

        /// <summary>
        /// The only DiscCopy event whose handler returns bool, so it is the one channel by which
        /// subscribers can send an answer back to the copy.
        /// </summary>
        event DiscCopy_ContinueCopyEventHandler OnContinueCopy;

        event DiscCopy_ProgressEventHandler OnProgress;

        event DiscCopy_StatusEventHandler OnStatus;

        event DiscCopy_TrackStatusEventHandler OnTrackStatus;
    }

    /// <summary>
    /// Copy-specific codes run without gaps from 0x09000001 to 0x09000012. Their 0x09 high byte
    /// keeps them apart from DeviceError, VideoDVDError (0x07) and EngineError (0x08).
    /// </summary>
    public enum DiscCopyError
    {
        InsufficientSpace = 0x09000012,
        InvalidLayer0Size = 0x09000011,
        InvalidReadAddress = 0x09000010,
        InvalidLayout = 0x0900000F,
        TackSizeUnknown = 0x0900000E,
        ImageFormatUnknown = 0x0900000D,
        DestinationAndSourceCoincide = 0x0900000C,
        SourceDiscLastSessionOpen = 0x0900000B,
        CopyProtectedDisc = 0x0900000A,
        InvalidImage = 0x09000009,
        SourceDiscIsBlank = 0x09000008,
        DestinationDiscIsNotBlank = 0x09000007,
        Interrupted = 0x09000006,
        IncompatibleMedia = 0x09000005,
        InvalidParameters = 0x09000004,
        MediumNotPresent = 0x09000003,
        DestinationDeviceError = 0x09000002,
        SourceDeviceError = 0x09000001,
        SystemError = 0x00000001,
        InternalError = 0x00000002,
        Success = 0x00000000,
    }

    /// <summary>
    /// Internal counterpart of the DiscCopy events. Each method takes the argument type of one
    /// DiscCopy_ handler delegate. RaiseContinueCopy returns bool like
    /// DiscCopy_ContinueCopyEventHandler, so a subscriber's answer can be passed back to the
    /// caller.
    /// </summary>
    internal interface DiscCopyEventRaiser
    {
        void RaiseProgress(DiscCopy_ProgressEventArgs pArgs);

        void RaiseStatus(DiscCopy_StatusEventArgs pArgs);

        [return: MarshalAs(UnmanagedType.U1)]
        bool RaiseContinueCopy(EventArgs pArgs);

        void RaiseTrackStatus(DiscCopy_TrackStatusEventArgs pArgs);
    }

    /// <summary>
    /// ReadingToc is 0 and therefore the default value of this enum.
    /// </summary>
    public enum DiscCopyStatus
    {
        WritingLeadOut = 0x00000003,
        WritingData = 0x00000002,
        ReadingData = 0x00000001,
        ReadingToc = 0x00000000,
    }

    /// <summary>
    /// Returns a one-byte bool. As with any multicast delegate, a direct invoke returns only the
    /// last attached handler's result.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool DiscCopy_ContinueCopyEventHandler(Object sender, EventArgs e);

    public delegate void DiscCopy_ProgressEventHandler(Object sender, DiscCopy_ProgressEventArgs e);

    public delegate void DiscCopy_StatusEventHandler(Object sender, DiscCopy_StatusEventArgs e);

    public delegate void DiscCopy_TrackStatusEventHandler(Object sender, DiscCopy_TrackStatusEventArgs e);

    /// <summary>
    /// Same shape as DiscCopyEventRaiser, but over DataDisc_ argument types and with
    /// RaiseFileStatus in place of RaiseTrackStatus. RaiseContinueBurn is its only method that
    /// returns a value.
    /// </summary>
    internal interface DiscEventRaiser
    {
        void RaiseProgress(DataDisc_ProgressEventArgs pArgs);

        void RaiseStatus(DataDisc_StatusEventArgs pArgs);

        void RaiseFileStatus(DataDisc_FileStatusEventArgs pArgs);

        [return: MarshalAs(UnmanagedType.U1)]
        bool RaiseContinueBurn(EventArgs pArgs);
    }

    /// <summary>
    /// Empty is 0 here and in SessionState, but Closed is 2 here and 3 there, where 2 means
    /// Damaged. Casting a value between the two enums therefore changes its meaning.
    /// </summary>
    public enum DiskStatus
    {
        Open = 0x00000001,
        Closed = 0x00000002,
        Empty = 0x00000000,
    }

    /// <summary>
    /// Engine contract: Initialize reports success as a one-byte bool, GetDevices and
    /// CreateDeviceFromHandle hand out devices, and two events report device and media changes.
    /// GetErrorMessage takes a plain int, so a value from any of the error enums can be passed
    /// after a cast.
    /// </summary>
    public interface Engine : IDisposable
    {
        [return: MarshalAs(UnmanagedType.U1)]
        bool Initialize();

        void Shutdown();

        DeviceEnumerator GetDevices();

        Device CreateDeviceFromHandle(IntPtr handle);

        void SetLicenseInfo(string licenseName, string licenseCompany, string licenseKey);

        string GetErrorMessage(int error);

        event Engine_DeviceChangeEventHandler OnDeviceChange;

        event Engine_MediaChangeEventHandler OnMediaChange;
    }

    /// <summary>
    /// NotInitialized is alone in the 0x08 high-byte range. The other three members reuse the
    /// shared codes 0, 1 and 2.
    /// </summary>
    public enum EngineError
    {
        SystemError = 0x00000001,
        NotInitialized = 0x08000001,
        InternalError = 0x00000002,
        Success = 0x00000000,
    }

    /// <summary>
    /// Its two methods take the argument types of Engine_DeviceChangeEventHandler and
    /// Engine_MediaChangeEventHandler, so an implementation can raise Engine's OnDeviceChange and
    /// OnMediaChange through it.
    /// </summary>
    internal interface EngineEventRaiser
    {
        void RaiseDeviceChangeNotification(Engine_DeviceChangeEventArgs pArgs);

        void RaiseMediaChangeNotification(Engine_MediaChangeEventArgs pArgs);
    }

    public delegate void Engine_DeviceChangeEventHandler(Object sender, Engine_DeviceChangeEventArgs e);

    public delegate void Engine_MediaChangeEventHandler(Object sender, Engine_MediaChangeEventArgs e);

    /// <summary>
    /// Values cover 0 to 6 with no gaps, though they are listed out of numeric order. Disc is 0 and
    /// so is the default.
    /// </summary>
    public enum EraseType
    {
        LastSession = 0x00000006,
        LastTrack = 0x00000002,
        UncloseLastSession = 0x00000005,
        UncloseLastTrack = 0x00000004,
        UnreserveLastTrack = 0x00000003,
        Minimal = 0x00000001,
        Disc = 0x00000000,
    }

    /// <summary>
    /// Apart from CdMinusRwQuick at 0, each value is a single bit from 0x001 to 0x100. The enum has
    /// no [Flags] attribute, so ToString on an OR of two members prints a number instead of names.
    /// </summary>
    public enum FormatType
    {
        DvdRamQuick = 0x00000100,
        DvdRamFull = 0x00000080,
        DvdPlusRwStop = 0x00000040,
        DvdPlusRwRestart = 0x00000020,
        DvdPlusRwFull = 0x00000010,
        DvdMinusRwQuickAddSession = 0x00000008,
        DvdMinusRwQuickGrowLastSession = 0x00000004,
        DvdMinusRwFull = 0x00000002,
        DvdMinusRwQuick = 0x00000001,
        CdMinusRwQuick = 0x00000000,
    }

    /// <summary>
    /// The single bits are building blocks and the named levels are unions of them. IsoLevel1 0x09
    /// = IsoTreeDepth 0x08 | IsoIdLength_8_3 0x01. IsoLevel2 0x0A swaps in IsoIdLength_31 and
    /// IsoLongLevel2 0x0C swaps in IsoIdLength_212. Each Strict level adds IsoIdText 0x10, e.g.
    /// IsoStrictLevel1 0x19 = 0x10 | 0x08 | 0x01.
    /// </summary>
    [Flags]
    public enum ImageConstraint
    {
        /// <summary>
        /// JolietStandard and JolietNameLength are both 0x40, so they cannot be told apart at run
        /// time, and HasFlag on either one is true for the other.
        /// </summary>
        JolietStandard = 0x00000040,
        IsoStrictLongLevel2 = 0x0000001C,
        IsoStrictLevel2 = 0x0000001A,
        IsoStrictLevel1 = 0x00000019,
        IsoLongLevel2 = 0x0000000C,
        IsoLevel2 = 0x0000000A,
        IsoLevel1 = 0x00000009,
        JolietNameLength = 0x00000040,
        IsoIdText = 0x00000010,
        IsoTreeDepth = 0x00000008,
        IsoIdLength_212 = 0x00000004,
        IsoIdLength_31 = 0x00000002,
        IsoIdLength_8_3 = 0x00000001,
        /// <summary>
        /// None is 0, so HasFlag(None) returns true for every value; test for it with equality
        /// instead.
        /// </summary>
        None = 0x00000000,
    }

    /// <summary>
    /// Without a [Flags] attribute, the combined types are still bit unions: UDF_ISO 6 = UDF 4 |
    /// ISO9660 2, and UDF_Joliet 5 = UDF 4 | Joliet 1.
    /// </summary>
    public enum ImageType
    {
        UDF_Joliet = 0x00000005,
        UDF_ISO = 0x00000006,
        UDF = 0x00000004,
        ISO9660 = 0x00000002,
        Joliet = 0x00000001,
        Unknown = 0x00000000,
    }

    public enum LayerJumpRecordingStatus
    {
        IntervalLayerJump = 0x00000003,
        ManualLayerJump = 0x00000002,
        Unspecified = 0x00000001,
        NoLayerJump = 0x00000000,
    }

    /// <summary>
    /// Read-only view; both bool getters come back as one byte across interop.
    /// </summary>
    public interface MediaInfo : IDisposable
    {
        bool DvdCssCppm { [return: MarshalAs(UnmanagedType.U1)] get; }

        bool DvdCprm { [return: MarshalAs(UnmanagedType.U1)] get; }

        DVDMediaInfo DVDInfo { get; }

        BDMediaInfo BDInfo { get; }
    }

    /// <summary>
    /// No member is 0, so default(MediaProfile) is an unnamed value rather than Unknown, which is
    /// 0xFFFF. BdRSrmPow 0xF041 shares its low byte 0x41 with BdRSrm, so masking to one byte maps
    /// it onto BdRSrm.
    /// </summary>
    public enum MediaProfile
    {
        CdRom = 0x00000008,
        BdRe = 0x00000043,
        BdRRrm = 0x00000042,
        BdRSrmPow = 0x0000F041,
        BdRSrm = 0x00000041,
        BdRom = 0x00000040,
        DvdPlusRDL = 0x0000002B,
        DvdPlusRwDL = 0x0000002A,
        DvdPlusR = 0x0000001B,
        DvdPlusRw = 0x0000001A,
        DvdMinusRDLJump = 0x00000016,
        DvdMinusRDLSeq = 0x00000015,
        DvdMinusRwSeq = 0x00000014,
        DvdMinusRwRo = 0x00000013,
        DvdRamRw = 0x00000012,
        DvdMinusRSeq = 0x00000011,
        DvdRom = 0x00000010,
        CdRw = 0x0000000A,
        CdR = 0x00000009,
        Unknown = 0x0000FFFF,
    }

    /// <summary>
    /// MediumPresent is 0, so an unassigned value of this type reads as present.
    /// </summary>
    public enum MediumReady
    {
        MediumNotPresent = 0x00000001,
        MediumStateUnknown = 0x00000002,
        MediumPresent = 0x00000000,
    }

    public enum MergeDirection
    {
        Right = 0x00000001,
        Left = 0x00000000,
    }

    /// <summary>
    /// Every member is one bit and none is 0, so default(Mode2BlockType) has no name. The enum is
    /// not marked [Flags] either.
    /// </summary>
    public enum Mode2BlockType
    {
        EndOfFile = 0x00000080,
        Data = 0x00000008,
        RealTime = 0x00000040,
        Form2 = 0x00000020,
        Trigger = 0x00000010,
        Audio = 0x00000004,
        Video = 0x00000002,
        EndOfRecord = 0x00000001,
    }

    public enum QSubChannelFormat
    {
        Position = 0x00000001,
        Isrc = 0x00000003,
        Mcn = 0x00000002,
        Unknown = 0x00000000,
    }

    /// <summary>
    /// Each value equals the hex number spelled in its name, e.g. A0 is 0xA0.
    /// </summary>
    public enum RawPoint
    {
        C0 = 0x000000C0,
        B0 = 0x000000B0,
        A2 = 0x000000A2,
        A1 = 0x000000A1,
        A0 = 0x000000A0,
    }

    public enum RotationControlType
    {
        CAV = 0x00000001,
        CLV = 0x00000000,
    }

    /// <summary>
    /// Unspecified is 0. The two-argument SendCommand overload takes no direction at all.
    /// </summary>
    public enum ScsiCommandDirection
    {
        Write = 0x00000002,
        Read = 0x00000001,
        Unspecified = 0x00000000,
    }

    /// <summary>
    /// Each value equals the byte count in its name (0x0C = 12, 0x0A = 10, 0x06 = 6), so casting to
    /// int gives the cdbSize that SendCommand expects. There is no 0 member.
    /// </summary>
    public enum ScsiCommandLength
    {
        Cmd12 = 0x0000000C,
        Cmd10 = 0x0000000A,
        Cmd6 = 0x00000006,
    }

    /// <summary>
    /// Long is 180000 and Short is 10000, a ratio of 18. SendCommand takes its timeout as a plain
    /// int, so these must be cast when passed.
    /// </summary>
    public enum ScsiCommandTimeout
    {
        Long = 0x0002BF20,
        Short = 0x00002710,
    }

    /// <summary>
    /// SendCommand passes each array separately from its size and returns a one-byte bool. The
    /// overloads drop first the timeout, then the direction and data buffer. Sense and the two
    /// error getters are read as separate properties.
    /// </summary>
    public interface ScsiInterface : IDisposable
    {
        [return: MarshalAs(UnmanagedType.U1)]
        bool SendCommand(byte[] cdb, int cdbSize, ScsiCommandDirection direction, byte[] dataBuffer, int dataBufferSize, int commandTimeout);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SendCommand(byte[] cdb, int cdbSize, ScsiCommandDirection direction, byte[] dataBuffer, int dataBufferSize);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SendCommand(byte[] cdb, int cdbSize);

        ScsiCommandSense Sense { get; }

        int LastError { get; }

        int LastSystemError { get; }

        string GetSenseMessage(ScsiCommandSense sense);
    }

    /// <summary>
    /// Uses small codes 0 to 5 and no high-byte range. 1 is SystemError as in the other enums, but
    /// 2 means DeviceError here rather than InternalError.
    /// </summary>
    public enum ScsiInterfaceError
    {
        CheckSense = 0x00000005,
        InvalidParameters = 0x00000004,
        DeviceNotSet = 0x00000003,
        DeviceError = 0x00000002,
        SystemError = 0x00000001,
        Success = 0x00000000,
    }

    public enum SessionState
    {
        Open = 0x00000001,
        Closed = 0x00000003,
        Damaged = 0x00000002,
        Empty = 0x00000000,
    }

    /// <summary>
    /// Cdda is 0 and so the default, even though it is listed second.
    /// </summary>
    public enum SessionType
    {
        CdRom = 0x00000001,
        Cdda = 0x00000000,
        Raw = 0x00000004,
        CdRomXa = 0x00000003,
        Cdi = 0x00000002,
    }

    public interface SpeedDescriptor
    {
        int TransferRateKB { get; }

        int EndDiscAddress { get; }

        RotationControlType RotationControl { get; }
    }

    /// <summary>
    /// Not IEnumerable, so callers walk it with Count and the indexer rather than foreach.
    /// </summary>
    public interface SpeedEnumerator : IDisposable
    {
        int Count { get; }

        SpeedDescriptor this[int index] { get; }
    }

    public enum SubChannelFormat
    {
        PWRaw = 0x00000002,
        PWDeinterleaved = 0x00000001,
        None = 0x00000000,
    }

    /// <summary>
    /// Real types form the gapless run 0 to 9 from Audio to Mode2Form1XaRaw. Error is 0xFF, well
    /// outside it, so a range check over that run excludes Error.
    /// </summary>
    public enum TrackType
    {
        Error = 0x000000FF,
        Audio = 0x00000000,
        Mode2Form1XaRaw = 0x00000009,
        Mode2Form1Xa = 0x00000008,
        ModeRaw = 0x00000007,
        Mode2Mixed = 0x00000006,
        Mode2Form2 = 0x00000005,
        Mode2Form1 = 0x00000004,
        Mode2Formless = 0x00000003,
        Mode1 = 0x00000002,
        Mode0 = 0x00000001,
    }

    /// <summary>
    /// Starts at 1, so the default value 0 is not a member.
    /// </summary>
    public enum UdfAllocDescType
    {
        Long = 0x00000002,
        Short = 0x00000001,
    }

    /// <summary>
    /// Partition is a 16-bit, Address a 32-bit and Length a 64-bit signed value. It is disposable,
    /// unlike the UdfExtentList that holds it.
    /// </summary>
    public interface UdfExtent : IDisposable
    {
        short Partition { get; set; }

        int Address { get; set; }

        long Length { get; set; }
    }

    /// <summary>
    /// Shaped like a list but implements neither IList nor IEnumerable, so iteration goes through
    /// Count and the indexer. The indexer's setter replaces an extent in place.
    /// </summary>
    public interface UdfExtentList
    {
        void Add(UdfExtent item);

        void Clear();

        int IndexOf(UdfExtent item);

        void Remove(UdfExtent item);

        void RemoveAt(int index);

        int Count { get; }

        UdfExtent this[int index] { get; set; }
    }

    /// <summary>
    /// Extents has no setter; the list is changed only through its own methods and indexer.
    /// </summary>
    public interface UdfFileProps
    {
        UdfPermissions FilePermissions { get; set; }

        UdfPermissions DirPermissions { get; set; }

        UdfExtentList Extents { get; }
    }

    /// <summary>
    /// Five bits per class, in the order Execute, Write, Read, ChAttr, Delete: Other uses bits 0 to
    /// 4, Group bits 5 to 9, and User bits 10 to 14. All 0x7FFF sets all fifteen bits. Read 0x1084
    /// = UserRead 0x1000 | GroupRead 0x80 | OtherRead 0x04. ReadExecute 0x14A5 adds the three
    /// Execute bits 0x400, 0x20 and 0x01 to that.
    /// </summary>
    [Flags]
    public enum UdfPermissions
    {
        Read = 0x00001084,
        All = 0x00007FFF,
        ReadExecute = 0x000014A5,
        UserDelete = 0x00004000,
        UserChAttr = 0x00002000,
        UserRead = 0x00001000,
        UserWrite = 0x00000800,
        UserExecute = 0x00000400,
        GroupDelete = 0x00000200,
        GroupChAttr = 0x00000100,
        GroupRead = 0x00000080,
        GroupWrite = 0x00000040,
        GroupExecute = 0x00000020,
        OtherDelete = 0x00000010,
        OtherChAttr = 0x00000008,
        OtherRead = 0x00000004,
        OtherWrite = 0x00000002,
        OtherExecute = 0x00000001,
    }

    /// <summary>
    /// Each value's hex digits spell the revision in its name (Rev250 = 0x250), so numeric order
    /// matches revision order. No member is 0.
    /// </summary>
    public enum UdfRevision
    {
        Rev260 = 0x00000260,
        Rev250 = 0x00000250,
        Rev201 = 0x00000201,
        Rev200 = 0x00000200,
        Rev150 = 0x00000150,
        Rev102 = 0x00000102,
    }

    /// <summary>
    /// Neither member is 0, so the default value of this enum is unnamed.
    /// </summary>
    public enum UdfTextEncoding
    {
        Unicode = 0x00000010,
        Ansi = 0x00000008,
    }

    public interface UdfVolumeProps
    {
        UdfTextEncoding TextEncoding { get; set; }

        UdfAllocDescType AllocDescType { get; set; }

        UdfRevision Revision { get; set; }

        /// <summary>
        /// The bool crosses interop as one byte in both directions, through the getter and the
        /// setter.
        /// </summary>
        bool PDFlagProtected { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }
    }

    /// <summary>
    /// The layout comes either from a folder or from a ready DataFile and is read back through
    /// ImageLayout. LastError is typed VideoDVDError, the type GetErrorMessage takes.
    /// </summary>
    public interface VideoDVD : IDisposable
    {
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetImageLayoutFromFolder(string sourceFolder);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetImageLayout(DataFile imageLayout);

        DataFile ImageLayout { get; }

        VideoDVDError LastError { get; }

        string GetErrorMessage(VideoDVDError error);

        VideoDVDValidation Validation { get; set; }
    }

    /// <summary>
    /// Non-zero codes run without gaps from 0x07000001 to 0x0700000D.
    /// </summary>
    public enum VideoDVDError
    {
        VtsVobIfoIncorrectSize = 0x0700000D,
        VtsVobNotExpected = 0x0700000C,
        VtsVobNotFound = 0x0700000B,
        InvalidVTSSearchPointer = 0x0700000A,
        VtsIfoCorrupted = 0x07000009,
        VtsVobSize = 0x07000008,
        VtsVobAccess = 0x07000007,
        VtsIfoSize = 0x07000006,
        VtsIfoAccess = 0x07000005,

        /// <summary>
        /// The false argument makes any use of this member a warning rather than an error, so code
        /// that names it still builds.
        /// </summary>
        [Obsolete("Not used anymore.", false)]
        VideoTsVobSize = 0x07000004,

        VideoTsVobAccess = 0x07000003,
        VideoTsIfoSize = 0x07000002,
        VideoTsIfoAccess = 0x07000001,
        Success = 0x00000000,
    }

    /// <summary>
    /// Full is -1, which in two's complement sets every bit of the int. Minimal is 0 and the
    /// default.
    /// </summary>
    public enum VideoDVDValidation
    {
        Full = -1,
        Minimal = 0x00000000,
    }

    /// <summary>
    /// Unknown is 0 and the default. Every other value is a single bit, from Packet 0x001 to BluRay
    /// 0x200, although the enum has no [Flags] attribute.
    /// </summary>
    public enum WriteMethod
    {
        Packet = 0x00000001,
        BluRay = 0x00000200,
        DvdLayerJump = 0x00000100,
        DvdDao = 0x00000080,
        DvdIncremental = 0x00000040,
        FullRawDao = 0x00000020,
        RawDao2352 = 0x00000010,
        RawDao = 0x00000008,
        Sao = 0x00000004,
        Tao = 0x00000002,
        Unknown = 0x00000000,
    }
}
