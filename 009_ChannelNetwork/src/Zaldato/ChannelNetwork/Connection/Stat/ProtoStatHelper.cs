using System.Collections.Concurrent;
using Zaldato.ZalteLio;
using Zaldato.ChannelNetwork.Base;
using Zaldato.ChannelNetwork.Connection;
using Zaldato.ChannelNetwork.Managers;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;

namespace Zaldato.ChannelNetwork.Connection.Stat
{
    internal class ProtoStatHelper
    {
        private const string NS_PROTO_STAT = "ns_proto_stat_all";
        /// <summary>
        /// 3 * 60 * 1000 = 180000 ms.
        /// </summary>
        private const int ReportStatIntervalMs = 3 * 60 * 1000; // report every 3 minutes
        /// <summary>
        /// In seconds, unlike the millisecond interval above.
        /// </summary>
        private const int TimeoutIntervalSec = 15;
        /// <summary>
        /// Caps entries uploaded in one report at 200.
        /// </summary>
        private const int MaxLogsUploadCount = 200;
        private const string LOG_ID_EVENT_PROTO_STAT = "0501108";

        private readonly StatThreadDispatcher statThreadDispatcher;
        private readonly StatsHelper statsHelper;
        /// <summary>
        /// In-flight requests keyed by a long id; concurrent because the worker thread and callers
        /// both touch them.
        /// </summary>
        private readonly ConcurrentDictionary<long, ProtoStatUnit> sendingUnits;
        /// <summary>
        /// One collector per key string, merged until the report timer fires.
        /// </summary>
        private readonly ConcurrentDictionary<string, ProtoStatCollector> collectors;
        private bool foreground;
        private readonly System.Timers.Timer reportTimer;
    }
}
