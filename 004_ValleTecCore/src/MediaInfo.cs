/*
 * Wraps the native MediaInfo library in a managed class, with the enums its calls take and two
 * setting callback delegates. The constructor picks one of two native function sets by platform
 * and stores that choice in m_UseAnsi, so every later call uses the same set and the same text
 * conversion. A caller creates the object, calls Open on a file, reads fields with Get, Count_Get
 * or Inform, then calls Close and Dispose. Dispose frees the native handle and clears it, so later
 * Dispose or Close calls do nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using TagLib;

namespace ValleTec.Core
{
    public delegate bool ValidateSettingCallback(
    SettingProperty property,
    object value);

    public delegate void SettingChangedCallback(
        SettingProperty property,
        object value);

    /// <summary>
    /// Each member's number is cast to IntPtr and passed unchanged to the native calls, so this
    /// order sets the number the library receives, with General as 0.
    /// </summary>
    public enum StreamKind
    {
        General,
        Video,
        Audio,
        Text,
        Chapters,
        Image,
    }

    /// <summary>
    /// Passed by number as kindOfInfo and kindOfSearch, so reordering changes what the library is
    /// asked for; the shorter Get overloads use Text for the value and Name for the search.
    /// </summary>
    public enum InfoKind
    {
        Name,
        Text,
        Measure,
        Options,
        NameText,
        MeasureText,
        Info,
        HowTo,
    }

    public enum InfoOptions
    {
        ShowInInform,
        Support,
        ShowInSupported,
        TypeOfValue,
    }

    /// <summary>
    /// Each value is a separate bit, so options can be combined with | and tested with &amp;.
    /// </summary>
    public enum InfoFileOptions
    {
        FileOption_Nothing = 0x00,
        FileOption_Recursive = 0x01,
        FileOption_CloseAll = 0x02,
        FileOption_Max = 0x04,
    }

    /// <summary>
    /// Each value is a separate bit, so states can be combined with | and tested with &amp;.
    /// </summary>
    public enum Status
    {
        None = 0x00,
        Accepted = 0x01,
        Filled = 0x02,
        Updated = 0x04,
        Finalized = 0x08,
    }

    public enum LogLevel
    {
        None = 0,
        Low = 1,
        Medium = 2,
        Full = 3,
        Debug = 10,
    }

    public enum ImageInfoFormat
    {
        FORMAT_UNKNOWN = -1,
        FORMAT_JPEG = 0,
        FORMAT_GIF = 1,
        FORMAT_PNG = 2,
        FORMAT_BMP = 3,
        FORMAT_PCX = 4,
        FORMAT_IFF = 5,
        FORMAT_RAS = 6,
        FORMAT_PBM = 7,
        FORMAT_PGM = 8,
        FORMAT_PPM = 9,
        FORMAT_PSD = 10,
    }

    /// <summary>
    /// Reads media facts through the native MediaInfo library. Windows loads MediaInfo.dll and
    /// takes its UTF-16 functions; elsewhere MediaInfo.dll is mapped to libmediainfo.so.0 (see
    /// ValleTecCore.dll.config) and its 8-bit functions are used with UTF-8 text.
    /// </summary>
    public class MediaInfo : IDisposable
    {
        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfo_New();
        [DllImport("MediaInfo.dll")]
        private static extern void MediaInfo_Delete(IntPtr handle);
        [DllImport("MediaInfo.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr MediaInfo_Open(IntPtr handle, string fileName);
        [DllImport("MediaInfo.dll")]
        private static extern void MediaInfo_Close(IntPtr handle);
        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfo_Inform(IntPtr handle, IntPtr reserved);
        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfo_GetI(IntPtr handle, IntPtr streamKind, IntPtr streamNumber, IntPtr parameter, IntPtr kindOfInfo);
        [DllImport("MediaInfo.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr MediaInfo_Get(IntPtr handle, IntPtr streamKind, IntPtr streamNumber, string parameter, IntPtr kindOfInfo, IntPtr kindOfSearch);
        [DllImport("MediaInfo.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr MediaInfo_Option(IntPtr handle, string option, string value);
        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfo_State_Get(IntPtr handle);
        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfo_Count_Get(IntPtr handle, IntPtr streamKind, IntPtr streamNumber);

        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfoA_New();
        [DllImport("MediaInfo.dll")]
        private static extern void MediaInfoA_Delete(IntPtr handle);
        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfoA_Open(IntPtr handle, byte[] fileName);
        [DllImport("MediaInfo.dll")]
        private static extern void MediaInfoA_Close(IntPtr handle);
        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfoA_Inform(IntPtr handle, IntPtr reserved);
        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfoA_GetI(IntPtr handle, IntPtr streamKind, IntPtr streamNumber, IntPtr parameter, IntPtr kindOfInfo);
        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfoA_Get(IntPtr handle, IntPtr streamKind, IntPtr streamNumber, byte[] parameter, IntPtr kindOfInfo, IntPtr kindOfSearch);
        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfoA_Option(IntPtr handle, byte[] option, byte[] value);
        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfoA_State_Get(IntPtr handle);
        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfoA_Count_Get(IntPtr handle, IntPtr streamKind, IntPtr streamNumber);

        /// <summary>
        /// Native handle from MediaInfo_New or MediaInfoA_New; it is IntPtr.Zero after Dispose, and
        /// Close and Dispose check for that.
        /// </summary>
        private IntPtr m_Handle;
        /// <summary>
        /// Set once in the constructor: when true, every call uses the A functions with UTF-8 byte
        /// arrays, and results are read back through FromUtf8.
        /// </summary>
        private readonly bool m_UseAnsi;

        public MediaInfo()
        {
            // Every platform other than Win32NT, such as Unix, takes the 8-bit path.
            m_UseAnsi = Environment.OSVersion.Platform != PlatformID.Win32NT;
            if (m_UseAnsi)
            {
                m_Handle = MediaInfoA_New();
                // Sets the library's text encoding before any other call, so the bytes from Utf8
                // and the text read by FromUtf8 are both treated as UTF-8.
                MediaInfoA_Option(m_Handle, Utf8("CharSet"), Utf8("UTF-8"));
            }
            else
            {
                m_Handle = MediaInfo_New();
            }
        }

        ~MediaInfo()
        {
            // Runs only when Dispose was never called, because Dispose suppresses finalization;
            // both paths free the native handle.
            Dispose(false);
        }

        /// <summary>
        /// Opens a file; returns 1 when the library could read it, 0 otherwise.
        /// </summary>
        public int Open(string fileName)
        {
            // The pointer-sized native result is narrowed to int, so a readable file gives 1.
            if (m_UseAnsi)
                return (int)MediaInfoA_Open(m_Handle, Utf8(fileName));
            return (int)MediaInfo_Open(m_Handle, fileName);
        }

        /// <summary>
        /// Does nothing once Dispose has cleared the handle; otherwise it closes the file but keeps
        /// the handle until Dispose.
        /// </summary>
        public void Close()
        {
            if (m_Handle == IntPtr.Zero)
                return;
            if (m_UseAnsi)
                MediaInfoA_Close(m_Handle);
            else
                MediaInfo_Close(m_Handle);
        }

        /// <summary>
        /// The report of the open file, in the form chosen with Option("Inform", ...) or
        /// Option("Complete").
        /// </summary>
        public string Inform()
        {
            if (m_UseAnsi)
                return FromUtf8(MediaInfoA_Inform(m_Handle, IntPtr.Zero));
            return Marshal.PtrToStringUni(MediaInfo_Inform(m_Handle, IntPtr.Zero));
        }

        /// <summary>
        /// One field of one stream, by name (e.g. "Width"); empty when the stream has none.
        /// </summary>
        public string Get(StreamKind streamKind, int streamNumber, string parameter, InfoKind kindOfInfo, InfoKind kindOfSearch)
        {
            // The field name is sent as NUL-terminated UTF-8: "Width" becomes six bytes, five
            // letters and a zero.
            if (m_UseAnsi)
                return FromUtf8(MediaInfoA_Get(m_Handle, (IntPtr)streamKind, (IntPtr)streamNumber, Utf8(parameter), (IntPtr)kindOfInfo, (IntPtr)kindOfSearch));
            // On this path a zero native pointer makes PtrToStringUni return null, while the 8-bit
            // path returns an empty string from FromUtf8.
            return Marshal.PtrToStringUni(MediaInfo_Get(m_Handle, (IntPtr)streamKind, (IntPtr)streamNumber, parameter, (IntPtr)kindOfInfo, (IntPtr)kindOfSearch));
        }

        public string Get(StreamKind streamKind, int streamNumber, string parameter, InfoKind kindOfInfo)
        {
            // Both shorter overloads find the field by name; this one lets the caller choose which
            // kind of information comes back.
            return Get(streamKind, streamNumber, parameter, kindOfInfo, InfoKind.Name);
        }

        public string Get(StreamKind streamKind, int streamNumber, string parameter)
        {
            return Get(streamKind, streamNumber, parameter, InfoKind.Text, InfoKind.Name);
        }

        /// <summary>
        /// One field of one stream, by its index in the library's field list.
        /// </summary>
        public string Get(StreamKind streamKind, int streamNumber, int parameter, InfoKind kindOfInfo)
        {
            // The index overload takes no search kind, because the field is chosen by position
            // rather than matched by name.
            if (m_UseAnsi)
                return FromUtf8(MediaInfoA_GetI(m_Handle, (IntPtr)streamKind, (IntPtr)streamNumber, (IntPtr)parameter, (IntPtr)kindOfInfo));
            return Marshal.PtrToStringUni(MediaInfo_GetI(m_Handle, (IntPtr)streamKind, (IntPtr)streamNumber, (IntPtr)parameter, (IntPtr)kindOfInfo));
        }

        public string Get(StreamKind streamKind, int streamNumber, int parameter)
        {
            return Get(streamKind, streamNumber, parameter, InfoKind.Text);
        }

        /// <summary>
        /// Returns the library's reply as text; the one-argument overload sends an empty value,
        /// which Utf8 turns into a single zero byte.
        /// </summary>
        public string Option(string option, string value)
        {
            if (m_UseAnsi)
                return FromUtf8(MediaInfoA_Option(m_Handle, Utf8(option), Utf8(value)));
            return Marshal.PtrToStringUni(MediaInfo_Option(m_Handle, option, value));
        }

        public string Option(string option)
        {
            return Option(option, "");
        }

        public int State_Get()
        {
            if (m_UseAnsi)
                return (int)MediaInfoA_State_Get(m_Handle);
            return (int)MediaInfo_State_Get(m_Handle);
        }

        /// <summary>
        /// The number of streams of a kind (streamNumber -1), or of fields in one stream.
        /// </summary>
        public int Count_Get(StreamKind streamKind, int streamNumber)
        {
            if (m_UseAnsi)
                return (int)MediaInfoA_Count_Get(m_Handle, (IntPtr)streamKind, (IntPtr)streamNumber);
            return (int)MediaInfo_Count_Get(m_Handle, (IntPtr)streamKind, (IntPtr)streamNumber);
        }

        public int Count_Get(StreamKind streamKind)
        {
            // Passes -1 as the stream number, the value that makes the call count streams of that
            // kind.
            return Count_Get(streamKind, -1);
        }

        public void Dispose()
        {
            Dispose(true);
            // Called after the handle is freed, so the finalizer will not later run
            // Dispose(false).
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls, and a finalizer run after Dispose, return without
            // calling the library.
            if (m_Handle == IntPtr.Zero)
                return;
            if (m_UseAnsi)
                MediaInfoA_Delete(m_Handle);
            else
                MediaInfo_Delete(m_Handle);
            // Cleared last so that Close and this method both treat the object as released from
            // now on.
            m_Handle = IntPtr.Zero;
        }

        /// <summary>
        /// Builds a C string for the 8-bit functions: null becomes empty text and a zero byte is
        /// added, so "ab" becomes the bytes 61 62 00.
        /// </summary>
        private static byte[] Utf8(string text)
        {
            return Encoding.UTF8.GetBytes((text ?? "") + "\0");
        }

        /// <summary>
        /// Counts bytes up to the first zero, copies exactly that many and decodes them as UTF-8:
        /// bytes 68 69 00 give a length of 2 and "hi". A zero pointer gives "" rather than null.
        /// </summary>
        private static string FromUtf8(IntPtr pointer)
        {
            if (pointer == IntPtr.Zero)
                return "";
            int length = 0;
            while (Marshal.ReadByte(pointer, length) != 0)
                length++;
            byte[] bytes = new byte[length];
            Marshal.Copy(pointer, bytes, 0, length);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
