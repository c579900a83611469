using Zaldato.DataCommon;
using System;
using System.ComponentModel;
using System.Threading;
using Zaldato.ZalteLio.Modules;

namespace Zaldato.ZalteLio.Workers
{
    /// <summary>
    /// Handle report app service time to zensalio dat statistics server
    /// </summary>
    [Description("Handle report app service time to zensalio dat statistics server")]
    public class OneMinuteMutualWorker : BaseWorker<OneMinuteMutualWorker>
    {
        /// <summary>
        /// The reporting interval is 15 seconds, not the one minute the class name suggests.
        /// </summary>
        private static TimeSpan intervalReportMutual = TimeSpan.FromSeconds(15);
        /// <summary>
        /// The worker starts inactive.
        /// </summary>
        private bool isActive = false;
        private Timer timer;

        /// <summary>
        /// The manager starts this worker while the app is in the foreground and stops it in the
        /// background; each interval spent active is reported.
        /// </summary>
        protected override void OnStart()
        {
            isActive = true;
            timer = new Timer(_ => ReportMutual(), null, intervalReportMutual, intervalReportMutual);
        }

        protected override void OnStop()
        {
            isActive = false;
            timer?.Dispose();
            timer = null;
        }

        private void ReportMutual()
        {
            if (isActive) Report(new OneMinuteMutualModule((int)intervalReportMutual.TotalSeconds));
        }
    }
}
