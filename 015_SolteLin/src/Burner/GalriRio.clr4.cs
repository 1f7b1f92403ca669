/*
 * Declares the public contract of a disc-burning library as interfaces, enums, delegates and one
 * constants class, with no method bodies. It covers audio CD writing and ripping, raw block
 * writing, CD sessions, tracks and CD-Text, CPRM authentication, and capability and media reports
 * for CD, DVD and BD drives. Most operations return bool. Each worker interface pairs those calls
 * with a LastError property typed by its own error enum, a LastSystemError integer and a
 * GetErrorMessage lookup. The error enums share Success = 0 and SystemError = 1, while their
 * device-specific codes carry a distinct high byte: 0x04 for audio, 0x05 for block device and 0x06
 * for CPRM. Bool members carry MarshalAs U1 so they cross the interop boundary as a single byte.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.IO;

namespace SolteLin.Burner
{
    /// <summary>
    /// Audio CD writer and reader. Inputs are gathered in AudioInputs, sizes come from
    /// GetInputLength and SessionLength, and WriteToCD and the two ReadFromCD overloads report
    /// success as bool beside LastError, LastSystemError and ErrorInput.
    /// </summary>
    public interface AudioCD : IDisposable
    {
        Device Device {get; set;}
        /// <summary>
        /// MarshalAs has to be placed on each accessor separately: on the getter's return value and
        /// on the setter's value parameter.
        /// </summary>
        bool SimulateBurn {	[return: MarshalAs(UnmanagedType.U1)] get;
		    [param: MarshalAs(UnmanagedType.U1)] set;}
        bool CloseDisc {	[return: MarshalAs(UnmanagedType.U1)] get;
		    [param: MarshalAs(UnmanagedType.U1)] set;}
        CDText CDText {get; set;}
        CDSession CDSession {get; set;}

        int GetInputLength(AudioInput item);
        /// <summary>
        /// The false argument to Obsolete makes any use a compiler warning rather than an error, so
        /// older callers still build; this holds for every Obsolete member in the file.
        /// </summary>
        [Obsolete("Replaced by the GetInputLength method.", false)] int GetFileLength(AudioFile item);

        AudioDecodingMethod AudioDecodingMethod {get; set;}
        AudioPluginInfoList Plugins {get;}
        AudioInputList AudioInputs {get;}
        [Obsolete("Replaced by the AudioInputs property", false)] AudioFileList AudioFiles {get;}

        CDSession CreateCDSession();
        int SessionLength {get;}
        WriteMethod WriteMethod {get; set;}
        [return: MarshalAs(UnmanagedType.U1)] bool WriteToCD();

        AudioCDError LastError {get;}
        int LastSystemError {get;}
        AudioInput ErrorInput {get;}
        [Obsolete("Replaced by the ErrorInput property", false)] AudioFile ErrorFile {get;}
        string GetErrorMessage(AudioCDError error);

        /// <summary>
        /// This overload picks a span by starting LBA and block count, while the next one picks a
        /// whole track by number; both deliver into an AudioOutput.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)] bool ReadFromCD(int startLba, int blocks, AudioOutput output);
	    [return: MarshalAs(UnmanagedType.U1)] bool ReadFromCD(int trackNumber, AudioOutput output);

        /// <summary>
        /// Write and read each have their own progress and status events. The continue events use a
        /// bool-returning delegate, so unlike the void events their handlers pass a value back.
        /// </summary>
        event AudioCD_ProgressEventHandler OnProgress;
        event AudioCD_StatusEventHandler OnStatus;
        event AudioCD_TrackStatusEventHandler OnTrackStatus;
        event AudioCD_ContinueBurnEventHandler OnContinueBurn;
        event AudioCD_ProgressEventHandler OnReadProgress;
        event AudioCD_StatusEventHandler OnReadStatus;
        event AudioCD_ContinueBurnEventHandler OnContinueRead;
    }

    /// <summary>
    /// Several names share a value: SourceFileError and InputError are both 0x04000007, and
    /// NoSourceFiles, InvalidSourceFiles and NoInput are all 0x04000004. Equality tests work with
    /// any alias, but a switch may list only one name per value, and ToString on an aliased value
    /// may return any of its names.
    /// </summary>
    public enum AudioCDError
    {
        OutputError      = 0x0400000B,
	    InvalidLBA       = 0x0400000A,
	    InvalidTrack     = 0x04000009,
	    InvalidCDSession = 0x04000008,
	    [Obsolete("Replaced by InputError.", false)]
        SourceFileError  = 0x04000007,
	    InputError       = 0x04000007,
	    Interrupted      = 0x04000006,
	    OutOfSpace       = 0x04000005,
        [Obsolete("Replaced by NoInput.", false)]
	    NoSourceFiles    = 0x04000004,
        [Obsolete("Replaced by NoInput.", false)]
        InvalidSourceFiles = 0x04000004,
	    DeviceNotSet     = 0x04000003,
	    DeviceError      = 0x04000002,
	    InvalidParameters = 0x04000001,
	    /// <summary>
	    /// SystemError and InternalError lie outside the 0x04 range and use the same values 1 and 2
	    /// as their counterparts in BlockDeviceError.
	    /// </summary>
	    SystemError      = 0x00000001,
        NoInput                        = 0x04000004,
        InternalError                  = 0x00000002,
        Success                        = 0x00000000
    }

    /// <summary>
    /// Values rise from Initializing (0) to Reading (6); InitializingAudioDecoder (1) is obsolete,
    /// so in current use the numbering jumps from 0 to IntializingDevice (2).
    /// </summary>
    public enum AudioCDStatus
    {
        Reading						  = 6,
	    WritingLeadOut				  = 5,
	    Writing						  = 4,
	    DecodingAudio				  = 3,
	    IntializingDevice			  = 2,
        [Obsolete("Not used anymore.", false)]
	    InitializingAudioDecoder	  = 1,
	    Initializing			      = 0
    }

    public delegate void AudioCD_ProgressEventHandler(Object sender, AudioCD_ProgressEventArgs e);
    /// <summary>
    /// A return attribute on a delegate declaration applies to its Invoke method, so the bool comes
    /// back as one byte when the delegate is marshaled.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)] public delegate bool AudioCD_ContinueBurnEventHandler
        (Object sender, EventArgs e);
    public delegate void AudioCD_TrackStatusEventHandler(Object sender, AudioCD_TrackStatusEventArgs e);
    public delegate void AudioCD_StatusEventHandler(Object sender, AudioCD_StatusEventArgs e);
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool AudioCD_ContinueReadEventHandler(Object sender, EventArgs e);

    /// <summary>
    /// Memory is 0, so a field of this type that is never assigned reads as Memory.
    /// </summary>
    public enum AudioDecodingMethod
    {
        TempFile = 1,
		Memory   = 0
    }

    /// <summary>
    /// Has no access modifier, so it is internal to the assembly. Its raise methods match the
    /// AudioCD events one to one, and both continue methods return bool like their delegates.
    /// </summary>
    interface AudioEventRaiser
    {
        void RaiseWriteProgress(AudioCD_ProgressEventArgs pArgs);
	    void RaiseWriteStatus(AudioCD_StatusEventArgs pArgs);
	    void RaiseWriteTrackStatus(AudioCD_TrackStatusEventArgs pArgs);
	    [return: MarshalAs(UnmanagedType.U1)] bool RaiseContinueWrite(EventArgs pArgs);

	    void RaiseReadProgress(AudioCD_ProgressEventArgs pArgs);
	    void RaiseReadStatus(AudioCD_StatusEventArgs pArgs);
	    [return: MarshalAs(UnmanagedType.U1)] bool RaiseContinueRead(EventArgs pArgs);
    }

    /// <summary>
    /// AudioInput declares the same frame, stream and format members, adds ForceMinTrackLength, and
    /// replaces AudioSource with Storage.
    /// </summary>
    [Obsolete("Replaced by AudioInput.", false)]
    public interface AudioFile : IDisposable
    {
        string		        FilePath {get; set;}
	    int		            StartFrame {get; set;}
	    int		            EndFrame {get; set;}
	    AudioSourceType     AudioSource {get; set;}
        AudioStream         AudioStream {get; set;}
        PCMAudioFormat      AudioFormat {get; set;}
        AudioFile Clone();
    }

    [Obsolete("Replaced by AudioInputList.", false)]
    public interface AudioFileList
    {
        [return: MarshalAs(UnmanagedType.U1)] bool Add(AudioFile item);
	    int IndexOf(AudioFile item);
	    void Clear();
	    void Remove(AudioFile item);
	    void RemoveAt(int index);

        int Count {get;}
    }

    public interface AudioFormat : IDisposable
    {
        string		Extension {get; set;}
	    int			Rank {get; set;}
    }

    /// <summary>
    /// Add here returns nothing, whereas the Add methods of the audio input, file and plugin lists
    /// return bool.
    /// </summary>
    public interface AudioFormatList
    {
        void Add(AudioFormat item);
	    void Clear();
	    int IndexOf(AudioFormat item);
	    void Remove(AudioFormat item);
	    void RemoveAt(int index);

        int Count {get;}

        AudioFormat	this[int index] {get; set;}
    }

    /// <summary>
    /// Storage is an AudioStorageType with File (0) and Stream (1), matching the FilePath and
    /// AudioStream properties declared beside it.
    /// </summary>
    public interface AudioInput : IDisposable
    {
        string		    FilePath { get; set; }
	    int		        StartFrame { get; set; }
	    int		        EndFrame { get; set; }
	    AudioStorageType Storage { get; set; }
        AudioStream     AudioStream { get; set; }
        PCMAudioFormat  AudioFormat { get; set; }
        bool ForceMinTrackLength {	[return: MarshalAs(UnmanagedType.U1)] get;
		    [param: MarshalAs(UnmanagedType.U1)] set; }

        AudioInput Clone();
    }

    /// <summary>
    /// Unlike the format, plugin and track lists, this list declares no indexer, so items cannot be
    /// read back by position through this interface.
    /// </summary>
    public interface AudioInputList
    {
        [return: MarshalAs(UnmanagedType.U1)] bool Add(AudioInput item);
	    int IndexOf(AudioInput item);
	    void Clear();
	    void Remove(AudioInput item);
	    void RemoveAt(int index);

        int Count {get;}
    }

    public interface AudioOutput : IDisposable
    {
        string FilePath {get; set;}
        AudioStorageType Storage {get; set;}
        AudioStream AudioStream {get; set;}
        AudioOutput Clone();
    }

    public interface AudioPluginInfo : IDisposable
    {
        string			    Path {get; set;}
	    AudioFormatList	    Formats {get;}
    }

    public interface AudioPluginInfoList
    {
        /// <summary>
        /// There are two overloads: one with no argument and one that takes the path of an XML
        /// configuration file.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)] bool Load();
	    [return: MarshalAs(UnmanagedType.U1)] bool Load(string xmlConfigFile);
	    [return: MarshalAs(UnmanagedType.U1)] bool Add(AudioPluginInfo item);
	    int IndexOf(AudioPluginInfo item);
	    void Clear();
	    void Remove(AudioPluginInfo item);
	    void RemoveAt(int index);
	
	    int Count {get;}
	
	    AudioPluginInfo this[int index] {get; set;}
    }

    /// <summary>
    /// Has the same names and values as AudioStorageType, so casting through int keeps the meaning:
    /// (AudioStorageType)(int)AudioSourceType.Stream is Stream.
    /// </summary>
    [Obsolete("Replaced by AudioStorageType.", false)]
    public enum AudioSourceType
    {
        Stream = 1,
		File	 = 0
    }

    public enum AudioStorageType
    {
        Stream = 1,
		File	 = 0
    }

    /// <summary>
    /// Cprm is 0 and is therefore the default value of this type.
    /// </summary>
    public enum AuthenticationType
    {
	    CprmCss = 1,
	    Cprm	= 0
    }

    /// <summary>
    /// Capability flags and version lists for each BD media kind. BD-ROM is read-only here: it has
    /// no CanWrite flag and no write-version list.
    /// </summary>
    public interface BDFeatures
    {
        bool CanReadBDRE	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanReadBDR	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanReadBDROM	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanWriteBDRE	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanWriteBDR	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    BDVersionList BDREReadVersion	{get;}
	    BDVersionList BDRReadVersion	{get;}
	    BDVersionList BDROMReadVersion	{get;}
	    BDVersionList BDREWriteVersion	{get;}
	    BDVersionList BDRWriteVersion	{get;}
    }

    /// <summary>
    /// BD-RE subtypes sit at 0x100 to 0x103 and BD-R subtypes at 0 and 1, so any value of 0x100 or
    /// more belongs to the RE group.
    /// </summary>
    public enum BDFormatSubType
    {
        BdReQuickCertification = 0x103, // 259
        BdReFullCertification = 0x102,  // 258
        BdReNoCertification = 0x101,    // 257
        BdReQuickReformat = 0x100,      // 256
        BdRSrmNoPow = 1,
        BdRSrmPow = 0
    }

    public enum BDFormatType
    {
	    BdFull = 0
    }

    public interface BDMediaInfo
    {
        string	ManufacturerID	{get;}
	    string	MediaTypeID		{get;}
	    int		ProductRevision	{get;}
    }

    public interface BDVersion
    {
        int MediaClass	{get;}
	    int MediaVersion	{get;}
    }

    /// <summary>
    /// A read-only collection offering only a count and an indexer.
    /// </summary>
    public interface BDVersionList
    {
        int Count		{get;}
	    BDVersion this[int index]	{get;}
    }

    /// <summary>
    /// Values rise with progress, from NotFormatted (0) to Completed (3), so an ordered comparison
    /// such as status &gt;= Partial is meaningful.
    /// </summary>
    public enum BgFormatStatus
    {
	    Completed		= 3,
	    Pending			= 2,
	    Partial			= 1,
	    NotFormatted	= 0
    }

    /// <summary>
    /// Device and SimulateBurn are write-only: a caller can set them but cannot read them back
    /// through this interface.
    /// </summary>
    public interface BlockDevice : IDisposable
    {
        Device Device {set;}
	    bool SimulateBurn {[param: MarshalAs(UnmanagedType.U1)] set;}
	    [return: MarshalAs(UnmanagedType.U1)] bool Open(BlockDeviceOpenFlags openFlags);
	    [return: MarshalAs(UnmanagedType.U1)] bool Open();
	    [return: MarshalAs(UnmanagedType.U1)] bool Close();

	    int WriteAddress	{get;}
	    [return: MarshalAs(UnmanagedType.U1)]
	    bool Write(byte[] data, int dataLength, ref int bytesWritten);

	    /// <summary>
	    /// Each close flag is a separate bool, and each is marshaled as one byte.
	    /// </summary>
	    [return: MarshalAs(UnmanagedType.U1)] bool FinalizeDisc(DataFile pFileSystem, string volumeLabel,
		    [MarshalAs(UnmanagedType.U1)] bool closeTrack, [MarshalAs(UnmanagedType.U1)] bool closeSession,
		    [MarshalAs(UnmanagedType.U1)] bool closeDisc);

        BlockDeviceError LastError	{get;}
	    int LastSystemError	{get;}

	    bool IsFinalized	{[return: MarshalAs(UnmanagedType.U1)] get;}

	    string TempDiscID	{get; set;}

	    string GetErrorMessage(BlockDeviceError error);
    }

    public enum BlockDeviceError
    {
	    InvalidDataSource			= 0x05000009,
	    InvalidFilenameLength		= 0x05000008,
	    IncompatibleMedia			= 0x05000007,
	    CommandSequenceError		= 0x05000006,
	    InvalidBlockSize			= 0x05000005,
	    InvalidParameters			= 0x05000004,
	    MediumNotPresent			= 0x05000003,
	    DeviceNotSet				= 0x05000002,
	    DeviceError				    = 0x05000001,
	    SystemError					= 1,
	    InternalError				= 2,			// Internal Error
	    Success						= 0x00000000
    }

    /// <summary>
    /// Each member is its own bit, so they combine: Read | Write is 3, and all three together are
    /// 7.
    /// </summary>
    [Flags]
    public enum BlockDeviceOpenFlags
    {
	    Format	= 4,
	    Write	= 2,
	    Read	= 1
    }

    /// <summary>
    /// Many sizes repeat: 2048 is shared by Bd, Dvd, CdRom and CdRomMode2Form1Xa, and 2336 by five
    /// Mode2 and Mode0 names. ToString on these values is ambiguous. CdRaw is Cdda plus
    /// ChannelSize.Pw: 2352 + 96 = 2448.
    /// </summary>
    public enum BlockSize
    {
	    Bd						    = 2048,
	    CdRomMode2Form1XaRaw		= 2056,
	    Dvd							= 2048,
	    CdRaw						= 2448,
	    CdRomMode2Form1Xa			= 2048,
	    CdRomMode2Mixed				= 2336,
	    CdRomMode2Form2				= 2336,
	    CdRomMode2Form1				= 2336,
	    CdRomMode2Formless			= 2336,
	    CdRomMode0					= 2336,
	    CdRom						= 2048,
	    Cdda						= 2352
    }

    public enum BootEmulation
    {
	    HardDisk	    = 4,
	    Diskette288M	= 3,
	    Diskette144M	= 2,
	    Diskette120M	= 1,
	    NoEmulation	= 0
    }

    public enum BootPlatformID
    {
	    /// <summary>
	    /// EFI is 0xEF (239), well apart from the small sequential values of the other platforms.
	    /// </summary>
	    EFI		    = 0xEF,
	    Mac			= 2,
	    PowerPC	    = 1,
	    x86			= 0
    }

    /// <summary>
    /// There is no member for 0, so default(CDCopyReadMethod) has no name. CdFullRaw (1) and
    /// CdRaw2352 (2) use the same values as in CDCopyWriteMethod.
    /// </summary>
    public enum CDCopyReadMethod
    {
	    CdFullRaw		= 1,
	    CdRaw2352		= 2
    }

    public enum CDCopyWriteMethod
    {
	    CdCooked		= 4,
	    CdFullRaw		= 1,
	    CdRaw2352		= 2,
	    CdRaw			= 3
    }

    public interface CDFeatures
    {
        bool CanReadCDROM	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanReadCDR	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanReadCDRW	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanReadCDText	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanReadRawRW	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanReadPackedRW	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanWriteCDR	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanWriteCDRW	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanTestWrite	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanWriteTao	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanWritePacket	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanWriteSao	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanWriteRawDao	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanWriteRawDaoWithPQ	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanWriteRawDaoWithPW	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanWriteRawDaoWithRawPW	{[return: MarshalAs(UnmanagedType.U1)] get;}
    }

    public interface CDIndexList
    {
        /// <summary>
        /// Remove takes a position value while RemoveAt takes a list index; both are int, so
        /// passing a position to RemoveAt type-checks but removes by index.
        /// </summary>
        void Add(int position);
	    void Clear();
	    int IndexOf(int position);
	    void Remove(int position);
	    void RemoveAt(int index);

        int Count {get;}

        int this[int index] {get; set;}
    }

    public interface CDMode : IDisposable
    {
        TrackType Type {get; set;}
	    int Position {get; set;}
    }

    public interface CDModeList
    {
        void Add(CDMode item);
	    void Clear();
	    int IndexOf(CDMode item);
	    void Remove(CDMode item);
	    void RemoveAt(int index);

        int Count {get;}

        CDMode this[int index] {get; set;}
    }

    public static class CDPregap
    {
        /// <summary>
        /// Start is the negative of Length, so the pregap covers LBA -150 through -1 and ends just
        /// before LBA 0.
        /// </summary>
        public const int Start  = -150;
	    public const int Length = 150;
    }

    public interface CDSector : IDisposable
    {
        /// <summary>
        /// Output goes into the caller's outputRawData array. The inputData length is passed
        /// separately as inputDataSize, and scramble is marshaled as one byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)] bool EncodeRawCDBlock(TrackType tt, int lba,
		    [MarshalAs(UnmanagedType.U1)] bool scramble, byte[] outputRawData, byte[] inputData,
		    int inputDataSize);
	    int GetTrackBlockSize(TrackType tt);
	    /// <summary>
	    /// One overload takes the block size explicitly; the other takes only the data.
	    /// </summary>
	    TrackType GetTrackType(byte[] blockData, int blockSize);
	    TrackType GetTrackType(byte[] blockData);
    }

    /// <summary>
    /// NextCDSession is a settable link to another CDSession, so sessions can be chained. Raw TOC
    /// points are read, set and cleared by RawPoint key.
    /// </summary>
    public interface CDSession : IDisposable
    {
        SessionType Type {get; set;}
	    int Length {get;}
	    string Mcn {get; set;}

        [return: MarshalAs(UnmanagedType.U1)] bool GetRawPoint(RawPoint point, RawTocTrack pointData);
	    [return: MarshalAs(UnmanagedType.U1)] bool SetRawPoint(RawPoint point, RawTocTrack pointData);
	    void ClearRawPoint(RawPoint point);

        CDSession NextCDSession	{get;set;}

        CDTrackList Tracks	{get;}

        // OBSOLETE START
        [Obsolete("Replaced by the Tracks property.", false)]
        void AppendTrack(CDTrack track);
	    [Obsolete("Replaced by the Tracks property.", false)]
	    void RemoveTrack(int index);
	    [Obsolete("Replaced by the Tracks property.", false)]
	    void RemoveAllTracks();
	    [Obsolete("Replaced by the Tracks property.", false)]
	    int Count {get;}

        /// <summary>
        /// IndexerName renames the indexer's underlying property from Item to CDTrackItem, the name
        /// seen by other .NET languages; CDTrack does the same with Index.
        /// </summary>
        [Obsolete("Replaced by the Tracks property.", false), IndexerName("CDTrackItem")]
	    CDTrack this[int index] {get;}
        // OBSOLETE END
    }

    public interface CDText : IDisposable
    {
        /// <summary>
        /// A text entry is addressed by two keys at once: an integer index and a CdTextType.
        /// </summary>
        string this[int index, CdTextType type] {get; set;}

        int Count {get;}

        /// <summary>
        /// data is ref, so the callee may replace the array the caller's variable points to, not
        /// just fill it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)] bool GetRawData(ref byte[] data);
	    [return: MarshalAs(UnmanagedType.U1)] bool SetRawData(byte[] data);

	    CdTextLanguage Language {get; set;}
	    CdTextCodePage CodePage {get; set;}
    }

    public interface CDTrack : IDisposable
    {
        TrackType Type {get; set;}
	    int PregapStart {get; set;}
	    int PostgapEnd {get; set;}
	    int Start {get; set;}
	    int End {get; set;}
	    int Length {get;}
	    int TotalLength {get;}
	    string Isrc {get; set;}

        CDIndexList Indexes {get;}
	    CDModeList Modes {get;}

        // OBSOLETE START
        [Obsolete("Replaced by the Start property.", false)]
        int TrackStart {get; set;}
	    [Obsolete("Replaced by the End property.", false)]
	    int TrackEnd {get; set;}
	    [Obsolete("Replaced by the Length property.", false)]
	    int TrackLength {get;}
	    [Obsolete("Replaced by the TotalLength property.", false)]
	    int TotalTrackLength {get;}
	    [Obsolete("Replaced by the Indexes property.", false)]
	    void AppendIndex(int blockOffset);
	    [Obsolete("Replaced by the Indexes property.", false)]
	    void RemoveIndex(int index);
	    [Obsolete("Replaced by the Indexes property.", false), IndexerName("Index")]
	    int this[int index] {get; set;}
	    [Obsolete("Replaced by the Indexes property.", false)]
	    int IndexCount {get;}
	    [Obsolete("Replaced by the Indexes property.", false)]
	    void RemoveAllIndexes();
	    [Obsolete("Replaced by the Modes property.", false)]
	    void AppendMode(CDTrackMode trackMode);
	    [Obsolete("Replaced by the Modes property.", false)]
	    void RemoveMode(int index);
	    [Obsolete("Replaced by the Modes property.", false)]
	    void RemoveAllModes();
	    [Obsolete("Replaced by the Modes property.", false)]
	    CDTrackMode GetCDMode(int index);
	    [Obsolete("Replaced by the Modes property.", false)]
	    void SetCDMode(int index, CDTrackMode trackMode);
	    [Obsolete("Replaced by the Modes property.", false)]
	    int ModeCount {get;}
        // OBSOLETE END
    }

    public interface CDTrackList
    {
        void Add(CDTrack item);
	    void Clear();
	    int IndexOf(CDTrack item);
	    void Remove(CDTrack item);
	    void RemoveAt(int index);

        int Count {get;}

        CDTrack this[int index] {get; set;}
    }

    /// <summary>
    /// System is 0 and so is the default for a new CDText setting of this type.
    /// </summary>
    public enum CdTextCodePage { System = 0, ISO_8859_1	= 1 }

    /// <summary>
    /// Reserved (29) comes right after WorldMusic (28) in value despite being listed last, and Riaa
    /// at 0x8000 lies far outside the numbered range.
    /// </summary>
    public enum CdTextGenreCode
    {
	    Riaa			= 0x8000,
	    WorldMusic		= 28,
	    SpokenWord		= 27,
	    Soundtrack		= 26,
	    SoundEffects	= 25,
	    RhythmAndBlues	= 24,
	    Rock			= 23,
	    Reggae			= 22,
	    Rap				= 21,
	    Pop				= 20,
	    Operetta		= 19,
	    Opera			= 18,
	    Newage			= 17,
	    Musical			= 16,
	    Latin			= 15,
	    Jazz			= 14,
	    Hiphop			= 13,
	    Gospel			= 12,
	    Folk			= 11,
	    Erotic			= 10,
	    EasyListening	= 9,
	    Dance			= 8,
	    Country			= 7,
	    ChristContemp	= 6,
	    Classic			= 5,
	    Childrens		= 4,
	    AltRock			= 3,
	    AdultContemp	= 2,
	    Undefined		= 1,
	    Unused			= 0,
	    Reserved		= 29
    }
    /// <summary>
    /// Defined values cover 0 to 43 and 69 to 127, with nothing from 44 to 68, so a value cast from
    /// raw data can be checked with Enum.IsDefined.
    /// </summary>
    public enum CdTextLanguage
    {
	    Amharic			= 127,
	    Arabic			= 126,
	    Armenian		= 125,
	    Assamese		= 124,
	    Azerbaijani		= 123,
	    Bambora			= 122,
	    Belorussian		= 121,
	    Bengali			= 120,
	    Bulgarian		= 119,
	    Burmese			= 118,
	    Chinese			= 117,
	    Churash			= 116,
	    Dari			= 115,
	    Fulani			= 114,
	    Georgian		= 113,
	    Greek			= 112,
	    Gujarati		= 111,
	    Gurani			= 110,
	    Hausa			= 109,
	    Hebrew			= 108,
	    Hindi			= 107,
	    Indonesian		= 106,
	    Japanese		= 105,
	    Kannada			= 104,
	    Kazakh			= 103,
	    Khmer			= 102,
	    Korean			= 101,
	    Laotian			= 100,
	    Macedonian		= 99,
	    Malagasay		= 98,
	    Malaysian		= 97,
	    Moldavian		= 96,
	    Marathi			= 95,
	    Ndebele			= 94,
	    Nepali			= 93,
	    Oriya			= 92,
	    Papamiento		= 91,
	    Persian			= 90,
	    Punjabi			= 89,
	    Pushtu			= 88,
	    Quechua			= 87,
	    Russian			= 86,
	    Ruthenian		= 85,
	    SerboCroatian	= 84,
	    Shona			= 83,
	    Sinhalese		= 82,
	    Somali			= 81,
	    SrananTongo		= 80,
	    Swahili			= 79,
	    Tadzhik			= 78,
	    Tamil			= 77,
	    Tatar			= 76,
	    Telugu			= 75,
	    Thai			= 74,
	    Ukranian		= 73,
	    Urdu			= 72,
	    Uzbek			= 71,
	    Vietnamese		= 70,
	    Zulu			= 69,
	    Walloon			= 43,
	    Flemish			= 42,
	    Turkish			= 41,
	    Swedish			= 40,
	    Finish			= 39,
	    Slovenian		= 38,
	    Slovak			= 37,
	    Serbian			= 36,
	    Romansh			= 35,
	    Romanian		= 34,
	    Portuguese		= 33,
	    Polish			= 32,
	    Occitan			= 31,
	    Norwegian		= 30,
	    Dutch			= 29,
	    Maltese			= 28,
	    Hungarian		= 27,
	    Lithuanian		= 26,
	    Luxembourgian	= 25,
	    Latvian			= 24,
	    Latin			= 23,
	    Lappish			= 22,
	    Italian			= 21,
	    Icelandic		= 20,
	    Galician		= 19,
	    Gaelic			= 18,
	    Irish			= 17,
	    Frisian			= 16,
	    French			= 15,
	    Faroese			= 14,
	    Basque			= 13,
	    Estonian		= 12,
	    Esperanto		= 11,
	    Spanish			= 10,
	    English			= 9,
	    German			= 8,
	    Danish			= 7,
	    Czech			= 6,
	    Welsh			= 5,
	    Croatian		= 4,
	    Catalan			= 3,
	    Breton			= 2,
	    Albanian		= 1,
	    Unknown			= 0
    }

    /// <summary>
    /// Values are not contiguous and are not listed in numeric order: 0x80 to 0x87, then 0x8E, then
    /// 0x90. Looping over a numeric range would hit undefined values.
    /// </summary>
    public enum CdTextType
    {
	    DiskId		= 0x86,
	    GenreText	= 0x90,
	    UpcIsrc	    = 0x8E,
	    Genre		= 0x87,
	    Arranger	= 0x84,
	    Songwriter	= 0x82,
	    Performer	= 0x81,
	    Title		= 0x80,
	    Message		= 0x85,
	    Composer	= 0x83
    }

    /// <summary>
    /// These sizes tie to BlockSize: adding Pw to Cdda gives CdRaw.
    /// </summary>
    public enum ChannelSize { Pw = 96,	Pq = 16 }

    /// <summary>
    /// Bus key, media ID and key-block reads take caller-supplied objects as parameters instead of
    /// returning them, and each reports success as bool.
    /// </summary>
    public interface CprmDevice : IDisposable
    {
        Device Device {set;}
	    [return: MarshalAs(UnmanagedType.U1)] bool Authenticate(AuthenticationType type);
	    [return: MarshalAs(UnmanagedType.U1)] bool ResetAuthentication();
	    int AuthenticationGrantID {get;}
	    [return: MarshalAs(UnmanagedType.U1)] bool GetAuthenticationBusKey(DvdKey40Bit keyData);
	    [return: MarshalAs(UnmanagedType.U1)] bool ReadMediaID(DvdMediaId mediaID);
	    /// <summary>
	    /// packNumber selects which pack of the media key block is read into mediaKeyPack.
	    /// </summary>
	    [return: MarshalAs(UnmanagedType.U1)] bool ReadMediaKeyBlock(int packNumber, DvdMediaKeyBlockPack mediaKeyPack);

        CprmDeviceError LastError {get;}
	    int LastSystemError {get;}
	    string GetErrorMessage(CprmDeviceError error);
    }

    public enum CprmDeviceError
    {
	    AuthenticationError		= 0x06000004,
	    InvalidParameters		= 0x06000003,
	    DeviceNotSet			= 0x06000002,
	    DeviceError				= 0x06000001,
	    SystemError				= 1,
	    Success					= 0
    }

    /// <summary>
    /// Read and write flags come in pairs for each DVD kind except DVD-ROM, which has only a read
    /// flag.
    /// </summary>
    public interface DVDFeatures
    {
        bool CanReadDVDMinusRW	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanWriteDVDMinusRW	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanReadDVDMinusR	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanWriteDVDMinusR	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanReadDVDROM		{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanReadDVDMinusRDL	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanWriteDVDMinusRDL	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanReadDVDPlusRW	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanWriteDVDPlusRW	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanReadDVDPlusR	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanWriteDVDPlusR	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanReadDVDPlusRDL	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanWriteDVDPlusRDL	{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanReadDVDRam		{[return: MarshalAs(UnmanagedType.U1)] get;}
	    bool CanWriteDVDRam		{[return: MarshalAs(UnmanagedType.U1)] get;}
    }

    public interface DVDMediaInfo
    {
        /// <summary>
        /// The plus and minus media details are separate objects reached through this one
        /// interface.
        /// </summary>
        DVDPlusMediaInfo PlusInfo	{get;}
	    DVDMinusMediaInfo MinusInfo	{get;}
    }

    public interface DVDMinusMediaInfo
    {
        string	ManufacturerID1	{get;}
	    string	ManufacturerID2	{get;}
	    /// <summary>
	    /// Unlike the two string IDs above it, this third ID is exposed as raw bytes.
	    /// </summary>
	    byte[]	ManufacturerID3	{get;}
    }

    /// <summary>
    /// Has the same three members as BDMediaInfo: two string IDs and an integer revision.
    /// </summary>
    public interface DVDPlusMediaInfo
    {
        string	ManufacturerID {get;}
	    string	MediaTypeID		{get;}
	    int		ProductRevision	{get;}
    }
}
