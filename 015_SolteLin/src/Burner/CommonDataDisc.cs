/*
 * Defines the enums shared by disc and file objects: error codes, overwrite and write-attribute
 * flags, data source kinds, default buffer sizes and burn status stages. Some enums give two names
 * the same value, so that older names still compare equal to their replacements.
 */
using System;

namespace SolteLin.Burner {
    /// <summary>
    /// Most codes fall in one consecutive block starting at 50331649, while SystemError and
    /// InternalError take the small values 1 and 2 and Success is 0.
    /// </summary>
    public enum DataDiscError {
        OutOfSpace  = 50331683, 
        DuplicateFilename  = 50331682, 
        EmptyFilename  = 50331681, 
        UdfNotSupported  = 50331680, 
        /// <summary>
        /// Still usable but marked obsolete, so any reference produces a compiler warning.
        /// </summary>
        [System.Obsolete()]
        DirectoryNotFound         = 50331679,
        InvalidWriteMethod  = 50331678, 
        IOError  = 50331677, 
        InvalidImageType  = 50331676, 
        MediumNotPresent  = 50331675, 
        FileTooBig  = 50331674, 
        CannotLoadImageLayout  = 50331673, 
        DataStreamRead  = 50331672, 
        IncompatibleMedia  = 50331671, 
        InvalidImageBlockSize  = 50331670, 
        InvalidImageLayout  = 50331668, 
        DataStreamOpen  = 50331667, 
        InvalidDataSource  = 50331666, 
        InvalidStructure  = 50331665, 
        PathTableSize  = 50331663, 
        BadPVD  = 50331662, 
        ISO9660Level1NotSupported  = 50331661, 
        JolietNotSupported  = 50331660, 
        ISO9660NotSupported  = 50331659, 
        FileNotFound  = 50331658, 
        Interrupted  = 50331657, 
        LayoutNotSet  = 50331656, 
        BufferUnderRun  = 50331655, 
        BadImageFile  = 50331654, 
        CommandSequence  = 50331653, 
        CannotInitializeDevice  = 50331652, 
        DeviceNotSet  = 50331651, 
        DeviceError  = 50331650, 
        InvalidParameters  = 50331649, 
        SystemError  = 1, 
        CheckSum  = 50331664, 
        InternalError  = 2, 

        Success      = 0, 
    }

    public enum DataOverwriteFlags {
        Overwrite  = 1, 
        None  = 0, 
    }

    public enum DataSourceType {
        Zero  = 3, 
        Stream  = 1, 
        File  = 0, 
        DiscImage  = 4, 
        Disc  = 2, 
    }

    public enum DataWriteAttribute {
        WritePathTableTrack  = 2, 
        ReservePathTableTrack  = 1, 
        None  = 0, 
    }

    /// <summary>
    /// Bd and Dvd share 32; the obsolete Blocks equals Cd at 26. Because values repeat,
    /// Enum.ToString may return either name for 26 or 32.
    /// </summary>
    public enum DefaultBufferSize {
        Bd  = 32, 
        Dvd  = 32, 
        [System.Obsolete("Please use DefaultBufferSize.Dvd or DefaultBufferSize.Cd instead.")]
        Blocks                    = 26,
        Cd                        = 26,
    }

    /// <summary>
    /// Each obsolete alias shares a value with its replacement: WritingImageHeader equals
    /// WritingFileSystem (1), and BuildingImageHeader equals BuildingFileSystem (0).
    /// </summary>
    public enum DataDiscStatus
    {
        LoadingImageLayout = 9,
        WritingLeadOut = 8,
        Writing = 7,
        Initializing = 6,
        CachingCdromFiles = 5,
        CachingNetworkFiles = 4,
        CachingSmallFiles = 3,
        WritingImage = 2,
        WritingFileSystem = 1,
        [Obsolete("Replaced by the DataDiscStatus.WritingFileSystem.")]
        WritingImageHeader = 1,
        BuildingFileSystem = 0,
        [Obsolete("Replaced by the DataDiscStatus.BuildingFileSystem.")]
        BuildingImageHeader = 0,
    }
}
