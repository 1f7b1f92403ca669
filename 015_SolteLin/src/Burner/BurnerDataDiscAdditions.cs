/*
 * Declares the contract for a data-disc burning object together with the delegate types for its
 * events. Callers choose a Device and build an image layout from a folder path or from a DataFile
 * tree. They then set volume labels, boot, caching and write options, and write either to disc or
 * to an image file. Each bool-returning method reports its outcome as a flag, while LastError,
 * LastSystemError and GetErrorMessage expose failure detail. Every bool crossing the member
 * signatures is marked UnmanagedType.U1, so a native implementer sees a one-byte value rather than
 * the default four-byte Win32 BOOL.
 */
using System;
using System.Runtime.InteropServices;

namespace SolteLin.Burner {
    /// <summary>
    /// Extends IDisposable, so holders of a DataDisc are expected to release it with Dispose or a
    /// using block.
    /// </summary>
    public interface DataDisc : IDisposable {
        Device Device {
            get;
            set;
        }

        /// <summary>
        /// Builds the layout from a folder on disk, with sortByFilename controlling ordering; the
        /// overload below omits that flag and leaves its value to the implementer.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetImageLayoutFromFolder(string folder, [MarshalAs(UnmanagedType.U1)] bool sortByFilename);
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetImageLayoutFromFolder(string folder);

        /// <summary>
        /// Size is exposed twice: bytes as a long, and blocks as an int.
        /// </summary>
        long ImageSizeInBytes {
            get;
        }

        int ImageSizeInBlocks {
            get;
        }

        ImageType ImageType {
            get;
            set;
        }

        bool SimulateBurn {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        bool CloseDisc {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        bool CreateImageFile(string imageFilename);

        string SystemID {
            get;
            set;
        }

        string VolumeLabel {
            get;
            set;
        }

        string VolumeSetLabel {
            get;
            set;
        }

        string Publisher {
            get;
            set;
        }

        string DataPreparer {
            get;
            set;
        }

        string Application {
            get;
            set;
        }

        string CopyrightFile {
            get;
            set;
        }

        string AbstractFile {
            get;
            set;
        }

        string BibliographicFile {
            get;
            set;
        }

        /// <summary>
        /// These three settings work together: a caching switch, a cache size and a per-file
        /// threshold size.
        /// </summary>
        bool CacheSmallFiles {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        int SmallFileCacheSize {
            get;
            set;
        }

        int SmallFileThresholdSize {
            get;
            set;
        }

        /// <summary>
        /// Set-only, like CacheCDROMFiles below, so callers cannot read back what they set.
        /// </summary>
        bool CacheNetworkFiles {
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        bool CacheCDROMFiles {
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        int SessionStartAddress {
            get;
            set;
        }

        /// <summary>
        /// Typed as DataDiscError; Success is 0 in that enum.
        /// </summary>
        DataDiscError LastError {
            get;
        }

        int ImageConstraints {
            get;
            set;
        }

        bool TranslateFilenames {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        /// <summary>
        /// Takes the root of a DataFile tree instead of a folder path, so a layout can be assembled
        /// in memory from DataFile nodes.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetImageLayout(DataFile rootFolder, [MarshalAs(UnmanagedType.U1)] bool sortByFilename);
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetImageLayout(DataFile rootFolder);

        [return: MarshalAs(UnmanagedType.U1)]
        bool LoadFromDisc(int trackNumber);

        /// <summary>
        /// Combines this disc with another DataDisc; the overload without MergeDirection leaves the
        /// direction to the implementer.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool Merge(DataDisc right, MergeDirection direction);
        [return: MarshalAs(UnmanagedType.U1)]
        bool Merge(DataDisc right);

        bool CloseSession {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        bool LoadFromFile(string imageFilename);

        string BootImageFile {
            get;
            set;
        }

        bool Bootable {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        BootEmulation BootEmulation {
            get;
            set;
        }

        BootPlatformID BootPlatformID {
            get;
            set;
        }

        /// <summary>
        /// Read-only view of the current layout as a DataFile root, from which Children and Find
        /// can walk the tree.
        /// </summary>
        DataFile ImageLayout {
            get;
        }

        bool CdRomXa {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        int LoadTrackLayout {
            get;
            set;
        }

        /// <summary>
        /// The dismountVolume flag is optional through the overload below.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool WriteToDisc([MarshalAs(UnmanagedType.U1)] bool dismountVolume);
        [return: MarshalAs(UnmanagedType.U1)]
        bool WriteToDisc();

        [return: MarshalAs(UnmanagedType.U1)]
        bool WriteImageToDisc(string imageFile, [MarshalAs(UnmanagedType.U1)] bool dismountVolume);
        [return: MarshalAs(UnmanagedType.U1)]
        bool WriteImageToDisc(string imageFile);

        /// <summary>
        /// The context parameter has the same object type as the context argument every DataStream
        /// method takes.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool WriteImageToDiscEx(DataStream stream, object context, [MarshalAs(UnmanagedType.U1)] bool dismountVolume);
        [return: MarshalAs(UnmanagedType.U1)]
        bool WriteImageToDiscEx(DataStream stream, object context);

        int LastSystemError {
            get;
        }

        WriteMethod WriteMethod {
            get;
            set;
        }

        DataWriteAttribute WriteAttributes {
            get;
            set;
        }

        bool CloseTrack {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        short BootLoadSegment {
            get;
            set;
        }

        short BootSectorCount {
            get;
            set;
        }

        bool AddVersionToIsoNames {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        DateTime VolumeCreationTime {
            get;
            set;
        }

        DataOverwriteFlags DataOverwrite {
            get;
            set;
        }

        UdfVolumeProps UdfVolumeProps {
            get;
        }

        bool AddVersionToJolietNames {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        bool AddDotToIsoNames {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        bool AddDotToJolietNames {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        bool DvdVideo {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        int LoadedImageSizeInBlocks {
            get;
        }

        string GetErrorMessage(DataDiscError error);

        /// <summary>
        /// Duplicates CloseDisc under an older spelling; any use produces a compiler warning
        /// carrying the replacement message.
        /// </summary>
        [Obsolete("Replaced by the CloseDisc property.")]
        bool CloseDisk {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        /// <summary>
        /// Four events cover progress, status, per-file status and a continue-burn query.
        /// </summary>
        event DataDisc_ProgressEventHandler OnProgress;
        event DataDisc_StatusEventHandler OnStatus;
        event DataDisc_FileStatusEventHandler OnFileStatus;
        event DataDisc_ContinueBurnEventHandler OnContinueBurn;
    }

    /// <summary>
    /// The only handler here that returns a value, a bool marshalled as one byte, so the burner can
    /// receive an answer from the subscriber.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public delegate bool DataDisc_ContinueBurnEventHandler (Object sender, EventArgs e);

    public delegate void DataDisc_FileStatusEventHandler (Object sender, DataDisc_FileStatusEventArgs e);

    public delegate void DataDisc_ProgressEventHandler (Object sender, DataDisc_ProgressEventArgs e);

    public delegate void DataDisc_StatusEventHandler (Object sender, DataDisc_StatusEventArgs e);
}
