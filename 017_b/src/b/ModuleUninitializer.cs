using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

namespace b
{
    #pragma warning disable 1591

    /// <summary>
    /// Stack of handlers run once when the domain unloads or the process exits. Enumerating a Stack
    /// starts at the top, so the newest handler runs first.
    /// </summary>
    internal class ModuleUninitializer : Stack
    {
        #region Fields

        private static Object _lock = new Object();
        internal static ModuleUninitializer _ModuleUninitializer;

        #endregion

        #region Constructors

        /// <summary>
        /// Adds a delegate to the collection.
        /// </summary>
        /// <param name="handler">the delegate to add</param>
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            // This has to be atomic/synchronised, as a race condition between an enumerator reading
            // from the collection and the default constructor being called on another thread would cause
            // the sought-after delegate to not be called.
            bool enterLockSucceeded = false;

            try
            {
                // These ensure that finally will execute even in async exception scenarios.
                RuntimeHelpers.PrepareConstrainedRegions();
                // The ref flag records whether the lock was really taken, so finally releases it
                // only then.
                Monitor.Enter(_lock, ref enterLockSucceeded);
                // Prepares the handler ahead of time so that calling it during unload needs no
                // further preparation.
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (enterLockSucceeded)
                {
                    Monitor.Exit(_lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // One handler serves both events, because the default domain raises ProcessExit rather
            // than DomainUnload.
            EventHandler singletonDomainUnload = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += singletonDomainUnload;
            AppDomain.CurrentDomain.ProcessExit += singletonDomainUnload;
        }

        #endregion

        #region Methods

        [SecurityCritical]
        [PrePrepareMethod]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool enterLockSucceeded = false;
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(_lock, ref enterLockSucceeded);
                // Handlers run under the lock, so an AddHandler on another thread waits until they
                // finish.
                foreach (EventHandler item in this)
                    item(source, arguments);
            }
            finally
            {
                if (enterLockSucceeded)
                {
                    Monitor.Exit(_lock);
                }
            }
        }

        #endregion
    }

    #pragma warning restore 1591
}
