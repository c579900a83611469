using System.Timers;
using Zaldato.ChannelNetwork.Config;
using Zaldato.ChannelNetwork.Managers;
using Zaldato.CommonHelper;

namespace Zaldato.ChannelNetwork.Connection.Stat
{
    internal class FirstConnStatHelper
    {
        /// <summary>
        /// Both first-request timeouts are in milliseconds, as System.Timers.Timer intervals use,
        /// so 60000 gives one minute before the attempt is reported.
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
        /// Timestamp and count of network-available events seen while the first DNS lookup is
        /// pending.
        /// </summary>
        private long dnsNetworkAvailableTs;
        private int dnsNetworkAvailableTimes;
        /// <summary>
        /// Each first request moves only forward through NotBegin, Requesting and Done.
        /// </summary>
        private FirstRequestStatus firstDnsRequestStatus;
        private long firstDnsRequestBeginTs;
        private Timer dnsTimer;

        private long connectNetworkAvailableTs;
        private int connectNetworkAvailableTimes;
        private FirstRequestStatus firstConnectRequestStatus;
        private long firstConnectRequestBeginTs;
        private Timer connectTimer;
    }
}
