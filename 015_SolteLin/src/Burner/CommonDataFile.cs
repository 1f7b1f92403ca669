/*
 * Declares a tree node for an image layout, together with a list type that holds its children.
 * Each DataFile describes a file or directory, its source, its size, time and names. A node
 * reaches its parent through Parent and its children through Children, and Find locates nodes by
 * relative path.
 */
using System;
using System.Runtime.InteropServices;

namespace SolteLin.Burner {
    public interface DataFile : IDisposable {
        bool IsDirectory {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        DataSourceType DataSource {
            get;
            set;
        }

        string FilePath {
            get;
            set;
        }

        long FileSize {
            get;
            set;
        }

        DateTime FileTime {
            get;
            set;
        }

        string LongFilename {
            get;
            set;
        }

        string ShortFilename {
            get;
            set;
        }

        int DiscAddress {
            get;
            set;
        }

        void SetDataStream(DataStream stream, object context);

        /// <summary>
        /// Both this setting and SetHiddenAttribute take an ImageType, so exclusion and hiding are
        /// set per image type rather than once for the node.
        /// </summary>
        void SetExcludeFromLayout(ImageType dataImageType, [MarshalAs(UnmanagedType.U1)] bool exclude);

        void SetHiddenAttribute(ImageType dataImageType, [MarshalAs(UnmanagedType.U1)] bool hidden);

        UdfFileProps UdfFileProps {
            get;
        }

        DataFile Parent {
            get;
        }

        /// <summary>
        /// Preferred over the obsolete Count, indexer, AddItem and RemoveItem below, which each
        /// warn when used.
        /// </summary>
        DataFileList Children {
            get;
        }

        DataFile Find(string relativePath, [MarshalAs(UnmanagedType.U1)] bool caseSensitive);
        /// <summary>
        /// Overload without the caseSensitive flag; the matching mode is left to the implementer.
        /// </summary>
        DataFile Find(string relativePath);

        [Obsolete("Replaced by the Children property.")]
        int Count {
            get;
        }

        [Obsolete("Replaced by the Children property.")]
        DataFile this[int index] {
            get;
            set;
        }

        [Obsolete("Replaced by the Children property.")]
        void AddItem(DataFile file);

        [Obsolete("Replaced by the Children property.")]
        void RemoveItem(int index);
    }

    public interface DataFileList {
        /// <summary>
        /// Add returns a success flag, unlike Remove, RemoveAt and Clear, which return nothing.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool Add(DataFile item);

        void Clear();

        int IndexOf(DataFile item);

        void Remove(DataFile item);

        void RemoveAt(int index);

        int Count {
            get;
        }

        DataFile this[int index] {
            get;
            set;
        }
    }
}
