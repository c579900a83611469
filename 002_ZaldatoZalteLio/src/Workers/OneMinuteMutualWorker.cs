using Zaldato.CommonHelper.Helpers;
using Zaldato.DataCommon;
using System;
using System.ComponentModel;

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
    }
}
