/*
 * Times each request by sequence number from send to reply with a monotonic Stopwatch, and folds
 * the finished timings into one ProtoStatCollector per channel and request name. OnSend and
 * OnReply run on the caller's thread against a concurrent map. Collecting and reporting are posted
 * to the StatThreadDispatcher, so collectors are only changed on the stat thread. Every three
 * minutes Report fails requests older than fifteen seconds, then sends and removes up to 200
 * collectors that hold data, so each report covers what arrived since that collector was last
 * reported.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using Zaldato.ZalteLio;
using Zaldato.ChannelNetwork.Connection;
using Zaldato.ChannelNetwork.Managers;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;

namespace Zaldato.ChannelNetwork.Connection.Stat
{
    /// <summary>
    /// Times every request from send to reply, gathers the times per request name, and reports the
    /// gathered counts every three minutes.
    /// </summary>
    internal class ProtoStatHelper
    {
        private const string NS_PROTO_STAT = "ns_proto_stat_all";
        private const int ReportStatIntervalMs = 3 * 60 * 1000; // report every 3 minutes
        private const int TimeoutIntervalSec = 15;
        private const int MaxLogsUploadCount = 200;
        private const string LOG_ID_EVENT_PROTO_STAT = "0501108";

        private readonly StatThreadDispatcher statThreadDispatcher;
        private readonly StatsHelper statsHelper;
        private readonly ConcurrentDictionary<long, ProtoStatUnit> sendingUnits;
        private readonly ConcurrentDictionary<string, ProtoStatCollector> collectors;
        private bool foreground;
        private readonly System.Timers.Timer reportTimer;
        /// <summary>
        /// Stopwatch time does not follow wall-clock changes; costs are in milliseconds since this
        /// helper was built.
        /// </summary>
        private readonly Stopwatch clock = Stopwatch.StartNew();

        internal ProtoStatHelper(StatThreadDispatcher statThreadDispatcher, StatsHelper statsHelper)
        {
            this.statThreadDispatcher = statThreadDispatcher;
            this.statsHelper = statsHelper;
            sendingUnits = new ConcurrentDictionary<long, ProtoStatUnit>();
            collectors = new ConcurrentDictionary<string, ProtoStatCollector>();
            foreground = true;
            reportTimer = new System.Timers.Timer(ReportStatIntervalMs) { AutoReset = true };
            reportTimer.Elapsed += (sender, e) => statThreadDispatcher.Post(Report);
            reportTimer.Start();
        }

        internal void SetForeground(bool isForeground)
        {
            statThreadDispatcher.Post(() => foreground = isForeground);
        }

        internal void OnSend(long seq, string channelId, string protoUri)
        {
            // A repeated seq replaces the earlier pending request.
            sendingUnits[seq] = new ProtoStatUnit(channelId, protoUri, seq, clock.Elapsed.TotalMilliseconds);
        }

        internal void OnReply(long seq, bool success)
        {
            // The end time is read before any lookup, so queueing delay is not charged to the
            // request.
            var end = clock.Elapsed.TotalMilliseconds;
            // A reply is dropped if its seq was already timed out by Report or was never sent.
            if (!sendingUnits.TryRemove(seq, out var unit))
                return;
            unit.End(end, success);
            statThreadDispatcher.Post(() => Collect(unit));
        }

        private void Collect(ProtoStatUnit unit)
        {
            if (unit.Ignore)
                return;
            // The collector's tag is NS_PROTO_STAT, not the unit's own value.
            collectors.GetOrAdd(unit.Key, key => new ProtoStatCollector(unit.ChannelId, unit.ProtoUri, NS_PROTO_STAT))
                .Add(unit.Cost, unit.Success);
        }

        private void Report()
        {
            // Requests still unanswered after the timeout count as failed.
            var now = clock.Elapsed.TotalMilliseconds;
            // Example: a request sent at 10000 ms and still unanswered at 26000 ms is past 15000
            // ms, so it is removed and counted as a failure with cost 16000. ToList copies the
            // matches before anything is removed.
            foreach (var item in sendingUnits.Where(u => now - u.Value.SendStartTime > TimeoutIntervalSec * 1000).ToList())
            {
                if (sendingUnits.TryRemove(item.Key, out var unit))
                {
                    unit.End(now, false);
                    Collect(unit);
                }
            }
            // Only collectors with data are sent, at most 200 per run; the rest wait for the next
            // tick. The foreground flag sent is the one at report time.
            var started = collectors.Where(c => c.Value.Started).Take(MaxLogsUploadCount).ToList();
            foreach (var item in started)
            {
                // Removing the collector resets its counts; the next reply for that key creates a
                // fresh one.
                collectors.TryRemove(item.Key, out _);
                var fields = item.Value.ToFields();
                fields["is_foreground"] = foreground ? "1" : "0";
                statsHelper.Report(LOG_ID_EVENT_PROTO_STAT, fields);
            }
            if (started.Count > 0)
                LogHelper.Debug("proto stat reported " + started.Count);
        }
    }
}
