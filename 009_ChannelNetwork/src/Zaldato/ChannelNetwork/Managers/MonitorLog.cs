using System;
using Zaldato.ChannelNetwork.Base;
using Zaldato.ChannelNetwork.Config;
using Zaldato.ChannelNetwork.Connection;

namespace Zaldato.ChannelNetwork.Managers
{
    internal class MonitorLog
    {
        /// <summary>
        /// Lazy gives one shared, thread-safe instance created on first use.
        /// </summary>
        private static readonly Lazy<MonitorLog> lazy;
    }
}
