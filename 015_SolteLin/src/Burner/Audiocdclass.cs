/*
 * Wraps a native audio CD object pointer and turns write and read notifications into .NET events.
 * The public Raise* methods, which make up the AudioEventRaiser side, check for a subscriber and
 * pass this as sender to the protected virtual raise_* methods. Those methods invoke a local copy
 * of the delegate. Progress and status events return nothing. The two continue queries return a
 * bool that decides whether the operation goes on, and the answer is true when nobody subscribes.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using cyvevio.burner;

namespace SolteLin.Burner
{
	internal class AudioCDClass : DisposableClass, AudioCD, AudioEventRaiser
    {
        private Device m_pDevice;
        unsafe private cyvevio.burner.IAudioCD* m_pAudioCD;
        unsafe private IAudioCDWriteCallbackImpl* m_pWriteCallback;
        unsafe private IAudioCDReadCallbackImpl* m_pReadCallback;

        #region Handlers

        public virtual event AudioCD_ProgressEventHandler OnProgress;

        public virtual event AudioCD_StatusEventHandler OnStatus;

        public virtual event AudioCD_TrackStatusEventHandler OnTrackStatus;

        /// <summary>
        /// Subscribers return false to stop the burn; with several handlers in the multicast
        /// delegate, only the last one's return value is used.
        /// </summary>
        public virtual event AudioCD_ContinueBurnEventHandler OnContinueBurn;

        public virtual event AudioCD_ProgressEventHandler OnReadProgress;

        public virtual event AudioCD_StatusEventHandler OnReadStatus;

        public virtual event AudioCD_ContinueBurnEventHandler OnContinueRead;

        protected virtual void raise_OnProgress(object sender, AudioCD_ProgressEventArgs e)
        {
            // Copying the delegate to a local means a handler removed on another thread after the
            // null check cannot leave a null to call.
            AudioCD_ProgressEventHandler handler = OnProgress;
            if (null != handler)
            {
                handler(sender, e);
            }
        }

        protected virtual void raise_OnStatus(object sender, AudioCD_StatusEventArgs e)
        {
            AudioCD_StatusEventHandler handler = OnStatus;
            if (null != handler)
            {
                handler(sender, e);
            }
        }

        protected virtual void raise_OnTrackStatus(object sender, AudioCD_TrackStatusEventArgs e)
        {
            AudioCD_TrackStatusEventHandler handler = OnTrackStatus;
            if (null != handler)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// U1 marshals the result as a one-byte boolean for native callers. With no subscriber this
        /// returns false, but RaiseContinueWrite never reaches it in that case and returns true
        /// instead.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected virtual bool raise_OnContinueBurn(object sender, System.EventArgs e)
        {
            AudioCD_ContinueBurnEventHandler handler = OnContinueBurn;
            if (null != handler)
            {
                return handler(sender, e);
            }
            return false;
        }

        protected virtual void raise_OnReadProgress(object sender, AudioCD_ProgressEventArgs e)
        {
            AudioCD_ProgressEventHandler handler = OnReadProgress;
            if (null != handler)
            {
                handler(sender, e);
            }
        }

        protected virtual void raise_OnReadStatus(object sender, AudioCD_StatusEventArgs e)
        {
            AudioCD_StatusEventHandler handler = OnReadStatus;
            if (null != handler)
            {
                handler(sender, e);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected virtual bool raise_OnContinueRead(object sender, System.EventArgs e)
        {
            AudioCD_ContinueBurnEventHandler handler = OnContinueRead;
            if (null != handler)
            {
                return handler(sender, e);
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Checks the event before calling so nothing runs when nobody listens; raise_OnProgress
        /// checks again on its own copy of the delegate.
        /// </summary>
        public virtual void RaiseWriteProgress(AudioCD_ProgressEventArgs pArgs)
        {
            if (null != OnProgress)
            {
                raise_OnProgress(this, pArgs);
            }
        }

        public virtual void RaiseWriteStatus(AudioCD_StatusEventArgs pArgs)
        {
            if (null != OnStatus)
            {
                raise_OnStatus(this, pArgs);
            }
        }

        public virtual void RaiseWriteTrackStatus(AudioCD_TrackStatusEventArgs pArgs)
        {
            if (null != OnTrackStatus)
            {
                raise_OnTrackStatus(this, pArgs);
            }
        }

		/// <summary>
		/// With no OnContinueBurn subscriber the burn is told to continue (true); with one, its
		/// answer decides, so a handler returning false stops it.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool RaiseContinueWrite(System.EventArgs pArgs)
        {
            if (null != OnContinueBurn)
            {
                return raise_OnContinueBurn(this, pArgs);
            }

            return true;
        }

        public virtual void RaiseReadProgress(AudioCD_ProgressEventArgs pArgs)
        {
            if (null != OnReadProgress)
            {
                raise_OnReadProgress(this, pArgs);
            }
        }

        public virtual void RaiseReadStatus(AudioCD_StatusEventArgs pArgs)
        {
            if (null != OnReadStatus)
            {
                raise_OnReadStatus(this, pArgs);
            }
        }

		/// <summary>
		/// Same rule as RaiseContinueWrite but for OnContinueRead: no subscriber means true, so
		/// reading goes on.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool RaiseContinueRead(System.EventArgs pArgs)
        {
            if (null != OnContinueRead)
            {
                return raise_OnContinueRead(this, pArgs);
            }
            return true;
        }

		/// <summary>
		/// Returns the raw native audio CD pointer, not the device held in m_pDevice.
		/// </summary>
		public unsafe void* GetPointer()
        {
            return (void*)m_pAudioCD;
        }
	}
}
