using System;
using System.Reflection;

using cyvevio.burner;


namespace SolteLin.Burner
{
    // CprmDevice
    internal class CprmDeviceClass : DisposableClass, CprmDevice
    {
        #region Unmanaged member declarations

        unsafe private ICprmDevice* m_pCprmDevice = null;
        
		#endregion

        /// <summary>
        /// The pointer is stored without a null check; on failure the finally calls Release.
        /// </summary>
        public unsafe CprmDeviceClass(ICprmDevice* pCprmDevice)
        {
            bool success = false;
            try 
            {
                this.m_pCprmDevice = pCprmDevice;
                success = true;
            }
            finally 
            {
                if (!success)
                    Release();
            }
        }
		
		// 일반적으로 Circular Reference가 발생할 위험이 있는 상황에서 사용됨.
        // 일반 handle의 경우 이 함수를 구현할 필요가 없다.		
		public unsafe void*	GetPointer()
		{
		    return this.m_pCprmDevice;	
		}

        #region Destructor

        // ICprmDevice 는 IUnknown이고, Release가 꼭 필요하기 때문에 Dispose가 아닌 Finalize를
        // 강제 호출해 준다.
        public void Destroy()
        {
            // 이럴 경우 Pair 없게 되므로 GC가 추가 Finalize를 하지 않게 해준다.
            GC.SuppressFinalize(this);

            // 가상함수 호출하므로 다른 리소스를 잡기전에 Release한다.
            typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
        }
    
        #endregion
		
	}
}
