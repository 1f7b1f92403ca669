/*
 * Wraps the native engine pointer, keeps the process-wide license flag in Module1 and raises
 * device and media change events. SetLicenseInfo copies the three license strings to ANSI in
 * unmanaged memory and asks Module1.HKIsRegistered about them. It then frees the buffers and
 * stores the answer in Module1.g_licenseInfoValid. VerifyLicenseInfo falls back to HpcdeLicense
 * only while that flag is false. Notifications follow the same check-then-raise pattern as the
 * other event wrappers.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using cyvevio.burner;

namespace SolteLin.Burner
{
    internal class EngineClass : DisposableClass, Engine, EngineEventRaiser
    {
        public virtual event Engine_DeviceChangeEventHandler OnDeviceChange;

        public virtual event Engine_MediaChangeEventHandler OnMediaChange;

        unsafe private cyvevio.burner.IEngine* m_pUnmanaged;

        unsafe private IEngineCallbackImpl* m_pEngineCallback;

        unsafe public EngineClass(cyvevio.burner.IEngine* pEngine)
        {
            bool bSuccess = false;
            try
            {
                // Events and the callback pointer start null; no callback object is created here.
                OnDeviceChange = null;
                OnMediaChange = null;

                m_pUnmanaged = pEngine;
                m_pEngineCallback = null;

                bSuccess = true;
            }
            finally
            {
                if (!bSuccess)
                {
                    Dispose();
                }
            }
        }

		public virtual unsafe void SetLicenseInfo(string licenseName, string licenseCompany, string licenseKey)
        {
            sbyte* pName, pKey, pCompany;
            // Each string gets its own HGlobal block; the sbyte pointers are cast back to IntPtr
            // for FreeHGlobal below.
            IntPtr ptrName = Marshal.StringToHGlobalAnsi(licenseName);
            pName = (sbyte*)ptrName.ToPointer();
            IntPtr ptrKey = Marshal.StringToHGlobalAnsi(licenseKey);
            pKey = (sbyte*)ptrKey.ToPointer();
            IntPtr ptrCompany = Marshal.StringToHGlobalAnsi(licenseCompany);
            pCompany = (sbyte*)ptrCompany.ToPointer();

            bool bResult = Module1.HKIsRegistered(pName, pKey, pCompany);
            Marshal.FreeHGlobal((IntPtr)pName);
            Marshal.FreeHGlobal((IntPtr)pKey);
            Marshal.FreeHGlobal((IntPtr)pCompany);

            // Overwrites the shared flag, so a failed registration also turns an earlier valid
            // state to false.
            Module1.g_licenseInfoValid = bResult;
        }

        public virtual void RaiseDeviceChangeNotification(Engine_DeviceChangeEventArgs pArgs)
        {
            if (null != OnDeviceChange)
            {
                raise_OnDeviceChange(this, pArgs);
            }
        }

        public virtual void RaiseMediaChangeNotification(Engine_MediaChangeEventArgs pArgs)
        {
            if (null != OnMediaChange)
            {
                raise_OnMediaChange(this, pArgs);
            }
        }

        protected virtual void raise_OnDeviceChange(object sender, Engine_DeviceChangeEventArgs e)
        {
            // Local copy guards against the handler being removed between the null check and the
            // call.
            Engine_DeviceChangeEventHandler handler = OnDeviceChange;
            if (null != handler)
            {
                handler(sender, e);
            }
        }

        protected virtual void raise_OnMediaChange(object sender, Engine_MediaChangeEventArgs e)
        {
            Engine_MediaChangeEventHandler handler = OnMediaChange;
            if (null != handler)
            {
                handler(sender, e);
            }
        }

        unsafe public void* GetPointer()
        {
            return (void*)m_pUnmanaged;
        }

        /// <summary>
        /// Checks again only while the flag is false; once it is true, later calls skip the
        /// HpcdeLicense lookup.
        /// </summary>
        protected void VerifyLicenseInfo()
        {
            if (!Module1.g_licenseInfoValid)
            {
                HpcdeLicense licenseUtility = new HpcdeLicense();
                Module1.g_licenseInfoValid = licenseUtility.IsLicenseValid();
                licenseUtility.Dispose();
            }
        }
    }
}
