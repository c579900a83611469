using Zaldato.ZalteLio.Modules;

namespace Zaldato.ZalteLio.Workers
{
    public abstract class BaseWorker
    {
        /// <summary>
        /// This flag is private, so derived workers cannot read it directly.
        /// </summary>
        private bool IsRunning = false;

        /// <summary>
        /// Started and stopped by ZalteLioManager; a second start or stop does nothing.
        /// </summary>
        internal void Start()
        {
            lock (this)
            {
                if (IsRunning) return;
                IsRunning = true;
                OnStart();
            }
        }

        internal void Stop()
        {
            lock (this)
            {
                if (!IsRunning) return;
                IsRunning = false;
                OnStop();
            }
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnStop()
        {
        }

        /// <summary>
        /// Workers report through the manager.
        /// </summary>
        protected static void Report(BaseModule module)
        {
            ZalteLioManager.Instance.ReadyReport(module, false);
        }
    }
}
