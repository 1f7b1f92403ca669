using System;
using System.Reflection;

using cyvevio.burner;


namespace SolteLin.Burner
{
    // BlockDevice
    internal class BlockDeviceClass : DisposableClass, BlockDevice
    {
        #region Unmanaged member declarations

        /// <summary>
        /// Managed Device reference kept beside the native pointer.
        /// </summary>
        private Device m_pDevice = null;
        unsafe private IBlockDevice* m_pBlockDevice = null;
        
		#endregion

        /// <summary>
        /// The pointer is stored without a null check; on failure the finally calls Release.
        /// </summary>
        public unsafe BlockDeviceClass( IBlockDevice* pBlockDevice)
        {
            bool success = false;
            try 
            {
                this.m_pBlockDevice = pBlockDevice;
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
		    return this.m_pBlockDevice;	
		}

        #region Destructor

        // IBlockDevice 는 IUnknown이고, Release가 꼭 필요하기 때문에 Dispose가 아닌 Finalize를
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
