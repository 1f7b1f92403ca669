/*
 * Declares the contract for drive objects whose members are named for CD, DVD and BD media
 * (Device) and for the object that counts such devices and hands them out by index or system path
 * (DeviceEnumerator). Capabilities and media state are properties, and operations are mostly
 * methods that return only a bool. The int LastError, LastSystemError and GetErrorMessage members
 * are the other error surface on both interfaces. The bool and char members carry MarshalAs
 * attributes that fix their native width; these take effect only when the interfaces cross a COM
 * or other unmanaged boundary. Two internal raiser interfaces, two value-identical error enums and
 * Obsolete members kept beside their replacements complete the file.
 */
using System;
using System.Runtime.InteropServices;

namespace SolteLin
{
    namespace Burner
    {
        /// <summary>
        /// Device extends IDisposable, so whoever obtains one, for example from
        /// DeviceEnumerator.GetItem, is responsible for calling Dispose when finished with it.
        /// </summary>
        public interface Device : IDisposable
        {
            bool WritePossible
            {
                // UnmanagedType.U1 marshals the bool as a single byte instead of the wider default
                // Boolean representation; the same attribute recurs on each bool getter, parameter
                // and return below.
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            bool ReWritePossible
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            bool SimulatePossible
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            bool BurnProofPossible
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            bool ReadPossible
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            bool MmcCompatible
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            bool MediaIsBlank
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            bool MediaIsReWritable
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            /// <summary>
            /// The two maximum speeds are read-only, while ReadSpeedKB and WriteSpeedKB below also
            /// have setters.
            /// </summary>
            int MaxReadSpeedKB
            {
                get;
            }

            int MaxWriteSpeedKB
            {
                get;
            }

            int ReadSpeedKB
            {
                get;
                set;
            }

            int WriteSpeedKB
            {
                get;
                set;
            }

            string Description
            {
                get;
            }

            char DriveLetter
            {
                // U2 marshals the char as a 2-byte unsigned value, which is the same width as a
                // .NET char (one UTF-16 code unit).
                [return: MarshalAs(UnmanagedType.U2)]
                get;
            }

        /// <summary>
        /// There are two Eject overloads; the one-argument form leaves the unlockMedium choice to
        /// the implementation.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)] bool Eject([MarshalAs(UnmanagedType.U1)] bool eject, [MarshalAs(UnmanagedType.U1)] bool unlockMedium);
        [return: MarshalAs(UnmanagedType.U1)] bool Eject([MarshalAs(UnmanagedType.U1)] bool eject);

        /// <summary>
        /// The caller creates the Toc instance and passes it in, and the bool result is the only
        /// success signal this call gives directly.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)] bool ReadToc(Toc toc);

            bool RawDaoPossible
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            void ClearOutputBuffer();

        /// <summary>
        /// Returns two address/count pairs instead of one. Addresses are long rather than IntPtr,
        /// so they stay 64 bits wide whatever the process bitness. The caller states the number of
        /// blocks it wants.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)] bool LockOutputBuffer(int blocks, out long buffer1, out int bufferBlocks1, out long buffer2, out int bufferBlocks2);
            /// <summary>
            /// Takes a block count; UnlockOutputBufferEx further down takes the same count plus a
            /// disc address.
            /// </summary>
            void UnlockOutputBuffer(int blocks);

            int InternalCacheUsedSpace
            {
                get;
            }

            /// <summary>
            /// There are three Erase overloads: an explicit EraseType, a quick flag, or no argument
            /// at all.
            /// </summary>
            [return: MarshalAs(UnmanagedType.U1)] bool Erase(EraseType type);
            [return: MarshalAs(UnmanagedType.U1)] bool Erase([MarshalAs(UnmanagedType.U1)] bool quick);
            [return: MarshalAs(UnmanagedType.U1)] bool Erase();

            bool Mmc2Compatible
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            bool Mmc3Compatible
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            string Vendor
            {
                get;
            }

            string ProductId
            {
                get;
            }

            string Revision
            {
                get;
            }

            string VendorSpecificInfo
            {
                get;
            }

            string ScsiAddress
            {
                get;
            }

            bool MediaIsFormatted
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            int InternalCacheCapacity
            {
                get;
            }

            /// <summary>
            /// Unlike NewTrackStartAddress further down, which is read-only, this address can also
            /// be set.
            /// </summary>
            int NewSessionStartAddress
            {
                get;
                set;
            }

            bool CDTextSupport
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

        [return: MarshalAs(UnmanagedType.U1)] bool ReadSessionInfo(SessionInfo info);

            /// <summary>
            /// Creation and destruction both belong to the Device, so a buffer from
            /// CreateTrackBuffer is handed back through DestroyTrackBuffer. The single-argument
            /// overload leaves the buffer size in blocks to the implementation.
            /// </summary>
            TrackBuffer CreateTrackBuffer(int blockSize, int bufferSizeInBlocks);
            TrackBuffer CreateTrackBuffer(int blockSize);

            void DestroyTrackBuffer(TrackBuffer trackBuffer);

        [return: MarshalAs(UnmanagedType.U1)] bool ReadAudio(TrackBuffer pTrackBuffer);
        [return: MarshalAs(UnmanagedType.U1)] bool ReadData(TrackBuffer trackBuffer);
        [return: MarshalAs(UnmanagedType.U1)] bool ReadTocEx(byte sessionNumber, Toc toc);
        /// <summary>
        /// Reading CD-Text yields a new CDText through an out parameter, while SetCDText takes an
        /// object that the caller supplies.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)] bool ReadCDText(out CDText text);
        [return: MarshalAs(UnmanagedType.U1)] bool SetCDText(CDText cdTextObject);

            int LastError
            {
                get;
            }

            [return: MarshalAs(UnmanagedType.U1)] bool Reset();

        [return: MarshalAs(UnmanagedType.U1)] bool ReadDiskInfo(DiskInfo diskInfo);

            int NewTrackStartAddress
            {
                get;
            }

            [return: MarshalAs(UnmanagedType.U1)] bool CloseLastSession();

        /// <summary>
        /// The session comes back through an out parameter. The shorter overloads drop fastScan,
        /// then performIndexScan, and leave those choices to the implementation.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)] bool ReadCDSessionLayout(out CDSession session, byte sessionNumber, [MarshalAs(UnmanagedType.U1)] bool performIndexScan, [MarshalAs(UnmanagedType.U1)] bool fastScan);
        [return: MarshalAs(UnmanagedType.U1)] bool ReadCDSessionLayout(out CDSession session, byte sessionNumber, [MarshalAs(UnmanagedType.U1)] bool performIndexScan);
        [return: MarshalAs(UnmanagedType.U1)] bool ReadCDSessionLayout(out CDSession session, byte sessionNumber);

        /// <summary>
        /// The @ prefix is needed because lock is a C# keyword.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)] bool LockMedium([MarshalAs(UnmanagedType.U1)] bool @lock);

            MediumReady MediumReady
            {
                get;
            }

            void Refresh();

        /// <summary>
        /// The CD session and track methods come in Start/End pairs. Only EndCDTrack has a
        /// parameterless overload as well as one taking closeTrack.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)] bool StartCDSession([MarshalAs(UnmanagedType.U1)] bool simulate, CDSession session, WriteMethod wm);
            [return: MarshalAs(UnmanagedType.U1)] bool EndCDSession();

        [return: MarshalAs(UnmanagedType.U1)] bool StartCDTrack(CDTrack newTrack);

        [return: MarshalAs(UnmanagedType.U1)] bool EndCDTrack([MarshalAs(UnmanagedType.U1)] bool closeTrack);
            [return: MarshalAs(UnmanagedType.U1)] bool EndCDTrack();

        /// <summary>
        /// The byte[] buffer is allocated by the caller. numberOfBlocksRead is ref, not out, so it
        /// must hold a value before the call.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)] bool RawCDRead(int startLba, SubChannelFormat channelFormat, int blockSize, byte[] buffer, int numberOfBlocksToRead, ref int numberOfBlocksRead);
        [return: MarshalAs(UnmanagedType.U1)] bool ReadRawToc(RawToc rawToc);

            /// <summary>
            /// The handle is exposed as a raw IntPtr.
            /// </summary>
            System.IntPtr Handle
            {
                get;
            }

            bool MediaIsDVD
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            MediaProfile MediaProfile
            {
                get;
            }

        /// <summary>
        /// The shorter Format overloads drop waitForBackground and then blocks. BgFormatProgress
        /// and BgFormatStatus are the read-only properties for background formatting.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)] bool Format(FormatType type, int blocks, [MarshalAs(UnmanagedType.U1)] bool waitForBackground);
            [return: MarshalAs(UnmanagedType.U1)] bool Format(FormatType type, int blocks);
            [return: MarshalAs(UnmanagedType.U1)] bool Format(FormatType type);

            double BgFormatProgress
            {
                get;
            }

            BgFormatStatus BgFormatStatus
            {
                get;
            }

        /// <summary>
        /// The three StartDVDSession overloads drop closeDisc and then writeMethod. The DVD end
        /// methods each have a parameterless form beside the one taking a close flag.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)] bool StartDVDSession([MarshalAs(UnmanagedType.U1)] bool simulate, WriteMethod writeMethod, [MarshalAs(UnmanagedType.U1)] bool closeDisc);
            [return: MarshalAs(UnmanagedType.U1)] bool StartDVDSession([MarshalAs(UnmanagedType.U1)] bool simulate, WriteMethod writeMethod);
            [return: MarshalAs(UnmanagedType.U1)] bool StartDVDSession([MarshalAs(UnmanagedType.U1)] bool simulate);

            [return: MarshalAs(UnmanagedType.U1)] bool EndDVDSession([MarshalAs(UnmanagedType.U1)] bool closeSession);
            [return: MarshalAs(UnmanagedType.U1)] bool EndDVDSession();

            [return: MarshalAs(UnmanagedType.U1)] bool StartDVDTrack(int blocks);
            [return: MarshalAs(UnmanagedType.U1)] bool EndDVDTrack([MarshalAs(UnmanagedType.U1)] bool closeTrack);
            [return: MarshalAs(UnmanagedType.U1)] bool EndDVDTrack();

            bool SaoPossible
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            bool TaoPossible
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            bool PacketPossible
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            /// <summary>
            /// The channel object and the raw CD bytes it is read from are both supplied by the
            /// caller, along with the subchannel format.
            /// </summary>
            [return: MarshalAs(UnmanagedType.U1)] bool GetQSubChannel(QSubchannel channel, SubChannelFormat channelFormat, byte[] rawCdData);

            /// <summary>
            /// The single-argument overload omits blocksToScan, so the scan length is the
            /// implementation's choice.
            /// </summary>
            TrackType DetectTrackType(int trackStartLba, int blocksToScan);
            TrackType DetectTrackType(int trackStartLba);

            bool DVDWritePossible
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            bool DVDReadPossible
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            int UnitReady
            {
                get;
            }

            int WriteTransferRate
            {
                get;
            }

            int LastSystemError
            {
                get;
            }

            /// <summary>
            /// Like ReadToc and ReadDiskInfo, this passes in a caller-created object and returns
            /// only a bool.
            /// </summary>
            [return: MarshalAs(UnmanagedType.U1)] bool ReadTrackInfoEx(int trackNumber, TrackInfoEx trackInfo);

            /// <summary>
            /// Capacity, free space and layer capacity are long, so values above the int range are
            /// representable.
            /// </summary>
            long MediaCapacity
            {
                get;
            }

            long MediaFreeSpace
            {
                get;
            }

        [return: MarshalAs(UnmanagedType.U1)] bool ReadMediaInfo(out MediaInfo info);
            
            [return: MarshalAs(UnmanagedType.U1)] bool Dismount();
            /// <summary>
            /// This is the same unlock step as UnlockOutputBuffer with an extra disc address
            /// argument.
            /// </summary>
            void UnlockOutputBufferEx(int blocks, int discAddress);

            SpeedEnumerator GetWriteSpeeds();

            ScsiInterface GetScsiInterface();

            bool MediaIsCD
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            bool MediaIsBD
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            [return: MarshalAs(UnmanagedType.U1)] bool StartBDSession();

        /// <summary>
        /// EndBDSession accepts closeSession and closeDisc, closeSession alone, or no arguments.
        /// StartBDSession takes none.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)] bool EndBDSession([MarshalAs(UnmanagedType.U1)] bool closeSession, [MarshalAs(UnmanagedType.U1)] bool closeDisc);
        [return: MarshalAs(UnmanagedType.U1)] bool EndBDSession([MarshalAs(UnmanagedType.U1)] bool closeSession);
            [return: MarshalAs(UnmanagedType.U1)] bool EndBDSession();

            [return: MarshalAs(UnmanagedType.U1)] bool StartBDTrack(int blocks);
        [return: MarshalAs(UnmanagedType.U1)] bool EndBDTrack([MarshalAs(UnmanagedType.U1)] bool closeTrack);
            [return: MarshalAs(UnmanagedType.U1)] bool EndBDTrack();

            /// <summary>
            /// The two-argument overload leaves out the BDFormatParameters object.
            /// </summary>
            [return: MarshalAs(UnmanagedType.U1)] bool FormatBD(BDFormatType type, BDFormatSubType subType, BDFormatParameters formatParameters);
            [return: MarshalAs(UnmanagedType.U1)] bool FormatBD(BDFormatType type, BDFormatSubType subType);

            [return: MarshalAs(UnmanagedType.U1)] bool CloseDisc();

            BDFeatures BDFeatures
            {
                get;
            }

            DVDFeatures DVDFeatures
            {
                get;
            }

            /// <summary>
            /// These two methods together cover the obsolete setter-only
            /// EnableMediaChangeNotification property below.
            /// </summary>
            [return: MarshalAs(UnmanagedType.U1)] bool EnableMCN();
            [return: MarshalAs(UnmanagedType.U1)] bool DisableMCN();

            [return: MarshalAs(UnmanagedType.U1)] bool CloseTrack(int trackNumber);

            CDFeatures CDFeatures
            {
                get;
            }

            string GetErrorMessage(int error);

            long MediaLayerCapacity
            {
                get;
            }

            string SystemPath
            {
                get;
            }


            /// <summary>
            /// Obsolete with false raises a compiler warning, not an error, at each use. Each
            /// message names the member that takes over.
            /// </summary>
            [Obsolete("Replaced by the ClearOutputBuffer method.", false)] void WriteClearBuffer();
            /// <summary>
            /// This has exactly the same parameters as LockOutputBuffer, so moving a call to the
            /// replacement changes only the method name.
            /// </summary>
            [Obsolete("Replaced by the LockOutputBuffer method.", false)][return: MarshalAs(UnmanagedType.U1)] bool WriteLockBuffer(int blocks, out long buffer1, out int bufferBlocks1, out long buffer2, out int bufferBlocks2);
            [Obsolete("Replaced by the UnlockOutputBuffer method.", false)] void WriteUnlockBuffer(int blocks);
            [Obsolete("Replaced by the UnlockOutputBufferEx method.", false)] void WriteUnlockBufferEx(int blocks, int discAddress);
            [Obsolete("Replaced by the EnableMCN and DisableMCN methods.", false)] bool EnableMediaChangeNotification { [param: MarshalAs(UnmanagedType.U1)] set; }

            [Obsolete("Replaced by the GetWriteSpeeds method.", false)] SpeedCollection GetSupportedWriteSpeeds();

            /// <summary>
            /// Without a message, the bare Obsolete attribute still produces a warning but names no
            /// replacement.
            /// </summary>
            [Obsolete]
            bool RawSaoPossible
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            [Obsolete]
            bool CanReadMRRW
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            [Obsolete]
            bool CanWriteMRRW
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get;
            }

            /// <summary>
            /// Each of the six events has its own delegate type.
            /// </summary>
            event Device_ReadEventHandler OnRead;
            event Device_ContinueReadEventHandler OnContinueRead;
            event Device_FormatEventHandler OnFormat;
            event Device_EraseEventHandler OnErase;
            event Device_WriteLeadInEventHandler OnWriteLeadIn;
            event Device_WriteLeadOutEventHandler OnWriteLeadOut;
        }

        /// <summary>
        /// With no access modifier inside a namespace, this interface is internal. Its methods line
        /// up by name with OnRead and OnContinueRead.
        /// </summary>
        interface Device12EventRaiser
        {
            void RaiseOnRead(Device_ReadEventArgs pArgs);
            /// <summary>
            /// This is the only raiser that returns a value, a one-byte bool, and it takes plain
            /// EventArgs instead of a dedicated args type.
            /// </summary>
            [return: MarshalAs(UnmanagedType.U1)] bool RaiseOnContinueRead(EventArgs pArgs);
        }

        /// <summary>
        /// This is also internal, and its methods match OnWriteLeadIn and OnWriteLeadOut by name.
        /// </summary>
        interface Device15EventRaiser
        {
            void RaiseOnWriteLeadIn(Device_WriteLeadInEventArgs pArgs);
            void RaiseOnWriteLeadOut(Device_WriteLeadOutEventArgs pArgs);
        }

        /// <summary>
        /// This has the same four members with the same values as DeviceEnumError, so an int cast
        /// between the two enums keeps the member.
        /// </summary>
        [Obsolete("Replaced by the DeviceEnumError enum.", false)]
        public enum DeviceCollectionError
        {
            /// <summary>
            /// Success is zero and the other codes are non-zero. InvalidIndex has the higher value
            /// of the two 0x2000000-range codes even though it is listed first.
            /// </summary>
            SystemError = 1,
            InvalidIndex = 0x2000002,
            SharingViolation = 0x2000001,
            Success = 0
        }

        public enum DeviceEnumError
        {
            SystemError = 1,
            InvalidIndex = 0x2000002,
            SharingViolation = 0x2000001,
            Success = 0,
        }

        /// <summary>
        /// The enumerator is IDisposable, and each Device it returns is a separate IDisposable.
        /// </summary>
        public interface DeviceEnumerator : IDisposable
        {
            int Count
            {
                get;
            }

            /// <summary>
            /// The one-argument overload omits exclusiveAccess and leaves that choice to the
            /// implementation.
            /// </summary>
            Device GetItem(int index, [MarshalAs(UnmanagedType.U1)] bool exclusiveAccess);
            Device GetItem(int index);

            int LastError
            {
                get;
            }

            int LastSystemError
            {
                get;
            }

            string GetErrorMessage(int error);

            /// <summary>
            /// CallerName is the only settable member of the enumerator.
            /// </summary>
            string CallerName
            {
                get;
                set;
            }

            /// <summary>
            /// This builds a Device from a path string instead of an index. Device.SystemPath is
            /// also a string.
            /// </summary>
            Device CreateDeviceFromSystemPath(string systemPath, [MarshalAs(UnmanagedType.U1)] bool exclusiveAccess);
            Device CreateDeviceFromSystemPath(string systemPath);

            // these are obsolete
            [Obsolete("Please use the GetItem method instead.", false)]
            Device this[int index, [MarshalAs(UnmanagedType.U1)] bool exclusiveAccess]
            {
                // The two indexers take the same arguments as the two GetItem overloads, so each
                // use can be rewritten as a GetItem call with identical parameters.
                get;
            }

            [Obsolete("Please use the GetItem method instead.", false)]
            Device this[int index]
            {
                get;
            }
        }
    }
}
