using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using cyvevio.burner;


namespace SolteLin.Burner
{
    // UdfExtent도 IUnknown	이기는 하나 가상함수 갯수가 극히 적고 한 DLL내에서만
    // 사용되므로  COM의 의미를 따르지 않고 Unencapsulated Handle형태로 사용됨
    internal class UdfExtentClass : DisposableClass, UdfExtent
    {
        /// <summary>
        /// Raw native interface pointer; it stays null until the constructor stores the value
        /// passed in, and Equals, GetHashCode and GetPointer all read it.
        /// </summary>
        unsafe private IUdfExtent*  m_pUnmanaged = null;
        bool _disposable;
        
        /// <summary>
        /// If anything in the try block throws, the finally calls Release so a half-built wrapper
        /// does not keep the native object.
        /// </summary>
        public unsafe UdfExtentClass(IUdfExtent* pUnmanaged , [MarshalAs(UnmanagedType.U1)] bool disposable)
        {
            bool success = false;
            try 
            {
                this.m_pUnmanaged = pUnmanaged;
                this._disposable = disposable;
                success = true;
            }
            finally 
            {
                if (!success)
                    Release();
            }
        }
		
        /// <summary>
        /// Two wrappers are equal only when they are the same runtime type and hold the same native
        /// pointer, so separate wrappers over one object compare equal.
        /// </summary>
        [return: MarshalAs( UnmanagedType.U1 )]
        public override unsafe bool  Equals(object obj)
        {
		    // Throws rather than comparing when this wrapper holds no pointer; a null argument or
		    // a different type just returns false.
		    if (this.m_pUnmanaged == null)
                throw new InvalidOperationException("Invalid inner object.");

            // 우선 Type이 같은가를 체크
            if (null != obj && this.GetType() == obj.GetType())
            {
                return  ((IntPtr)this.GetPointer() == (IntPtr)(obj as UdfExtentClass).GetPointer()) ? true : false;
            }
            return false;
		}

        /// <summary>
        /// Hashes the pointer as a 64-bit value so the result stays consistent with Equals on both
        /// 32-bit and 64-bit processes.
        /// </summary>
        public unsafe override int GetHashCode()
        {
            if (null == this.m_pUnmanaged)
                throw new InvalidOperationException("Invalid inner object.");

            // 고유한 값이므로 pUnmanaged포인터를 내부적으로 갖고 있으면 된다.
            return ((long)(IntPtr)this.GetPointer()).GetHashCode();
        }

        
        // 일반적으로 Circular Reference가 발생할 위험이 있는 상황에서 사용됨.
        // 일반 handle의 경우 이 함수를 구현할 필요가 없다.		
        public unsafe void*  GetPointer()
        {
            return this.m_pUnmanaged;
        }


        #region Destructor

        /// <summary>
        /// Runs Finalize at once through reflection after suppressing the GC's later call, so
        /// cleanup happens exactly once and at a known time.
        /// </summary>
        public  void  Destroy()
        {
            // 이럴 경우 Pair 없게 되므로 GC가 추가 Finalize를 하지 않게 해준다.
            GC.SuppressFinalize(this);

            // 가상함수 호출하므로 다른 리소스를 잡기전에 Release한다.
            typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
        }
        #endregion

		
		
	}
}
