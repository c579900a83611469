using Zaldato.CommonHelper.Helpers;
using Zaldato.CommonLog;
using System;
using System.ComponentModel;
using System.Diagnostics;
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

    }
}
