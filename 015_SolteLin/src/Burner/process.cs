/*
 * Wraps native burner objects, reached through raw pointers, in managed classes, and checks a
 * license key through a native routine. DeviceClass holds the native device pointer and adds
 * convenience overloads that fill in default arguments before calling the full versions. It keeps
 * one multicast delegate field per device event, changed by synchronized add/remove accessors and
 * read by the Raise and raise_ methods. The audio, data-file, list and media classes each store
 * one native pointer and hand it back through GetPointer; several also compare equality by that
 * pointer. HardKeyLicenseProvider splits a key string into three fields and passes them as ANSI
 * strings to Module1.HKIsRegistered, and HpcdeLicense records whether LicenseManager accepted its
 * type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SolteLin.Burner
{
    unsafe partial class DeviceClass : DisposableClass, Device, Device12EventRaiser, Device15EventRaiser
    {
        // Event members.
        private Device_ContinueReadEventHandler _continueReadHandler;

        /// <summary>
        /// Each handler field holds the combined delegate built by its event's add and remove
        /// accessors. A null field means nobody has subscribed, which the Raise methods test before
        /// invoking anything.
        /// </summary>
        private Device_ReadEventHandler _readHandler;

        private Device_FormatEventHandler _formatHandler;

        private Device_EraseEventHandler _eraseHandler;

        private Device_WriteLeadInEventHandler _writeLeadInHandler;

        private Device_WriteLeadOutEventHandler _writeLeadOutHandler;

        /// <summary>
        /// Native device interface pointer that GetPointer returns unchanged.
        /// </summary>
        private cyvevio.burner.IDevice* _pUnmanaged;
        private IDeviceCallbackImpl* _pCallback;
        private IDeviceCallback15Impl* _pCallback15;
        private bool _disposable;

        /// <summary>
        /// Returns the stored native pointer as it is, with no null check, so the caller may get
        /// null.
        /// </summary>
        public void* GetPointer()
        {
            return _pUnmanaged;
        }

        /// <summary>
        /// Write-only property that forwards to SetReadSpeedKB; with no getter, the value cannot be
        /// read back through this property.
        /// </summary>
        public virtual int ReadSpeedKB
        {
            set
            {
                this.SetReadSpeedKB(value);
            }
        }

        public virtual int WriteSpeedKB
        {
            set
            {
                this.SetWriteSpeedKB(value);
            }
        }

        /// <summary>
        /// Maps the flag to an erase type: true selects EraseType.Minimal and false selects
        /// EraseType.Disc.
        /// </summary>
        public virtual bool Erase(bool bQuick)
        {
            return this.Erase(bQuick ? EraseType.Minimal : EraseType.Disc);
        }

        /// <summary>
        /// Parameterless erase passes true, so it takes the EraseType.Minimal path.
        /// </summary>
        public virtual bool Erase()
        {
            return this.Erase(true);
        }

        /// <summary>
        /// Adds true as the fourth argument of the full overload.
        /// </summary>
        public virtual bool ReadCDSessionLayout(out CDSession session, byte sessionNumber, bool performIndexScan)
        {
            return this.ReadCDSessionLayout(out session, sessionNumber, performIndexScan, true);
        }

        /// <summary>
        /// Sets both performIndexScan and the fourth argument to true.
        /// </summary>
        public virtual bool ReadCDSessionLayout(out CDSession session, byte sessionNumber)
        {
            return this.ReadCDSessionLayout(out session, sessionNumber, true, true);
        }

        /// <summary>
        /// Adds two true arguments after the write method.
        /// </summary>
        public virtual bool StartCDSession(bool bSimulate, CDSession pSession, WriteMethod wm)
        {
            return this.StartCDSession(bSimulate, pSession, wm, true, true);
        }

        public virtual bool EndCDTrack()
        {
            return this.EndCDTrack(true);
        }

        /// <summary>
        /// Tests the field, then raise_OnRead takes its own copy of the delegate and tests that
        /// again before invoking it.
        /// </summary>
        public virtual void RaiseOnRead(Device_ReadEventArgs pArgs)
        {
            if (null != this._readHandler)
            {
                this.raise_OnRead(this, pArgs);
            }
        }

        /// <summary>
        /// With no subscriber this returns true, while raise_OnContinueRead returns false when it
        /// finds no handler. Callers that go through this method therefore get true by default.
        /// </summary>
        public virtual bool RaiseOnContinueRead(EventArgs pArgs)
        {
            if (null != this._continueReadHandler)
            {
                return this.raise_OnContinueRead(this, pArgs);
            }
            return true;
        }

        /// <summary>
        /// Adds false as the third argument of Format.
        /// </summary>
        public virtual bool Format(FormatType type, int dwBlocks)
        {
            return this.Format(type, dwBlocks, false);
        }

        /// <summary>
        /// Passes 0 blocks and false, so the block count is left at zero.
        /// </summary>
        public virtual bool Format(FormatType type)
        {
            return this.Format(type, 0, false);
        }

        public virtual bool StartDVDSession(bool simulate, WriteMethod wm)
        {
            return this.StartDVDSession(simulate, wm, true);
        }

        /// <summary>
        /// Uses WriteMethod.DvdIncremental and true when the caller names neither.
        /// </summary>
        public virtual bool StartDVDSession(bool simulate)
        {
            return this.StartDVDSession(simulate, WriteMethod.DvdIncremental, true);
        }

        public virtual bool EndDVDSession()
        {
            return this.EndDVDSession(true);
        }

        public virtual bool EndDVDTrack()
        {
            return this.EndDVDTrack(true);
        }

        public void RaiseOnFormat(Device_FormatEventArgs pArgs)
        {
            if (null != this._formatHandler)
            {
                this.raise_OnFormat(this, pArgs);
            }
        }

        public void RaiseOnErase(Device_EraseEventArgs pArgs)
        {
            if (null != this._eraseHandler)
            {
                this.raise_OnErase(this, pArgs);
            }
        }

        /// <summary>
        /// Passes 10 as the second argument of the full DetectTrackType overload.
        /// </summary>
        public virtual TrackType DetectTrackType(int lTrackStartLba)
        {
            return this.DetectTrackType(lTrackStartLba, 10);
        }

        public virtual void RaiseOnWriteLeadIn(Device_WriteLeadInEventArgs pArgs)
        {
            if (null != this._writeLeadInHandler)
            {
                this.raise_OnWriteLeadIn(this, pArgs);
            }
        }

        public virtual void RaiseOnWriteLeadOut(Device_WriteLeadOutEventArgs pArgs)
        {
            if (null != this._writeLeadOutHandler)
            {
                this.raise_OnWriteLeadOut(this, pArgs);
            }
        }

        /// <summary>
        /// Keeps the caller's closeSession flag and fixes the second argument to false.
        /// </summary>
        public virtual bool EndBDSession(bool closeSession)
        {
            return this.EndBDSession(closeSession, false);
        }

        /// <summary>
        /// Same as the overload above, with closeSession set to true.
        /// </summary>
        public virtual bool EndBDSession()
        {
            return this.EndBDSession(true, false);
        }

        public virtual bool EndBDTrack()
        {
            return this.EndBDTrack(true);
        }

        /// <summary>
        /// Passes null for the third FormatBD argument.
        /// </summary>
        public virtual bool FormatBD(BDFormatType type, BDFormatSubType subType)
        {
            return this.FormatBD(type, subType, null);
        }

        /// <summary>
        /// Multiplies a speed factor by the per-1x rate for the current media, testing BD first,
        /// then DVD, and falling back to CD. For example, speed 4 on DVD media returns 4 ×
        /// Speed1xKB.DVD.
        /// </summary>
        protected int SpeedToKB(int speed)
        {
            if (this.MediaIsBD)
            {
                return (int)Speed1xKB.BD * speed;
            }
            if (this.MediaIsDVD)
            {
                return (int)Speed1xKB.DVD * speed;
            }
            return (int)Speed1xKB.CD * speed;
        }

        /// <summary>
        /// Returns the demo speed cap as a factor for SpeedToKB: 1 for BD, 2 for DVD, otherwise 4.
        /// For example, DVD media gives SpeedToKB(2).
        /// </summary>
        protected int GetDemoMaxSpeed()
        {
            if (this.MediaIsBD)
            {
                return 1;
            }
            return (this.MediaIsDVD ? 2 : 4);
        }

        /// <summary>
        /// Forwards to ClearOutputBuffer.
        /// </summary>
        public virtual void WriteClearBuffer()
        {
            this.ClearOutputBuffer();
        }

        /// <summary>
        /// Forwards to LockOutputBuffer, which returns two address and block-count pairs through
        /// the out parameters along with a success flag.
        /// </summary>
        public virtual bool WriteLockBuffer(int dwBlocks, out long ppBuffer1, out int pdwBlocks1, out long ppBuffer2, out int pdwBlocks2)
        {
            return this.LockOutputBuffer(dwBlocks, out ppBuffer1, out pdwBlocks1, out ppBuffer2, out pdwBlocks2);
        }

        public virtual void WriteUnlockBuffer(int dwBlocks)
        {
            this.UnlockOutputBuffer(dwBlocks);
        }

        /// <summary>
        /// Like WriteUnlockBuffer, but also passes a write address to UnlockOutputBufferEx.
        /// </summary>
        public virtual void WriteUnlockBufferEx(int dwBlocks, int lWriteAddress)
        {
            this.UnlockOutputBufferEx(dwBlocks, lWriteAddress);
        }

        // Events.
        public virtual event Device_ContinueReadEventHandler OnContinueRead
        {
            // Synchronized makes the add and remove accessors lock this instance, so concurrent
            // subscribers cannot lose each other's updates. Delegate.Combine and Delegate.Remove
            // return new delegates, which is why the field is reassigned each time.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._continueReadHandler = (Device_ContinueReadEventHandler)Delegate.Combine(this._continueReadHandler, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this._continueReadHandler = (Device_ContinueReadEventHandler)Delegate.Remove(this._continueReadHandler, value);
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected virtual bool raise_OnContinueRead(object i1, EventArgs i2)
        {
            // The local copy keeps the null test and the call on the same delegate, even if
            // another thread unsubscribes in between.
            var handler = this._continueReadHandler;
            if (null != handler)
                return handler(i1, i2);
            // Returns false when no handler is attached; see RaiseOnContinueRead for the public
            // default.
            return false;
        }

        // Events.
        public virtual event Device_ReadEventHandler OnRead
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._readHandler = (Device_ReadEventHandler)Delegate.Combine(this._readHandler, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this._readHandler = (Device_ReadEventHandler)Delegate.Remove(this._readHandler, value);
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnRead(object i1, Device_ReadEventArgs i2)
        {
            // Same local-copy pattern as raise_OnContinueRead, but no result is returned.
            var handler = this._readHandler;
            if (null != handler)
                handler(i1, i2);
        }

        // Events.
        public virtual event Device_FormatEventHandler OnFormat
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._formatHandler = (Device_FormatEventHandler)Delegate.Combine(this._formatHandler, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this._formatHandler = (Device_FormatEventHandler)Delegate.Remove(this._formatHandler, value);
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnFormat(object i1, Device_FormatEventArgs i2)
        {
            var handler = this._formatHandler;
            if (null != handler)
                handler(i1, i2);
        }

        // Events.
        public virtual event Device_EraseEventHandler OnErase
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._eraseHandler = (Device_EraseEventHandler)Delegate.Combine(this._eraseHandler, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this._eraseHandler = (Device_EraseEventHandler)Delegate.Remove(this._eraseHandler, value);
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnErase(object i1, Device_EraseEventArgs i2)
        {
            var handler = this._eraseHandler;
            if (null != handler)
                handler(i1, i2);
        }

        public virtual event Device_WriteLeadInEventHandler OnWriteLeadIn
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._writeLeadInHandler = (Device_WriteLeadInEventHandler)Delegate.Combine(this._writeLeadInHandler, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this._writeLeadInHandler = (Device_WriteLeadInEventHandler)Delegate.Remove(this._writeLeadInHandler, value);
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnWriteLeadIn(object i1, Device_WriteLeadInEventArgs i2)
        {
            var handler = this._writeLeadInHandler;
            if (null != handler)
                handler(i1, i2);
        }

        // Events.
        public virtual event Device_WriteLeadOutEventHandler OnWriteLeadOut
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._writeLeadOutHandler = (Device_WriteLeadOutEventHandler)Delegate.Combine(this._writeLeadOutHandler, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this._writeLeadOutHandler = (Device_WriteLeadOutEventHandler)Delegate.Remove(this._writeLeadOutHandler, value);
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnWriteLeadOut(object i1, Device_WriteLeadOutEventArgs i2)
        {
            var handler = this._writeLeadOutHandler;
            if (null != handler)
                handler(i1, i2);
        }
    }

    /// <summary>
    /// Stores the native list pointer given to the constructor and returns it from GetPointer.
    /// Unlike the element wrappers, it has no disposable flag.
    /// </summary>
    unsafe class AudioPluginInfoListClass : AudioPluginInfoList
    {
        private cyvevio.burner.IAudioPluginInfoListRef* m_pUnmanaged;

        public AudioPluginInfoListClass(cyvevio.burner.IAudioPluginInfoListRef* pUnmanaged)
        {
            this.m_pUnmanaged = pUnmanaged;
        }

        public void* GetPointer()
        {
            return m_pUnmanaged;
        }
    }

    unsafe class AudioFormatClass : DisposableClass, AudioFormat
    {
        private cyvevio.burner.IAudioFormat* _pUnmanaged;

        private bool _disposable;

        /// <summary>
        /// Stores the native pointer and the disposable flag exactly as given.
        /// </summary>
        public AudioFormatClass(cyvevio.burner.IAudioFormat* pUnmanaged, bool disposable)
        {
            this._pUnmanaged = pUnmanaged;
            this._disposable = disposable;
        }

        public void* GetPointer()
        {
            return _pUnmanaged;
        }

        /// <summary>
        /// Two wrappers are equal when they have the exact same runtime type and wrap the same
        /// native pointer. A subclass instance is never equal to a base-class instance. A null
        /// inner pointer throws instead of returning false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (_pUnmanaged == null)
                throw new InvalidOperationException("Invalid inner object.");

            if (obj != null && GetType() == obj.GetType())
                return this.GetPointer() == ((AudioFormatClass)obj).GetPointer();

            return false;
        }

        /// <summary>
        /// Hashes the pointer value widened to long, so it stays consistent with Equals. It throws
        /// on a null inner pointer, so such an object cannot be hashed into a dictionary or set.
        /// </summary>
        public override int GetHashCode()
        {
            if (_pUnmanaged == null)
                throw new InvalidOperationException("Invalid inner object.");

            return ((long)this.GetPointer()).GetHashCode();
        }
    }

    unsafe class AudioFormatListClass : AudioFormatList
    {
        private cyvevio.burner.IAudioFormatListRef* m_pUnmanaged;

        public AudioFormatListClass(cyvevio.burner.IAudioFormatListRef* pUnmanaged)
        {
            this.m_pUnmanaged = pUnmanaged;
        }

        public void* GetPointer()
        {
            return m_pUnmanaged;
        }
    }

    unsafe partial class AudioInputClass : DisposableClass, AudioInput, AudioFile
    {
        private cyvevio.burner.IAudioInput* m_pUnmanaged;

        private bool _disposable;

        public AudioInputClass(cyvevio.burner.IAudioInput* pUnmanaged, bool disposable)
        {
            this.m_pUnmanaged = pUnmanaged;
            this._disposable = disposable;
        }

        public override bool Equals(object obj)
        {
            if (this.m_pUnmanaged == null)
                throw new InvalidOperationException("Invalid inner object.");

            if (obj != null && this.GetType() == obj.GetType())
                return this.GetPointer() == ((AudioInputClass)obj).GetPointer();

            return false;
        }

        public override int GetHashCode()
        {
            if (this.m_pUnmanaged == null)
                throw new InvalidOperationException("Invalid inner object.");

            return ((long)this.GetPointer()).GetHashCode();
        }

        public virtual AudioStream AudioStream
        {
            get
            {
                if (this.m_pUnmanaged == null)
                    throw new InvalidOperationException("Invalid inner object.");

                // A null proxy stream yields a null AudioStream rather than an exception.
                AudioStreamImpl* pProxyStream = this.GetProxyStream();
                if (pProxyStream != null)
                    return Module1.wrapObject((cyvevio.audio.IAudioStream*)((byte*)pProxyStream + 4));

                return null;
            }
        }

        /// <summary>
        /// Each explicit Clone implementation delegates to the same clone(), so AudioInput and
        /// AudioFile callers each get their own interface type back.
        /// </summary>
        AudioInput AudioInput.Clone()
        {
            return this.clone();
        }


        AudioFile AudioFile.Clone()
        {
            return this.clone();
        }

        public void* GetPointer()
        {
            return m_pUnmanaged;
        }
    }

    unsafe class AudioInputListClass : AudioInputList, AudioFileList
    {
        private cyvevio.burner.IAudioInputListRef* m_pUnmanaged;

        public AudioInputListClass(cyvevio.burner.IAudioInputListRef* pUnmanaged)
        {
            this.m_pUnmanaged = pUnmanaged;
        }

        public void* GetPointer()
        {
            return m_pUnmanaged;
        }
    }

    unsafe partial class AudioOutputClass : DisposableClass, AudioOutput
    {
        private cyvevio.burner.IAudioOutput* m_pUnmanaged;

        private bool _disposable;

        public AudioOutputClass(cyvevio.burner.IAudioOutput* pUnmanaged, bool disposable)
        {
            this.m_pUnmanaged = pUnmanaged;
            this._disposable = disposable;
        }

        public override bool Equals(object obj)
        {
            if (this.m_pUnmanaged == null)
                throw new InvalidOperationException("Invalid inner object.");

            if (obj != null && this.GetType() == obj.GetType())
                return this.GetPointer() == ((AudioOutputClass)obj).GetPointer();

            return false;
        }

        public override int GetHashCode()
        {
            if (this.m_pUnmanaged == null)
                throw new InvalidOperationException("Invalid inner object.");

            return ((long)this.GetPointer()).GetHashCode();
        }

        public virtual AudioStream AudioStream
        {
            get
            {
                if (this.m_pUnmanaged == null)
                    throw new InvalidOperationException("Invalid inner object.");

                // Same proxy lookup and 4-byte offset as AudioInputClass.AudioStream.
                AudioStreamImpl* pProxyStream = this.GetProxyStream();
                if (pProxyStream != null)
                    return Module1.wrapObject((cyvevio.audio.IAudioStream*)((byte*)pProxyStream + 4));

                return null;
            }
        }



        public void* GetPointer()
        {
            return m_pUnmanaged;
        }
    }

    unsafe class AudioPluginInfoClass : DisposableClass, AudioPluginInfo
    {
        private cyvevio.burner.IAudioPluginInfo* _pUnmanaged;

        private bool _disposable;

        public AudioPluginInfoClass(cyvevio.burner.IAudioPluginInfo* pUnmanaged, bool disposable)
        {
            this._pUnmanaged = pUnmanaged;
            this._disposable = disposable;
        }

        public void* GetPointer()
        {
            return _pUnmanaged;
        }

        /// <summary>
        /// Same pointer-identity equality as AudioFormatClass, applied to plugin info wrappers.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (_pUnmanaged == null)
                throw new InvalidOperationException("Invalid inner object.");

            if (obj != null && GetType() == obj.GetType())
                return this.GetPointer() == ((AudioPluginInfoClass)obj).GetPointer();

            return false;
        }

        public override int GetHashCode()
        {
            if (_pUnmanaged == null)
                throw new InvalidOperationException("Invalid inner object.");

            return ((long)this.GetPointer()).GetHashCode();
        }
    }

    /// <summary>
    /// Holds the native BD version list pointer and exposes it through GetPointer.
    /// </summary>
    unsafe class BDVersionListClass : BDVersionList
    {
        private cyvevio.burner.IBDVersionListRef* m_pUnmanaged;

        public BDVersionListClass(cyvevio.burner.IBDVersionListRef* pUnmanaged)
        {
            this.m_pUnmanaged = pUnmanaged;
        }

        public void* GetPointer()
        {
            return m_pUnmanaged;
        }
    }

    /// <summary>
    /// Holds the native pointer for one BD version entry.
    /// </summary>
    unsafe class BDVersionClass : BDVersion
    {
        private cyvevio.burner.IBDVersionRef* m_pUnmanaged;

        public BDVersionClass(cyvevio.burner.IBDVersionRef* pUnmanaged)
        {
            this.m_pUnmanaged = pUnmanaged;
        }

        public void* GetPointer()
        {
            return m_pUnmanaged;
        }
    }

    /// <summary>
    /// Holds the native CD index list pointer.
    /// </summary>
    unsafe class CDIndexListClass : CDIndexList
    {
        private cyvevio.burner.ICDIndexListRef* m_pUnmanaged;

        public CDIndexListClass(cyvevio.burner.ICDIndexListRef* pUnmanaged)
        {
            this.m_pUnmanaged = pUnmanaged;
        }

        public void* GetPointer()
        {
            return m_pUnmanaged;
        }
    }

    /// <summary>
    /// Holds the native CD mode list pointer.
    /// </summary>
    unsafe class CDModeListClass : CDModeList
    {
        private cyvevio.burner.ICDModeListRef* m_pUnmanaged;

        public CDModeListClass(cyvevio.burner.ICDModeListRef* pUnmanaged)
        {
            this.m_pUnmanaged = pUnmanaged;
        }

        public void* GetPointer()
        {
            return m_pUnmanaged;
        }
    }

    /// <summary>
    /// Holds the native CD track list pointer.
    /// </summary>
    unsafe class CDTrackListClass : CDTrackList
    {
        private cyvevio.burner.ICDTrackListRef* m_pUnmanaged;

        public CDTrackListClass(cyvevio.burner.ICDTrackListRef* pUnmanaged)
        {
            this.m_pUnmanaged = pUnmanaged;
        }

        public void* GetPointer()
        {
            return m_pUnmanaged;
        }
    }

    /// <summary>
    /// Carries the provider and key it was built with; LicenseKey returns the key unchanged.
    /// </summary>
    class HardKeyLicense : License
    {
        protected HardKeyLicenseProvider m_provider;
        protected string m_key;

        public HardKeyLicense(HardKeyLicenseProvider provider, string key)
        {
            this.m_provider = provider;
            this.m_key = key;
        }

        public override string LicenseKey
        {
            get
            {
                return this.m_key;
            }
        }

        // License
        public override void Dispose()
        {
        }
    }

    public class HardKeyLicenseProvider : LicenseProvider
    {
        // HardKeyLicenseProvider
        public HardKeyLicenseProvider()
        {
        }

        /// <summary>
        /// Accepts a key of the form "name|company|code". For example, "N|C|K" becomes
        /// VerifyLicense("N", "C", "K"). A null key or fewer than three fields returns false, and
        /// any fields after the third are ignored. The type argument is not used.
        /// </summary>
        public virtual bool IsKeyValid(string key, Type type)
        {
            if (null == key)
                return false;
            char[] separators = { '|' };
            
            String[] parts = key.Split(separators);
            if (parts.Length < 3)
                return false;

            return this.VerifyLicense(parts[0], parts[1], parts[2]);
        }

        /// <summary>
        /// Converts the three strings to unmanaged ANSI copies, asks the native check, then frees
        /// all three before returning.
        /// </summary>
        public unsafe bool VerifyLicense(String sRegName, String sRegCompany, String sRegCode)
        {
            // Convert data into a format readable by the native code layer.
            sbyte* pszCustomerName;
            sbyte* pszSerial;
            sbyte* pszCompanyName;

            pszCustomerName = GetUnmanagedString(sRegName);
            pszSerial = GetUnmanagedString(sRegCode);
            pszCompanyName = GetUnmanagedString(sRegCompany);

            // The native call takes name, serial and company in that order, which differs from
            // this method's parameter order of name, company and code.
            bool result = Module1.HKIsRegistered(pszCustomerName, pszSerial, pszCompanyName);

            // Clean up.
            FreeUnmanagedString(pszCustomerName);
            FreeUnmanagedString(pszSerial);
            FreeUnmanagedString(pszCompanyName);

            // Return result.
            return result;
        }

        // This method creates a null terminated ANSI string in unmanaged memory.
        // You must call FreeUnmanagedString to release the memory allocated by this method.
        public unsafe sbyte* GetUnmanagedString(String s)
        {
            // Returns null if the conversion throws ArgumentException or OutOfMemoryException.
            // Debug.Assert reports those failures only in debug builds.
            IntPtr intPtr;
            sbyte* pnszValue = null;
            try
            {
                // StringToHGlobalAnsi allocates a null-terminated ANSI copy on the global heap, so
                // the memory must be released with FreeUnmanagedString.
                intPtr = Marshal.StringToHGlobalAnsi(s);
                pnszValue = (sbyte*)intPtr.ToPointer();
            }
            catch (ArgumentException)
            {
                System.Diagnostics.Debug.Assert(false);
            }
            catch (OutOfMemoryException)
            {
                System.Diagnostics.Debug.Assert(false);
            }
            return pnszValue;
        }

        public unsafe void FreeUnmanagedString(sbyte* pszString)
        {
            // Wraps the raw pointer in an IntPtr and releases it with Marshal.FreeHGlobal, the
            // matching release for StringToHGlobalAnsi.
            IntPtr intPtr = new IntPtr(pszString);
            Marshal.FreeHGlobal(intPtr);
        }
    }

    /// <summary>
    /// LicenseManager uses this attribute to find the provider that validates HpcdeLicense.
    /// </summary>
    [LicenseProvider(typeof(SolteLin.Burner.HardKeyLicenseProvider))]
    class HpcdeLicense : IDisposable
    {
        private bool bValidLicense;

        public HpcdeLicense()
        {
            // When LicenseManager rejects the type, the about form is shown first and the object
            // is then marked invalid; construction still completes either way.
            if (LicenseManager.IsValid(typeof(HpcdeLicense)) == false)
            {
                Module1.ShowAboutForm();
                bValidLicense = false;
            }
            else
                bValidLicense = true;
        }

        /// <summary>
        /// Reports the result recorded by the constructor; it does not check the license again.
        /// </summary>
        public bool IsLicenseValid()
        {
            return bValidLicense;
        }

        // IDisposable
        public virtual void Dispose()
        {
            // Only suppresses finalization; no other resources are released here.
            GC.SuppressFinalize(this);
        }
    }

    unsafe partial class DataFileClass : DisposableClass, DataFile
    {
        private cyvevio.burner.IDataFile* m_pUnmanaged;

        private bool _disposable;

        /// <summary>
        /// The native stream pointer starts as null in the constructor.
        /// </summary>
        private cyvevio.burner.IDataStream15* m_pUnmanagedStream;
        private GCHandle m_gchStreamContext;

        public DataFileClass(cyvevio.burner.IDataFile* pUnmanaged, bool disposable)
        {
            this.m_pUnmanaged = pUnmanaged;
            this.m_pUnmanagedStream = null;
            this._disposable = disposable;
        }

        /// <summary>
        /// Same pointer-identity equality and null-pointer exception as the audio wrappers.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this.m_pUnmanaged == null)
                throw new InvalidOperationException("Invalid inner object.");

            if (obj != null && this.GetType() == obj.GetType())
                return this.GetPointer() == ((DataFileClass)obj).GetPointer();

            return false;
        }

        public override int GetHashCode()
        {
            if (this.m_pUnmanaged == null)
                throw new InvalidOperationException("Invalid inner object.");

            return ((long)this.GetPointer()).GetHashCode();
        }

        /// <summary>
        /// Passes false as the second argument of Find.
        /// </summary>
        public virtual DataFile Find(string relativePath)
        {
            return this.Find(relativePath, false);
        }



        public void* GetPointer()
        {
            return m_pUnmanaged;
        }
    }

    unsafe class UdfFilePropsClass : UdfFileProps
    {
        private cyvevio.burner.IUdfFilePropsRef* m_pUnmanaged;

        public UdfFilePropsClass(cyvevio.burner.IUdfFilePropsRef* pUnmanaged)
        {
            this.m_pUnmanaged = pUnmanaged;
        }

        public void* GetPointer()
        {
            return m_pUnmanaged;
        }
    }

    unsafe class DataFileListClass : DataFileList
    {
        private cyvevio.burner.IDataFileListRef* m_pUnmanaged;

        public DataFileListClass(cyvevio.burner.IDataFileListRef* pUnmanaged)
        {
            this.m_pUnmanaged = pUnmanaged;
        }

        public void* GetPointer()
        {
            return m_pUnmanaged;
        }
    }

    /// <summary>
    /// Stores the native media-info pointer; this class does not expose a GetPointer method.
    /// </summary>
    unsafe class DVDPlusMediaInfoClass : DVDPlusMediaInfo
    {
        private cyvevio.burner.IDVDPlusMediaInfoXX* m_pUnmanaged;

        public DVDPlusMediaInfoClass(cyvevio.burner.IDVDPlusMediaInfoXX* pUnmanaged)
        {
            this.m_pUnmanaged = pUnmanaged;
        }
    }

    unsafe class DVDMinusMediaInfoClass : DVDMinusMediaInfo
    {
        /// <summary>
        /// ManufacturerID3 returns this array reference directly, so callers share it with the
        /// object.
        /// </summary>
        private byte[] m_pManufacturerID3;
        private cyvevio.burner.IDVDMinusMediaInfoXX* m_pUnmanaged;

        public virtual byte[] ManufacturerID3
        {
            get
            {
                return m_pManufacturerID3;
            }
        }
    }

    unsafe partial class CDSectorClass : DisposableClass, CDSector, BlockEncoder
    {
        /// <summary>
        /// Native sector pointer given to the constructor, stored without a check.
        /// </summary>
        private cyvevio.burner.ICDSector* m_pBlockEncoder;

        public CDSectorClass(cyvevio.burner.ICDSector* pBlockEncoder)
        {
            this.m_pBlockEncoder = pBlockEncoder;
        }

        /// <summary>
        /// Passes 2448 as the second argument, with the caller's block data, to the two-argument
        /// overload.
        /// </summary>
        public virtual TrackType GetTrackType(byte[] blockData)
        {
            return this.GetTrackType(blockData, 2448);
        }
    }
}
