using System;
using System.Reflection;
using System.Runtime.CompilerServices;

using cyvevio.burner;


namespace SolteLin.Burner
{
    // SpeedDescRef도 IUnknown	이기는 하나 가상함수 갯수가 극히 적고 한 DLL내에서만
    // 사용되므로  COM의 의미를 따르지 않고 Unencapsulated Handle형태로 사용됨
    internal class SpeedDescriptorClass : SpeedDescriptor
    {
        unsafe private ISpeedDescRef* m_pUnmanaged = null;

        public unsafe SpeedDescriptorClass(ISpeedDescRef* pUnmanaged )
        {
            this.m_pUnmanaged = pUnmanaged;
        }

        public unsafe void* GetPointer()
        {
            return this.m_pUnmanaged;
        }

        #region Destructor

        public void Destroy()
        {
            GC.SuppressFinalize(this);
            // 가상함수 호출하므로 다른 리소스를 잡기전에 Release한다.
            // 단 실제 요소는 GC가 관리될 요소도 아니고 GC에게 의존하는 것은 위험
            // Finalize는 한번만 호출되므로 목적한 방식으로 제대로 호출되지 않을
            // 가능성이 있어 강제로 한번만 체크하도록 함
            typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
        }
        #endregion

    }
}
