/*
 * Keeps a process-wide stack of cleanup handlers and runs them when the AppDomain unloads or the
 * process exits. One static instance is created with the class, and its constructor subscribes a
 * single method to both events. AddHandler pushes and the unload method enumerates under the same
 * lock, so registration and execution never interleave.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Threading;
namespace ModuleSupport
{
    /// <summary>Runs the registered handlers when the AppDomain unloads or the process exits.</summary>
    internal class ModuleUninitializer : Stack
    {
        static Object @lock = new Object();

        /// <summary>Singleton instance of this stack, which is the unloader of any initialized modules.</summary>
        internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        /// <summary>Adds the Singleton of this stack as a handler of AppDomain's DomainUnload event.</summary>
        [System.Security.SecuritySafeCritical]
        private ModuleUninitializer(){
            // The same delegate serves both events and the stack is never popped, so each handler
            // runs once per event actually raised.
            EventHandler unloadEvent = SingletonDomainUnload;
            AppDomain.CurrentDomain.DomainUnload += unloadEvent;
            AppDomain.CurrentDomain.ProcessExit += unloadEvent;
        }
        
        [System.Security.SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool theLock = false;
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref theLock);

                // Prepares the handler ahead of time so that no JIT work is needed when it runs
                // during unload.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (theLock)
                    Monitor.Exit(@lock);
            }
        }

        [PrePrepareMethod]
        [System.Security.SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool theLock = false;
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref theLock);

                var enumerator = this.GetEnumerator();
                try
                {
                    // The stack enumerates from the top, so handlers run in reverse order of
                    // registration: A, B, C run as C, B, A. A throwing handler ends the loop, but
                    // the finally blocks still release the lock.
                    while (enumerator.MoveNext())
                        ((EventHandler)enumerator.Current)(source, arguments);
                }
                finally
                {
                    IDisposable disposeEnumerator = enumerator as IDisposable;
                    if (null != disposeEnumerator)
                        disposeEnumerator.Dispose();
                }
            }
            finally
            {
                if (theLock)
                    Monitor.Exit(@lock);
            }
        }
    }
}
