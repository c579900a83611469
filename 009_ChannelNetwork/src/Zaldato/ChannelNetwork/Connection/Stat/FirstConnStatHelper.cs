/*
 * Times two one-off events after start, the first address lookup and the first connect, and
 * reports each at most once with its outcome. Every public method only posts work to the shared
 * StatThreadDispatcher, and the one-shot timers post their timeout there too, so all fields are
 * read and written on that single stat thread. Each measure moves from NotBegin to Requesting in
 * OnBegin, then from Requesting to Done in DnsEnd or ConnectEnd, whichever of success or timeout
 * runs first; later calls find Done and do nothing. OnNetChanged counts network recoveries that
 * happen while a measure is still Requesting.
 */
using System.Collections.Generic;
using System.Timers;
using Zaldato.ChannelNetwork.Config;
using Zaldato.ChannelNetwork.Managers;
using Zaldato.CommonHelper;

namespace Zaldato.ChannelNetwork.Connection.Stat
{
    /// <summary>
    /// Measures the first address lookup and the first connect after start, each reported once: on
    /// success, or as "timeout" when it has not finished within a minute.
    /// </summary>
    internal class FirstConnStatHelper
    {
        /// <summary>
        /// These are System.Timers.Timer intervals, so they are in milliseconds.
        /// </summary>
        private const double FIRST_DNS_STAT_TIMEOUT = 60000;
        private const double FIRST_CONNECT_STAT_TIMEOUT = 60000;

        private const string LOG_ID_FIRST_ZALDATO_DNS = "05000010";
        private const string LOG_ID_FIRST_ZALDATO_CONNECT = "05000019";

        private StatThreadDispatcher statThreadDispatcher;
        private StatsHelper statsHelper;

        private bool isForeground;
        private bool isNetConnected;

        /// <summary>
        /// For each measure: the stamp of the last network recovery while Requesting (0 if there
        /// was none), how many recoveries there were, the status, the begin stamp and the one-shot
        /// timer.
        /// </summary>
        private long dnsNetworkAvailableTs;
        private int dnsNetworkAvailableTimes;
        private FirstRequestStatus firstDnsRequestStatus;
        private long firstDnsRequestBeginTs;
        private Timer dnsTimer;

        private long connectNetworkAvailableTs;
        private int connectNetworkAvailableTimes;
        private FirstRequestStatus firstConnectRequestStatus;
        private long firstConnectRequestBeginTs;
        private Timer connectTimer;

        internal FirstConnStatHelper(StatThreadDispatcher statThreadDispatcher, StatsHelper statsHelper)
        {
            this.statThreadDispatcher = statThreadDispatcher;
            this.statsHelper = statsHelper;
            // Assumed to be in front until SetForeground says otherwise; the network flag starts
            // from NetManager's current value.
            isForeground = true;
            isNetConnected = NetManager.Instance.IsNetworkAvailable;
            // The timers are created stopped; only OnBegin starts them.
            dnsTimer = NewTimer(FIRST_DNS_STAT_TIMEOUT, () => DnsEnd("timeout"));
            connectTimer = NewTimer(FIRST_CONNECT_STAT_TIMEOUT, () => ConnectEnd("timeout"));
        }

        internal void SetForeground(bool foreground)
        {
            statThreadDispatcher.Post(() => isForeground = foreground);
        }

        internal void OnNetChanged(bool connected)
        {
            statThreadDispatcher.Post(() =>
            {
                isNetConnected = connected;
                // Losing the network only updates the flag; only recoveries are counted.
                if (!connected)
                    return;
                var now = TimeHelper.GetTimeStamp();
                // A recovery before OnBegin or after Done is not counted for that measure.
                if (firstDnsRequestStatus == FirstRequestStatus.Requesting)
                {
                    dnsNetworkAvailableTs = now;
                    dnsNetworkAvailableTimes++;
                }
                if (firstConnectRequestStatus == FirstRequestStatus.Requesting)
                {
                    connectNetworkAvailableTs = now;
                    connectNetworkAvailableTimes++;
                }
            });
        }

        /// <summary>
        /// Starts both measures; only the first call after start counts.
        /// </summary>
        internal void OnBegin()
        {
            statThreadDispatcher.Post(() =>
            {
                // A second OnBegin finds Requesting or Done and leaves the begin time and the
                // timer as they are.
                if (firstDnsRequestStatus == FirstRequestStatus.NotBegin)
                {
                    firstDnsRequestStatus = FirstRequestStatus.Requesting;
                    firstDnsRequestBeginTs = TimeHelper.GetTimeStamp();
                    dnsTimer.Start();
                }
                if (firstConnectRequestStatus == FirstRequestStatus.NotBegin)
                {
                    firstConnectRequestStatus = FirstRequestStatus.Requesting;
                    firstConnectRequestBeginTs = TimeHelper.GetTimeStamp();
                    connectTimer.Start();
                }
            });
        }

        internal void OnDnsDone()
        {
            statThreadDispatcher.Post(() => DnsEnd("suc"));
        }

        internal void OnConnectDone()
        {
            statThreadDispatcher.Post(() => ConnectEnd("suc"));
        }

        private void DnsEnd(string result)
        {
            // A success and a timeout can both be queued; the first to run switches to Done and
            // the other returns here. A success that arrives before OnBegin is also dropped,
            // because the status is still NotBegin.
            if (firstDnsRequestStatus != FirstRequestStatus.Requesting)
                return;
            firstDnsRequestStatus = FirstRequestStatus.Done;
            // Stopping keeps a pending timer from posting a timeout later; a timeout that is
            // already posted is dropped by the check above.
            dnsTimer.Stop();
            Report(LOG_ID_FIRST_ZALDATO_DNS, result, firstDnsRequestBeginTs, dnsNetworkAvailableTs, dnsNetworkAvailableTimes);
        }

        private void ConnectEnd(string result)
        {
            if (firstConnectRequestStatus != FirstRequestStatus.Requesting)
                return;
            firstConnectRequestStatus = FirstRequestStatus.Done;
            connectTimer.Stop();
            Report(LOG_ID_FIRST_ZALDATO_CONNECT, result, firstConnectRequestBeginTs, connectNetworkAvailableTs, connectNetworkAvailableTimes);
        }

        private void Report(string eventId, string result, long beginTs, long networkAvailableTs, int networkAvailableTimes)
        {
            // Example: begin at 1000, network back at 5000 and end at 7000 give cost 6000,
            // net_available_cost 2000 and net_available_times 1, all in TimeHelper's timestamp
            // units.
            var now = TimeHelper.GetTimeStamp();
            statsHelper.Report(eventId, new Dictionary<string, string>
            {
                ["result"] = result,
                ["cost"] = (now - beginTs).ToString(),
                // Time from the network last coming back, when it came back while waiting.
                ["net_available_cost"] = networkAvailableTs > 0 ? (now - networkAvailableTs).ToString() : "-1",
                ["net_available_times"] = networkAvailableTimes.ToString(),
                ["is_foreground"] = isForeground ? "1" : "0",
                ["net_connected"] = isNetConnected ? "1" : "0"
            });
        }

        private Timer NewTimer(double interval, System.Action elapsed)
        {
            // With AutoReset false the timer fires once per Start. The Elapsed handler runs on a
            // thread-pool thread, so it hands the callback to the stat thread instead of touching
            // fields itself.
            var timer = new Timer(interval) { AutoReset = false };
            timer.Elapsed += (sender, e) => statThreadDispatcher.Post(elapsed);
            return timer;
        }
    }
}
