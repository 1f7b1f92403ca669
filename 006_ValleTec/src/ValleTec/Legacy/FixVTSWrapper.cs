/*
 * Wraps a native cleaning object held by a raw pointer. The constructor allocates and constructs
 * it, and FileName and the boolean setters write straight into its memory at fixed byte offsets.
 * The integer getters either read that memory or call native accessors with the same pointer.
 * Cancel flags the object from managed code, and Dispose destroys and frees it. Every member other
 * than Dispose dereferences m_VTSClean, so none of them may be called after Dispose or when
 * allocation returned null.
 */
using System;
using System.Runtime.InteropServices;

namespace ValleTec.Legacy
{
    public class FixVTSWrapper : IDisposable
    {
        private unsafe CVTSClean* m_VTSClean;

        public unsafe FixVTSWrapper()
        {
            // Allocates 0x22a0 raw bytes, then runs the native constructor on them in place; if
            // that constructor throws, the catch frees the raw block and rethrows so the block
            // does not leak.
            CVTSClean* clean = (CVTSClean*) Native.@new(0x22a0U);
            try
            {
                if (clean != null)
                {
                    this.m_VTSClean = Native.VTSCleanConstruct(clean);
                }
                else
                {
                    this.m_VTSClean = null;
                }
            }
            catch
            {
                Native.delete((void*) clean);
                throw;
            }
        }

        private unsafe void ReleaseVTSClean()
        {
            CVTSClean* clean = this.m_VTSClean;
            if (clean != null)
            {
                CVTSClean* pointer2 = clean;
                Native.VTSCleanDestruct(pointer2);
                Native.delete((void*) pointer2);
                // Cleared after freeing so a second Dispose finds null and does nothing.
                this.m_VTSClean = null;
            }
        }

        /// <summary>
        /// Writes 1 to the byte at offset 0x228; nothing in this class sets it back to 0.
        /// </summary>
        public unsafe void Cancel()
        {
            *((sbyte*) (((long) this.m_VTSClean) + 0x228)) = 1;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseVTSClean();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public unsafe string FileName
        {
            get
            {
                // Builds a managed string from the null-terminated bytes starting at offset 0x231.
                return new string((sbyte*) (((long) this.m_VTSClean) + 0x231));
            }
            set
            {
                sbyte* pointer;
                // The value is turned into a null-terminated ANSI copy in unmanaged memory, which
                // is then copied into the field at offset 0x231 with a limit of 0x400 bytes; a
                // null value throws on ToString.
                IntPtr hglobal = Marshal.StringToHGlobalAnsi(value.ToString());
                pointer = (sbyte*) hglobal.ToPointer();
                Native.strcpy_s((sbyte*) (((long) this.m_VTSClean) + 0x231), (uint) 0x400, pointer);
            }
        }

        /// <summary>
        /// Each boolean setter here and below stores 1 or 0 as a 32-bit int at its own offset (12,
        /// 20, 4, 0x24), and none of them has a getter.
        /// </summary>
        public unsafe bool InPlaceProcess
        {
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                *((int*) (((long) this.m_VTSClean) + 12)) = value ? 1 : 0;
            }
        }

        public unsafe bool RemapVOBID
        {
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                if (value)
                {
                    *((int*) (((long) this.m_VTSClean) + 20)) = 1;
                }
                else
                {
                    *((int*) (((long) this.m_VTSClean) + 20)) = 0;
                }
            }
        }

        public unsafe bool RemoveUnrefed
        {
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                if (value)
                {
                    *((int*) (((long) this.m_VTSClean) + 4)) = 1;
                }
                else
                {
                    *((int*) (((long) this.m_VTSClean) + 4)) = 0;
                }
            }
        }

        public unsafe bool FixPGClba
        {
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                if (value)
                {
                    *((int*) (((long) this.m_VTSClean) + 0x24)) = 1;
                }
                else
                {
                    *((int*) (((long) this.m_VTSClean) + 0x24)) = 0;
                }
            }
        }

        public unsafe int Phase
        {
            get
            {
                // Read directly from offset 0x22c rather than through a native accessor like the
                // counters below.
                return *((int*) (((long) this.m_VTSClean) + 0x22c));
            }
        }

        public unsafe int CumulNumInputLBA
        {
            get
            {
                return Native.VTSCleanCumulNumInputLBA(this.m_VTSClean);
            }
        }

        public unsafe int CumulInPackIndex
        {
            get
            {
                return Native.VTSCleanCumulInPackIndex(this.m_VTSClean);
            }
        }

        public unsafe int InPackIndex
        {
            get
            {
                return Native.VTSCleanInPackIndex(this.m_VTSClean);
            }
        }

        public unsafe int NumInputLBA
        {
            get { return Native.VTSCleanNumInputLBA(this.m_VTSClean); }
        }

        public unsafe int WaitForFile
        {
            get { return Native.VTSCleanWaitForFile(this.m_VTSClean); }
        }
    }
}
