/*
 * Wraps a native disc-copy object for managed callers. The short CreateImageFromCD,
 * WriteImageToCD, CopyCD, CopyDVD and CopyBD overloads forward to longer overloads with fixed
 * default arguments. Four events (progress, status, track status and continue-copy) are raised
 * through public Raise methods from the DiscCopyEventRaiser interface, and each calls a protected
 * raise_ method that invokes a local copy of the delegate. Subscriptions are changed only inside
 * synchronized add and remove accessors. Destroy runs the finalizer path at once and tells the GC
 * not to run it again.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using cyvevio.burner;


namespace SolteLin.Burner
{
    // DiscCopy
    internal partial class DiscCopyClass : DisposableClass, DiscCopy, DiscCopyEventRaiser
    {
        #region Unmanaged member declarations
        
        unsafe private IDiscCopy * m_pDiscCopy = null;
		unsafe private IDiscCopyCallbackImpl * m_pCallback = null;
        
        #endregion

        #region Public impl

        /// <summary>
        /// U1 marshals the bool result as a single byte for native callers, and the same attribute
        /// appears on every bool member here.
        /// </summary>
        [ return:MarshalAs( UnmanagedType.U1 ) ]
        public virtual bool CreateImageFromCD( string imageFile, Device sourceDevice)
        {
		    // Sets the read method to CdFullRaw and forwards to the three-argument overload.
		    return CreateImageFromCD(imageFile, sourceDevice, CDCopyReadMethod.CdFullRaw );
		}
		
		[ return:MarshalAs( UnmanagedType.U1 ) ]
        public virtual bool WriteImageToCD( Device destinationDevice, string imageFile)
        {
		    return WriteImageToCD(destinationDevice, imageFile, CDCopyWriteMethod.CdFullRaw );
		}
		
		[ return:MarshalAs( UnmanagedType.U1 ) ]
        public virtual bool CopyCD( Device destinationDevice, Device sourceDevice)
        {
		    // Both the read method and the write method default to CdFullRaw, and the third
		    // argument is fixed to true.
		    return CopyCD(destinationDevice, sourceDevice, true, CDCopyReadMethod.CdFullRaw, CDCopyWriteMethod.CdFullRaw );
		}		
		
		[ return:MarshalAs( UnmanagedType.U1 ) ]
        public virtual bool CopyDVD( Device destinationDevice, Device sourceDevice)
        {
		    return CopyDVD(destinationDevice, sourceDevice, true);
		}
		
		[ return:MarshalAs( UnmanagedType.U1 ) ]
        public virtual bool CopyBD( Device destinationDevice, Device sourceDevice)
        {
		    return CopyBD(destinationDevice, sourceDevice, true);
		}
	

        public virtual void RaiseProgress(DiscCopy_ProgressEventArgs pArgs)
        {
            // The null test skips the call when nobody has subscribed. raise_OnProgress then reads
            // the field again into a local, so a handler removed between the two reads cannot
            // cause a null invocation.
            if (null != this._onProgress)
            {
                raise_OnProgress(this, pArgs);
            }
        }

        // 내부에서 특별한 로직이 있으면 (ex. DataDiscImpl::Burn) 멤버 이름을 바꾸고
        // 해당되는 순수 가상 멤버를 코딩해 준다.
        public virtual void RaiseStatus(DiscCopy_StatusEventArgs pArgs)
        {
            if (null != this._onStatus)
            {
                raise_OnStatus(this, pArgs);
            }
        }

        [ return:MarshalAs( UnmanagedType.U1 ) ]
        public virtual bool RaiseContinueCopy(System.EventArgs pArgs)
        {
            // With no subscriber, the copy is told to continue (true). Otherwise the answer comes
            // from the delegate, and a multicast delegate returns the last handler's result: if
            // handlers return true and then false, the copy gets false.
            if (null != this._onContinueCopy)
            {
                return raise_OnContinueCopy(this, pArgs);
            }
            return true;
        }

        public virtual void RaiseTrackStatus(DiscCopy_TrackStatusEventArgs pArgs)
        {
            if (null != this._onTrackStatus)
            {
                raise_OnTrackStatus(this, pArgs);
            }
        }	

        #endregion

        #region 이벤트 처리

        // 이벤트 처리시 병렬 프로그램에서도 정상적으로 처리될 수 있도록
        // [MethodImpl(MethodImplOptions.Synchronized)] 이 필요함
        private DiscCopy_ContinueCopyEventHandler _onContinueCopy;
        public virtual event DiscCopy_ContinueCopyEventHandler OnContinueCopy
        {
            // Synchronized locks this instance for the whole accessor, so concurrent add and
            // remove calls cannot lose an update. Adding the same handler twice lists it twice,
            // and Remove takes out only its last occurrence.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _onContinueCopy = (DiscCopy_ContinueCopyEventHandler)Delegate.Combine(_onContinueCopy, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _onContinueCopy = (DiscCopy_ContinueCopyEventHandler)Delegate.Remove(_onContinueCopy, value); }
        }
        [ return:MarshalAs( UnmanagedType.U1 ) ]
        protected virtual bool raise_OnContinueCopy(Object i1, System.EventArgs i2)
        {
            // Reading the field into a local first means a concurrent remove cannot make it null
            // between the test and the call.
            DiscCopy_ContinueCopyEventHandler temp = _onContinueCopy;
            if (null != temp)
                return temp(i1, i2);

            // This is reached only if no handler is attached at the moment of the read.
            // RaiseContinueCopy already returns true for the empty case, so false comes back here
            // only when the last handler was removed between its check and this read.
            return false;
        }

        // 이벤트 처리시 병렬 프로그램에서도 정상적으로 처리될 수 있도록
        // [MethodImpl(MethodImplOptions.Synchronized)] 이 필요함
        private DiscCopy_ProgressEventHandler _onProgress;
        public virtual event DiscCopy_ProgressEventHandler OnProgress
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _onProgress = (DiscCopy_ProgressEventHandler)Delegate.Combine(_onProgress, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _onProgress = (DiscCopy_ProgressEventHandler)Delegate.Remove(_onProgress, value); }
        }
        protected virtual void raise_OnProgress(object i1, DiscCopy_ProgressEventArgs i2)
        {
                DiscCopy_ProgressEventHandler temp = _onProgress;
                if (null != temp)
                    temp(i1, i2);
        }

        // 이벤트 처리시 병렬 프로그램에서도 정상적으로 처리될 수 있도록
        // [MethodImpl(MethodImplOptions.Synchronized)] 이 필요함
        private DiscCopy_StatusEventHandler _onStatus;
        public virtual event DiscCopy_StatusEventHandler OnStatus
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _onStatus = (DiscCopy_StatusEventHandler)Delegate.Combine(_onStatus, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _onStatus = (DiscCopy_StatusEventHandler)Delegate.Remove(_onStatus, value); }
        }
        protected virtual void raise_OnStatus(object i1, DiscCopy_StatusEventArgs i2)
        {
                DiscCopy_StatusEventHandler temp = _onStatus;
                if (null != temp)
                    temp(i1, i2);
        }

        // 이벤트 처리시 병렬 프로그램에서도 정상적으로 처리될 수 있도록
        // [MethodImpl(MethodImplOptions.Synchronized)] 이 필요함
        private DiscCopy_TrackStatusEventHandler _onTrackStatus;
        public virtual event DiscCopy_TrackStatusEventHandler OnTrackStatus
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _onTrackStatus = (DiscCopy_TrackStatusEventHandler)Delegate.Combine(_onTrackStatus, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _onTrackStatus = (DiscCopy_TrackStatusEventHandler)Delegate.Remove(_onTrackStatus, value); }
        }
        protected virtual void raise_OnTrackStatus(object i1, DiscCopy_TrackStatusEventArgs i2)
        {
            DiscCopy_TrackStatusEventHandler temp = _onTrackStatus;
            if (null != temp)
                temp(i1, i2);
        }      

        #endregion

        #region Destructor

        // IDiscCopy 는 IUnknown이고, 가상함수가 많으므로 무조건 Dispose함수를 호출하도록 한다.
        // 단순히 Destructor에 의존할 경우, 닷넷에서 실제 Destructor (Finalize)가 호출되는
        // 시점을 알 수 없으므로 제대로 리소스가 할당 해제되지 않을 가능성이 있다.
        public void  Destroy()
        {
            // 이럴 경우 Pair 없게 되므로 GC가 추가 Finalize를 하지 않게 해준다.
            GC.SuppressFinalize(this);

            // 가상함수 호출하므로 다른 리소스를 잡기전에 Release한다.
            typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
        }
    
        #endregion
    }
}
