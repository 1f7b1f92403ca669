/*
 * Collects the settings for building a DVD in managed fields: the VOB path, output folder, chapter
 * list, duration and picture flags. It also owns one native object created in the constructor.
 * Abort forwards to that native object, and Dispose(true) releases it through ReleaseIfoLib. Three
 * public static integers, fixed by the static constructor, serve as message identifiers.
 */
namespace ValleTec.UDF.DVD
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    public partial class GenerateDVDWrapper : IDisposable
    {
        /// <summary>
        /// Left null by the constructor, so Chapters returns null until a list is assigned.
        /// </summary>
        private List<int> m_Chapters;
        private unsafe CIfoLibWrapper* m_IfoLib;
        private string m_OutputFolder;
        private string m_VobPath;
        private string m_ErrorMessage;
        private bool m_IsWidescreen;
        private int m_Duration;
        private int m_MessageWindow;
        /// <summary>
        /// Set to true in the constructor; no property in this class exposes it.
        /// </summary>
        private bool m_IsNTSC;
        public static int MessageProgress;
        public static int MessageProgressAll;
        public static int MessageStatus;

        public unsafe GenerateDVDWrapper()
        {
            // Strings start empty rather than null, and both picture flags default to true.
            this.m_OutputFolder = this.m_VobPath = this.m_ErrorMessage = "";
            this.m_Duration = 0;
            this.m_IsWidescreen = true;
            this.m_IsNTSC = true;
            // Allocates 20 bytes and constructs the native object in place; a throwing constructor
            // frees the block before rethrowing, and a null allocation leaves m_IfoLib null.
            CIfoLibWrapper* pointer = (CIfoLibWrapper*) Native.@new(20);
            try
            {
                if (pointer != null)
                {
                    this.m_IfoLib = Native.IfoLibWrapperConstruct(pointer);
                }
                else
                {
                    this.m_IfoLib = null;
                }
            }
            catch
            {
                Native.delete((void*) pointer);
                throw;
            }
        }

        public unsafe void Abort()
        {
            Native.IfoLibWrapperAbort(this.m_IfoLib);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseIfoLib();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once before the type is first used; the fields stay public and writable, so later
        /// code can change them.
        /// </summary>
        static GenerateDVDWrapper()
        {
            MessageStatus = 0x12e;
            MessageProgressAll = 0x132;
            MessageProgress = 0x12d;
        }

        public string VobPath
        {
            get
            {
                return this.m_VobPath;
            }
            set
            {
                this.m_VobPath = value;
            }
        }

        public bool IsWidescreen
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_IsWidescreen;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_IsWidescreen = value;
            }
        }

        public int Duration
        {
            get
            {
                return this.m_Duration;
            }
            set
            {
                this.m_Duration = value;
            }
        }

        public List<int> Chapters
        {
            get
            {
                // Returns the stored list itself, so changes the caller makes to it are seen here.
                return this.m_Chapters;
            }
            set
            {
                this.m_Chapters = value;
            }
        }

        public int MessageWindow
        {
            get
            {
                return this.m_MessageWindow;
            }
            set
            {
                this.m_MessageWindow = value;
            }
        }

        /// <summary>
        /// Has no setter, so callers can only read it.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return this.m_ErrorMessage;
            }
        }

        public string OutputFolder
        {
            get
            {
                return this.m_OutputFolder;
            }
            set
            {
                this.m_OutputFolder = value;
            }
        }
    }
}
