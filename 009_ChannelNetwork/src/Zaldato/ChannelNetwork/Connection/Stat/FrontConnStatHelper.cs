/*
 * Measures connection attempts that a scene starts and reports two events: one for every
 * successful connect, and one for each measured attempt when it succeeds or its one-minute timer
 * fires. Every method posts to the StatThreadDispatcher, and so does the timer callback, so the
 * counters and the current ZALDATOFrontConnUnit are only touched on the stat thread. Begin opens a
 * measure, while OnConnectResult, OnNetChanged and OnDisconnected feed counters. Finish closes the
 * measure, reports it and clears the counters, so those counters cover the span since the previous
 * Finish.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Zaldato.ZalteLio;
using Zaldato.ChannelNetwork.Config;
using Zaldato.ChannelNetwork.Managers;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;

namespace Zaldato.ChannelNetwork.Connection.Stat
{
    /// <summary>
    /// Measures each connection attempt started by a scene (launch, coming to the front, network
    /// back) until it connects or a minute passes, and reports every successful connect.
    /// </summary>
    internal class FrontConnStatHelper
    {
        private const int TIMEOUT_MS = 1 * 60 * 1000;
        private const string LOG_ID_CONNECT_SUC = "05802029";
        private const string LOG_ID_FRONT_CONNECT = "05802030";

        private readonly StatThreadDispatcher statThreadDispatcher;
        private readonly StatsHelper statsHelper;

        /// <summary>
        /// True until the first accepted Begin; it lets Launch count only for the first measure.
        /// </summary>
        private bool firstEnter;
        private ZALDATOFrontConnStatScene currentScene;
        private bool isForeground;
        private bool isNetConnected;
        private bool isConnecting;
        private int hasNetTimes;
        private int noNetTimes;
        private int connectSucTimes;
        private int connectFailTimes;
        private int disConnectTimes;
        /// <summary>
        /// hasNetAt is the stamp of the last network recovery not yet followed by a successful
        /// connect, or 0. connectedAt is the stamp of the current connection, or 0 when
        /// disconnected. aliveTime is how long the last ended connection lasted.
        /// </summary>
        private int hasNetTime;
        private long hasNetAt;
        private long startTime;
        private long aliveTime;
        private long connectedAt;
        private ZALDATOFrontConnUnit connUnit;
        private System.Threading.Timer connectTimer;

        internal FrontConnStatHelper(StatThreadDispatcher statThreadDispatcher, StatsHelper statsHelper)
        {
            this.statThreadDispatcher = statThreadDispatcher;
            this.statsHelper = statsHelper;
            firstEnter = true;
            isForeground = true;
            isNetConnected = NetManager.Instance.IsNetworkAvailable;
            // Created with no due time; Begin arms it for one shot and Finish disarms it.
            connectTimer = new System.Threading.Timer(state => statThreadDispatcher.Post(() => Finish("timeout", "")));
        }

        /// <summary>
        /// Starts measuring unless an attempt is already measured; launch counts only once.
        /// </summary>
        internal void Begin(ZALDATOFrontConnStatScene scene)
        {
            statThreadDispatcher.Post(() =>
            {
                // An attempt that is already being measured wins: a new Begin during it is
                // dropped, not restarted. A Launch after any earlier accepted Begin is dropped
                // too.
                if (isConnecting || (scene == ZALDATOFrontConnStatScene.Launch && !firstEnter))
                    return;
                firstEnter = false;
                isConnecting = true;
                currentScene = scene;
                startTime = TimeHelper.GetTimeStamp();
                // The network type is taken when the measure starts, not when it ends.
                connUnit = new ZALDATOFrontConnUnit(Utils.CurrentNetworkType());
                // A period of Infinite makes the timer one-shot: Finish("timeout") is posted
                // TIMEOUT_MS after this Begin unless Finish disarms the timer first.
                connectTimer.Change(TIMEOUT_MS, Timeout.Infinite);
            });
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
                if (connected)
                {
                    hasNetTimes++;
                    hasNetAt = TimeHelper.GetTimeStamp();
                }
                else
                {
                    noNetTimes++;
                }
            });
        }

        internal void OnConnectResult(bool success, string reason)
        {
            statThreadDispatcher.Post(() =>
            {
                // connUnit exists only once a measure has begun, so attempts are counted into it
                // only while a measure is open.
                if (isConnecting)
                    connUnit.ConnectCount++;
                // Failures are only counted; they do not end the measure, which ends on a success
                // or on the timeout.
                if (!success)
                {
                    connectFailTimes++;
                    return;
                }
                var now = TimeHelper.GetTimeStamp();
                connectSucTimes++;
                // Time from the network coming back to being connected again.
                hasNetTime = hasNetAt > 0 ? (int)(now - hasNetAt) : -1;
                // This event is sent for every success, even when no measure is open; in that case
                // Finish returns at once.
                statsHelper.Report(LOG_ID_CONNECT_SUC, new Dictionary<string, string>
                {
                    ["fail_times"] = connectFailTimes.ToString(),
                    ["has_net_time"] = hasNetTime.ToString(),
                    ["alive_time"] = aliveTime.ToString(),
                    ["is_foreground"] = isForeground ? "1" : "0"
                });
                connectedAt = now;
                // Cleared so that the next success measures from a new recovery.
                hasNetAt = 0;
                Finish("suc", reason);
            });
        }

        internal void OnDisconnected()
        {
            statThreadDispatcher.Post(() =>
            {
                disConnectTimes++;
                // Only a disconnect after a recorded success sets aliveTime; the value stays until
                // the next such disconnect and is sent with later successes.
                if (connectedAt > 0)
                    aliveTime = TimeHelper.GetTimeStamp() - connectedAt;
                connectedAt = 0;
            });
        }

        private void Finish(string result, string reason)
        {
            // A timeout posted after a success has already closed the measure ends here, and so
            // does a success when no measure is open.
            if (!isConnecting)
                return;
            isConnecting = false;
            connectTimer.Change(Timeout.Infinite, Timeout.Infinite);
            connUnit.CostTime = TimeHelper.GetTimeStamp() - startTime;
            connUnit.Result = result;
            connUnit.Reason = reason;
            var fields = connUnit.ToFields();
            // Scene names are lower-cased, so ConnectNet becomes connectnet.
            fields["scene"] = currentScene.ToString().ToLower();
            fields["is_foreground"] = isForeground ? "1" : "0";
            fields["net_connected"] = isNetConnected ? "1" : "0";
            fields["has_net_times"] = hasNetTimes.ToString();
            fields["no_net_times"] = noNetTimes.ToString();
            fields["connect_suc_times"] = connectSucTimes.ToString();
            fields["connect_fail_times"] = connectFailTimes.ToString();
            fields["disconnect_times"] = disConnectTimes.ToString();
            statsHelper.Report(LOG_ID_FRONT_CONNECT, fields);
            // The counters restart at zero only after a measured attempt has been reported.
            hasNetTimes = noNetTimes = connectSucTimes = connectFailTimes = disConnectTimes = 0;
        }
    }
}
