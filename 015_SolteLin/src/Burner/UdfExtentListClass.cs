using System;
using System.Reflection;
using System.Runtime.CompilerServices;

using cyvevio.burner;


namespace SolteLin.Burner
{
    // UdfExtentList도 IUnknown	이기는 하나 ComPtr<>방식과 다르게
    // AddRef, Release 기능을 별도로 구현하지 않고 Encapsulation을 사용하지 않고
    // 함수 Export형태로 제공되므로 관리가 가능하다. 대신 COM의 약속을 따르지 않기 때문
    // COM형태의 Proxy로 일반 COM Class처럼 인식되어 RCW를 한번싸고 GC의 영향을
    // 받게 되는 모습을 피하기 위해 COM Class와 다른 방식으로 처리하고자 한다.
    internal class UdfExtentListClass : UdfExtentList
    {
        unsafe private IUdfExtentListRef* m_pUnmanaged = null;

        public unsafe UdfExtentListClass(IUdfExtentListRef* pUnmanaged )
        {
            m_pUnmanaged = pUnmanaged;
        }

        // 일반적으로 Circular Reference가 발생할 위험이 있는 상황에서 사용됨.
        // 일반 handle의 경우 이 함수를 구현할 필요가 없다.		
        public unsafe void* GetPointer()
        {
            return this.m_pUnmanaged;
        }

        #region Destructor

        // UdfExtentList는 _delete함수를 사용하지 않고 DLL에서 new/delete를 사용함.
        // 따라서 아래처럼 Destructor를 강제로 호출하는 방식은 문제가 없음.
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
