using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using cyvevio.burner;


namespace SolteLin.Burner
{
    // DataDisc
    internal partial class DataDiscClass : DisposableClass, DataDisc, DiscEventRaiser
    {
        #region Public impl

        // 내부에서 특별한 로직이 있으면 (ex. DataDiscImpl::Burn) 멤버 이름을 바꾸고
        // 해당되는 순수 가상 멤버를 코딩해 준다.
        public virtual void RaiseProgress(DataDisc_ProgressEventArgs pArgs)
        {
            // Skips building the raise call when no subscriber is attached; raise_OnProgress
            // checks again on its own copy.
            if (null != this._onProgress)
            {
                raise_OnProgress(this, pArgs);
            }
        }

        // 내부에서 특별한 로직이 있으면 (ex. DataDiscImpl::Burn) 멤버 이름을 바꾸고
        // 해당되는 순수 가상 멤버를 코딩해 준다.
        public virtual void RaiseStatus(DataDisc_StatusEventArgs pArgs)
        {
            if (null != this._onStatus)
            {
                raise_OnStatus(this, pArgs);
            }
        }

        // 내부에서 특별한 로직이 있으면 (ex. DataDiscImpl::Burn) 멤버 이름을 바꾸고
        // 해당되는 순수 가상 멤버를 코딩해 준다.
        public virtual void RaiseFileStatus(DataDisc_FileStatusEventArgs pArgs)
        {
            if (null != this._onFileStatus)
            {
                raise_OnFileStatus(this, pArgs);
            }
        }

        // 내부에서 특별한 로직이 있으면 (ex. DataDiscImpl::Burn) 멤버 이름을 바꾸고
        // 해당되는 순수 가상 멤버를 코딩해 준다.
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool RaiseContinueBurn(System.EventArgs pArgs)
        {
            // With no ContinueBurn subscriber the burn goes on (true); raise_OnContinueBurn alone
            // would return false when the list is empty.
            if (null != this._onContinueBurn)
            {
                return raise_OnContinueBurn(this, pArgs);
            }
            return true;
        }

		///<summary>Descend hierarchical file-tree and write buffered image to media.</summary> 
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool WriteToDisc()
		{
			// The parameterless overloads all pass false as the extra flag to the full overload.
			return WriteToDisc(false);
		}
		

		///<summary>image to CD or DVD.</summary> 
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool WriteImageToDisc( string sImageFile)
		{
			return WriteImageToDisc(sImageFile, false);
		}
		
		
		///<summary>Descend hierarchical file-tree and write current buffered image to user DataStream.</summary> 
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool WriteImageToDiscEx(DataStream pStream, object Context)
		{
			return WriteImageToDiscEx(pStream, Context, false);
		}

		
		// 일반적으로 Circular Reference가 발생할 위험이 있는 상황에서 사용됨.
        // 일반 handle의 경우 이 함수를 구현할 필요가 없다.		
		public unsafe void*	GetPointer()
		{
		    return this.m_pDataDisc;	
		}

        #endregion
		#region Public properties
		
		/// <summary>
		/// Alternate spelling that only forwards to CloseDisc in both directions.
		/// </summary>
		public virtual bool CloseDisk
		{
			[param:MarshalAs( UnmanagedType.U1 )]
		    set
		    {
			    CloseDisc = value;
		    }
			
			[ return:MarshalAs( UnmanagedType.U1 ) ]
		    get
		    {
			    return CloseDisc;
		    }
		}

        #endregion

        #region 이벤트 처리

        // 이벤트 처리시 병렬 프로그램에서도 정상적으로 처리될 수 있도록 
        // [MethodImpl(MethodImplOptions.Synchronized)] 이 필요함
        private DataDisc_ProgressEventHandler _onProgress;
        public virtual event DataDisc_ProgressEventHandler OnProgress
        {
            // Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls
            // cannot lose a delegate in Combine or Remove.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _onProgress = (DataDisc_ProgressEventHandler)Delegate.Combine(_onProgress, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _onProgress = (DataDisc_ProgressEventHandler)Delegate.Remove(_onProgress, value); }
        }

        protected virtual void raise_OnProgress(Object i1, DataDisc_ProgressEventArgs i2)
        {
            // Copy to a local first so an unsubscribe on another thread between the null check and
            // the call cannot leave a null delegate.
            DataDisc_ProgressEventHandler temp = _onProgress;
            if (null != temp)
                temp(i1, i2);
        }

        // 이벤트 처리시 병렬 프로그램에서도 정상적으로 처리될 수 있도록
        // [MethodImpl(MethodImplOptions.Synchronized)] 이 필요함
        private DataDisc_StatusEventHandler _onStatus;
        public virtual event DataDisc_StatusEventHandler OnStatus
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _onStatus = (DataDisc_StatusEventHandler)Delegate.Combine(_onStatus, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _onStatus = (DataDisc_StatusEventHandler)Delegate.Remove(_onStatus, value); }
        }

        protected virtual void raise_OnStatus(Object i1, DataDisc_StatusEventArgs i2)
        {
            DataDisc_StatusEventHandler temp = _onStatus;
            if (null != temp)
                temp(i1, i2);
        }

        // 이벤트 처리시 병렬 프로그램에서도 정상적으로 처리될 수 있도록
        // [MethodImpl(MethodImplOptions.Synchronized)] 이 필요함
        private DataDisc_FileStatusEventHandler _onFileStatus;
        public virtual event DataDisc_FileStatusEventHandler OnFileStatus
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _onFileStatus = (DataDisc_FileStatusEventHandler)Delegate.Combine(_onFileStatus, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _onFileStatus = (DataDisc_FileStatusEventHandler)Delegate.Remove(_onFileStatus, value); }
        }

        protected virtual void raise_OnFileStatus(Object i1, DataDisc_FileStatusEventArgs i2)
        {
            DataDisc_FileStatusEventHandler temp = _onFileStatus;
            if (null != temp)
                temp(i1, i2);
        }
		
		// 이벤트 처리시 병렬 프로그램에서도 정상적으로 처리될 수 있도록 
        // [MethodImpl(MethodImplOptions.Synchronized)] 이 필요함
        private DataDisc_ContinueBurnEventHandler _onContinueBurn;
        public virtual event DataDisc_ContinueBurnEventHandler OnContinueBurn
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _onContinueBurn = (DataDisc_ContinueBurnEventHandler)Delegate.Combine(_onContinueBurn, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _onContinueBurn = (DataDisc_ContinueBurnEventHandler)Delegate.Remove(_onContinueBurn, value); }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected virtual bool raise_OnContinueBurn(Object i1, System.EventArgs i2)
        {
            // With several subscribers, a multicast delegate returns only the last handler's
            // result.
            DataDisc_ContinueBurnEventHandler temp = _onContinueBurn;
            if (null != temp)
                return temp(i1, i2);

            // Returns false when empty, which is the opposite of the default in RaiseContinueBurn.
            return false;
        }
        #endregion

        #region Unmanaged member declarations

        /// <summary>
        /// Holds a managed Device reference next to the native pointers.
        /// </summary>
        private Device m_pDevice = null;
        unsafe private IDataDisc* m_pDataDisc = null;
		/// <summary>
		/// Native callback object that the engine uses to reach the Raise methods on this class.
		/// </summary>
		unsafe private IDataDiscCallback14Impl* m_pCallback11 = null;
        
		#endregion

        #region Destructor

        // IDataDisc 는 IUnknown이고, 가상함수가 많으므로 무조건 Dispose함수를 호출하도록 한다.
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
