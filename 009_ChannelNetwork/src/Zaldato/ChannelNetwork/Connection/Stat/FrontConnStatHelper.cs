using System.Collections.Concurrent;
using Zaldato.ZalteLio;
using Zaldato.ChannelNetwork.Base;
using Zaldato.ChannelNetwork.Config;
using Zaldato.ChannelNetwork.Managers;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;

namespace Zaldato.ChannelNetwork.Connection.Stat
{
    internal class FrontConnStatHelper
    {
        /// <summary>
        /// One minute in milliseconds: 1 * 60 * 1000 = 60000.
        /// </summary>
        private const int TIMEOUT_MS = 1 * 60 * 1000;
        private const string LOG_ID_CONNECT_SUC = "05802029";
        private const string LOG_ID_FRONT_CONNECT = "05802030";

        private readonly StatThreadDispatcher statThreadDispatcher;
        private readonly StatsHelper statsHelper;

        /// <summary>
        /// Scene records which trigger started the connection being measured.
        /// </summary>
        private bool firstEnter;
        private ZALDATOFrontConnStatScene scenes;
        private bool isForeground;
        private bool isNetConnected;
        private bool isConnecting;
        /// <summary>
        /// Counters for network changes and connection outcomes, gathered into one report.
        /// </summary>
        private int hasNetTimes;
        private int noNetTimes;
        private int connectSucTimes;
        private int connectFailTimes;
        private int disConnectTimes;
        private int hasNetTime;
        private long hasNetAt;
        private long startTime;
        private long aliveTime;
        private ZALDATOFrontConnUnit connUnit;
        /// <summary>
        /// Uses System.Threading.Timer, unlike the System.Timers.Timer in the first-connection
        /// helper, so its callback signature differs.
        /// </summary>
        private System.Threading.Timer connectTimer;
    }
}
