using System;
using Zaldato.ChannelNetwork.Config;
using Zaldato.ChannelNetwork.Connection;
using Zaldato.ChannelNetwork.Helper;
using Zaldato.CommonLog;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;

namespace Zaldato.ChannelNetwork.Managers
{
    /// <summary>
    /// Writes the core's monitor events (send failures, BI points, event logs) to the log with the
    /// values the caller set.
    /// </summary>
    internal class MonitorLog
    {
        /// <summary>
        /// Lazy gives one shared, thread-safe instance created on first use.
        /// </summary>
        private static readonly Lazy<MonitorLog> lazy = new Lazy<MonitorLog>(() => new MonitorLog());

        internal static MonitorLog Instance => lazy.Value;

        internal void Log(LogTypes type, ActionParamer para)
        {
            var line = "[Monitor] " + type + " " + ParamerJson.ToJson(para).ToString(Newtonsoft.Json.Formatting.None);
            if (type == LogTypes.Error || type == LogTypes.LogFail || type == LogTypes.SEND_MEDIA_MSG_FAILED)
                LogHelper.Warn(line);
            else
                LogHelper.Info(line);
        }
    }
}
