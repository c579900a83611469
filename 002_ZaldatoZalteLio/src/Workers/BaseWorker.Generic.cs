/*
 * Gives each worker type T one shared instance through Instance, created on first read.
 */
using System;

namespace Zaldato.ZalteLio.Workers
{
    public abstract class BaseWorker<T> : BaseWorker where T : BaseWorker<T>
    {
        #region Static
        private static object lockInstance = new object();
        private static T instance = null;
        #endregion

        /// <summary>
        /// The one worker of this type; ZalteLioManager.GetWorker starts it.
        /// </summary>
        internal static T Instance
        {
            get
            {
                lock (lockInstance)
                {
                    // Creation happens inside the lock so that concurrent first reads build only
                    // one T; passing true lets Activator use a non-public constructor.
                    return instance ?? (instance = (T)Activator.CreateInstance(typeof(T), true));
                }
            }
        }
    }
}
