using Zaldato.CommonLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Threading.Tasks;
using static Zaldato.ZalteLio.Modules.AppStartModule;

namespace Zaldato.ZalteLio.Workers
{
    /// <summary>
    /// Handle report app service time to zensalio dat statistics server
    /// </summary>
    [Description("Handle report app service time to zensalio dat statistics server")]
    public class AppServiveTimeWorker : BaseWorker<AppServiveTimeWorker>
    {
        /// <summary>
        /// The handler receives the activation state together with the measured duration.
        /// </summary>
        public delegate void ReportAppServiceTimeHandler(bool active, TimeSpan duration);
        #region STATIC

        /// <summary>
        /// 发生 Deactivated 事件以后，延时多久触发 ReportAppServiceTimeHandler 事件
        /// </summary>
        private static TimeSpan tsDeactivatedDelay = TimeSpan.FromSeconds(1);

        #endregion

        private ReportAppServiceTimeHandler reportAppServiceTimeHandler = null;
        /// <summary>
        /// This lock guards isAppActivated against concurrent reads and writes.
        /// </summary>
        private object lockIsAppActivated = new object();

        /// <summary>
        /// 统计持续时间
        /// </summary>
        private Stopwatch watch = new Stopwatch();
        /// <summary>
        /// The app starts out counted as not activated.
        /// </summary>
        private bool isAppActivated = false;

        /// <summary>
        /// Event id of the foreground time report; no module carries it.
        /// </summary>
        internal const string AppServiceTimeEventId = "app_service_time";

        protected override void OnStart()
        {
            reportAppServiceTimeHandler = ZalteLioManager.Instance.HandleAppServiceTime;
        }

        protected override void OnStop()
        {
            reportAppServiceTimeHandler = null;
        }

        /// <summary>
        /// Called on the main window's Activated and Deactivated. A deactivation counts only when
        /// no activation follows within tsDeactivatedDelay; then the foreground time is reported.
        /// </summary>
        public void SetAppActivated(bool activated)
        {
            bool started = false;
            TimeSpan duration;
            lock (lockIsAppActivated)
            {
                if (isAppActivated == activated) return;
                isAppActivated = activated;
                // Back within the delay: the same foreground stretch goes on.
                if (activated && !watch.IsRunning)
                {
                    watch.Restart();
                    started = true;
                }
                duration = watch.Elapsed;
            }
            if (started)
                reportAppServiceTimeHandler?.Invoke(true, TimeSpan.Zero);
            else if (!activated)
                Task.Delay(tsDeactivatedDelay).ContinueWith(_ => ReportDeactivated(duration));
        }

        private void ReportDeactivated(TimeSpan duration)
        {
            lock (lockIsAppActivated)
            {
                if (isAppActivated || !watch.IsRunning) return;
                watch.Stop();
            }
            ZalteLioManager.Instance.ReadyReport(AppServiceTimeEventId, new Dictionary<string, string>
            {
                { "duration_ms", ((long)duration.TotalMilliseconds).ToString(CultureInfo.InvariantCulture) }
            }, false);
            reportAppServiceTimeHandler?.Invoke(false, duration);
        }
    }
}
