using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zaldato.ZalteLio;
using Zaldato.ChannelNetwork.Config;
using Zaldato.ChannelNetwork.Connection;
using Zaldato.ChannelNetwork.Connection.Stat;
using Zaldato.ChannelNetwork.Helper;
using Zaldato.ChannelNetwork.Managers;
using Zaldato.CommonHelper;
using Zaldato.CommonHelper.Collections;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.NetModel;
using Zaldato.DataModel.Structs;
using Newtonsoft.Json.Linq;

namespace Zaldato.ChannelNetwork
{
    /// <summary>
    /// The client's connection to the messenger server (NetConfig.Host). A connect gives the session
    /// id (ssid) and the server clock; a long-poll then brings the pushes, raised one by one through
    /// ReceiveMessageHandler as {data:{type, name, edata}}. Each Work is one POST of
    /// {verb, seq, ssid, data} where data holds the ActionParamer's values; a reply {code:0, data}
    /// runs onDispatcherAckCallback, then SuccessCallback with data; a failed request (an error code
    /// or no reply) runs SuccessCallback with null.
    /// </summary>
    public sealed class NetMarket
    {
        private static readonly Lazy<NetMarket> lazy = new Lazy<NetMarket>(() => new NetMarket());

        public static NetMarket Instance => lazy.Value;

        public event Action<JObject> ReceiveMessageHandler;

        /// <summary>
        /// Arg1 true on connect, false when the connection is lost or stopped.
        /// </summary>
        public event EventHandler<EventArg<bool, ConnectionData>> ConnectChanged;

        /// <summary>
        /// Each request sent (Sent) and each push received (Received).
        /// </summary>
        public event EventHandler<EventArg<DevDataType, TimestampedObject<JObject>>> DevToolsMessage;

        /// <summary>
        /// The server no longer knew the session and started a new one.
        /// </summary>
        public event EventHandler Resetted;

        private readonly object sync = new object();
        /// <summary>
        /// Raises state events one at a time and in the order the states were taken.
        /// </summary>
        private readonly object raiseSync = new object();
        /// <summary>
        /// Completed while connected; a lost connection puts a new one in its place.
        /// </summary>
        private TaskCompletionSource<bool> connectedSignal = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        private CancellationTokenSource loop;
        private bool wanted;
        private bool sleeping;
        private bool? reported;
        private long seq;
        private long lastPush;
        private ConnectionData connectionData = new ConnectionData();
        private ZaldatoDnsResponse dnsResponse;
        private string connectedDc;

        private readonly FirstConnStatHelper firstConnStat;
        private readonly FrontConnStatHelper frontConnStat;
        private readonly MismatchDcsStatHelper mismatchDcsStat;
        private readonly ProtoStatHelper protoStat;

        private NetMarket()
        {
            var dispatcher = new StatThreadDispatcher();
            var stats = new StatsHelper();
            firstConnStat = new FirstConnStatHelper(dispatcher, stats);
            frontConnStat = new FrontConnStatHelper(dispatcher, stats);
            mismatchDcsStat = new MismatchDcsStatHelper(stats);
            protoStat = new ProtoStatHelper(dispatcher, stats);
            NetManager.Instance.NetworkChanged += OnNetworkChanged;
        }

        public static void UpdateHttpQualityMonitorConfig(string configJson)
        {
            ZalteLioManager.Instance.UpdateHttpQualityMonitorConfig(configJson);
        }

        public void InitConnect()
        {
            var host = NetConfig.Host;
            LogHelper.Info("connect to " + host);
            connectionData = new ConnectionData { Host = host, IsLocalHost = NetConfig.IsLocalHost(host) };
            firstConnStat.OnBegin();
            frontConnStat.Begin(ZALDATOFrontConnStatScene.Launch);
            lock (sync)
                wanted = true;
            Start();
        }

        /// <summary>
        /// Drops the connection and connects again at once; newSession leaves the old session behind.
        /// </summary>
        public void Reconnect(bool manual, string reason, bool newSession, bool foreground)
        {
            LogHelper.Info(string.Format("reconnect manual={0} reason={1} newSession={2} foreground={3}", manual, reason, newSession, foreground));
            SetForeground(foreground);
            frontConnStat.Begin(foreground ? ZALDATOFrontConnStatScene.Front : ZALDATOFrontConnStatScene.ConnectNet);
            lock (sync)
            {
                wanted = true;
                sleeping = false;
            }
            Stop();
            if (newSession)
                Session.Instance.Reset(false);
            Start();
        }

        /// <summary>
        /// Stops the connection and ends the session on the server; signOff also forgets the account.
        /// </summary>
        public void DisConnect(bool signOff)
        {
            LogHelper.Info("disconnect signOff=" + signOff);
            lock (sync)
                wanted = false;
            Stop();
            var body = new JObject { ["ssid"] = Session.Instance.Ssid, ["sign_off"] = signOff };
            Session.Instance.Reset(signOff);
            Task.Run(async () =>
            {
                try
                {
                    await Session.Instance.PostAsync("disconnect", body, NetConfig.ConnectTimeoutSeconds, CancellationToken.None);
                }
                catch (Exception ex)
                {
                    LogHelper.Warn("disconnect not sent: " + ex.Message);
                }
            });
        }

        /// <summary>
        /// Stops polling before the system sleeps; the session is kept for the resume.
        /// </summary>
        public void HandleWillSleep()
        {
            LogHelper.Info("system will sleep");
            lock (sync)
                sleeping = true;
            Stop();
        }

        public void HandleSystemResume()
        {
            lock (sync)
            {
                if (!sleeping && !wanted)
                    return;
                sleeping = false;
                wanted = true;
            }
            LogHelper.Info("system resumed");
            frontConnStat.Begin(ZALDATOFrontConnStatScene.Front);
            Stop();
            Start();
        }

        /// <summary>
        /// Takes the address map the server sends ({region, ips, httplp, prior, domain_map, ...}, as
        /// the push's edata): statistics hosts follow its domain map.
        /// </summary>
        public void HandleImodns(JObject data)
        {
            try
            {
                var dns = ParseDns(data?["edata"] as JObject ?? data);
                dnsResponse = dns;
                ZalteLioManager.Instance.UpdateDnsResponse(dns);
                LogHelper.Info("dns: " + string.Join("; ", dns.getPointsWithPrior(TimeHelper.GetTimeStamp())));
                firstConnStat.OnDnsDone();
                mismatchDcsStat.Check(dns.Region, connectedDc);
            }
            catch (Exception ex)
            {
                LogHelper.Error("bad dns data", ex);
            }
        }

        public void Monitor(LogTypes type, ActionParamer para)
        {
            MonitorLog.Instance.Log(type, para);
        }

        public ConnectionData GetConnectionData()
        {
            return connectionData;
        }

        public string GetSSID()
        {
            return Session.Instance.Ssid;
        }

        public void Work(NetActionTypes actionType, ActionParamer para)
        {
            Work(actionType, para, null);
        }

        /// <summary>
        /// Sends the request; callback gets the same data as SuccessCallback.
        /// </summary>
        public void Work(NetActionTypes actionType, ActionParamer para, Action<JToken> callback)
        {
            var id = Interlocked.Increment(ref seq);
            var verb = actionType.ToString();
            var request = new JObject { ["verb"] = verb, ["seq"] = id, ["data"] = ParamerJson.ToJson(para) };
            RaiseDev(DevDataType.Sent, request);
            protoStat.OnSend(id, "http-lp", verb);
            Task.Run(() => Send(id, verb, request, para, callback));
        }

        private async Task Send(long id, string verb, JObject request, ActionParamer para, Action<JToken> callback)
        {
            // A request made while connecting waits for the session a little.
            Task connected;
            lock (sync)
                connected = connectedSignal.Task;
            await Task.WhenAny(connected, Task.Delay(TimeSpan.FromSeconds(NetConfig.ConnectTimeoutSeconds)));
            JObject reply = null;
            try
            {
                request["ssid"] = Session.Instance.Ssid;
                reply = await Session.Instance.PostAsync("rpc", request, NetConfig.RequestTimeoutSeconds, CancellationToken.None);
            }
            catch (Exception ex)
            {
                LogHelper.Warn(verb + " not sent: " + ex.Message);
            }
            bool ok = reply != null && reply.Value<int>("code") == 0;
            protoStat.OnReply(id, ok);
            JToken data = null;
            if (ok)
            {
                Session.Instance.SignedIn(reply["session"] as JObject);
                data = reply["data"];
                Call(verb, () => para.onDispatcherAckCallback?.Invoke());
            }
            else if (reply != null)
            {
                LogHelper.Warn(verb + " failed: " + reply.Value<int>("code") + " " + reply.Value<string>("error"));
            }
            Call(verb, () => para.SuccessCallback?.Invoke(data));
            Call(verb, () => callback?.Invoke(data));
        }

        private void Start()
        {
            CancellationTokenSource cts;
            lock (sync)
            {
                if (loop != null)
                    return;
                loop = cts = new CancellationTokenSource();
            }
            Task.Run(() => Run(cts.Token));
        }

        private void Stop()
        {
            lock (sync)
            {
                if (loop == null)
                    return;
                loop.Cancel();
                loop = null;
            }
            SetState(false, CancellationToken.None);
        }

        /// <summary>
        /// Connects, polls until the connection is lost, and connects again after a delay that
        /// doubles with each failed attempt.
        /// </summary>
        private async Task Run(CancellationToken token)
        {
            int delay = 0;
            while (!token.IsCancellationRequested)
            {
                if (delay > 0)
                {
                    try
                    {
                        await Task.Delay(delay, token);
                    }
                    catch (OperationCanceledException)
                    {
                        return;
                    }
                }
                if (!await Connect(token))
                {
                    SetState(false, token);
                    delay = Math.Min(Math.Max(delay * 2, NetConfig.RetryFirstMs), NetConfig.RetryLastMs);
                    continue;
                }
                await Poll(token);
                SetState(false, token);
                delay = NetConfig.RetryFirstMs;
            }
        }

        private async Task<bool> Connect(CancellationToken token)
        {
            var session = Session.Instance;
            var host = NetConfig.Host;
            JObject data;
            try
            {
                var body = new JObject { ["ssid"] = session.Ssid, ["cookie"] = session.Cookie };
                var reply = await session.PostAsync("connect", body, NetConfig.ConnectTimeoutSeconds, token);
                if (reply.Value<int>("code") != 0)
                    throw new InvalidOperationException(reply.Value<string>("error"));
                data = (JObject)reply["data"];
            }
            catch (Exception ex)
            {
                if (!token.IsCancellationRequested)
                {
                    LogHelper.Warn("connect to " + host + " failed: " + ex.Message);
                    frontConnStat.OnConnectResult(false, ex.Message);
                }
                return false;
            }
            if (token.IsCancellationRequested)
                return false;
            var ssid = data.Value<string>("ssid");
            // Push numbers count again in a new session.
            if (ssid != session.Ssid)
                lastPush = 0;
            session.Connected(ssid, data.Value<bool>("sign_off"));
            ServerTsCalcuator.HandleNameChannel(data.Value<ulong>("ts_nano"));
            connectedDc = data.Value<string>("dc");
            if (dnsResponse != null)
                mismatchDcsStat.Check(dnsResponse.Region, connectedDc);
            connectionData = new ConnectionData
            {
                Host = host,
                IsLocalHost = NetConfig.IsLocalHost(host),
                ResetDispatcher = data.Value<bool>("reset"),
                IsSignOff = data.Value<bool>("sign_off")
            };
            LogHelper.Info(string.Format("connected to {0} dc={1} reset={2} signOff={3}", host, connectedDc, connectionData.ResetDispatcher, connectionData.IsSignOff));
            firstConnStat.OnConnectDone();
            frontConnStat.OnConnectResult(true, "");
            if (!SetState(true, token))
                return false;
            if (connectionData.ResetDispatcher)
                Call("Resetted", () => Resetted?.Invoke(this, EventArgs.Empty));
            return true;
        }

        /// <summary>
        /// Polls until a poll fails or the loop stops; each poll acks the pushes of the one before.
        /// </summary>
        private async Task Poll(CancellationToken token)
        {
            var session = Session.Instance;
            while (!token.IsCancellationRequested)
            {
                JObject reply;
                try
                {
                    var query = "poll?ssid=" + Uri.EscapeDataString(session.Ssid ?? "") + "&ack=" + lastPush + "&wait=" + NetConfig.PollWaitSeconds;
                    reply = await session.GetAsync(query, NetConfig.PollWaitSeconds + NetConfig.ConnectTimeoutSeconds, token);
                }
                catch (Exception ex)
                {
                    if (!token.IsCancellationRequested)
                        LogHelper.Warn("poll failed: " + ex.Message);
                    return;
                }
                if (reply.Value<int>("code") != 0)
                {
                    LogHelper.Warn("poll refused: " + reply.Value<string>("error"));
                    return;
                }
                foreach (var push in (reply["data"] as JArray ?? new JArray()).OfType<JObject>())
                {
                    RaiseDev(DevDataType.Received, push);
                    // A pushed sign-in (a scanned QR code) carries the account and cookie as a reply's session does.
                    if (push["data"]?.Value<string>("type") == "SignupSuccess")
                        session.SignedIn(push["data"].Value<JObject>("edata"));
                    Call("push", () => ReceiveMessageHandler?.Invoke(push));
                }
                lastPush = reply.Value<long>("last");
            }
        }

        /// <summary>
        /// Takes a state and raises it when it differs from the last one raised; a stopped loop takes none.
        /// </summary>
        private bool SetState(bool connected, CancellationToken token)
        {
            lock (raiseSync)
            {
                lock (sync)
                {
                    if (token.IsCancellationRequested)
                        return false;
                    if (reported == connected)
                        return true;
                    var wasConnected = reported == true;
                    reported = connected;
                    if (connected)
                        connectedSignal.TrySetResult(true);
                    else if (connectedSignal.Task.IsCompleted)
                        connectedSignal = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                    if (wasConnected)
                        frontConnStat.OnDisconnected();
                }
                var data = connectionData;
                Call("ConnectChanged", () => ConnectChanged?.Invoke(this, new EventArg<bool, ConnectionData>(connected, data)));
                return true;
            }
        }

        private void OnNetworkChanged(bool available)
        {
            firstConnStat.OnNetChanged(available);
            frontConnStat.OnNetChanged(available);
            bool restart;
            lock (sync)
                restart = available && wanted && !sleeping;
            if (restart)
            {
                frontConnStat.Begin(ZALDATOFrontConnStatScene.ConnectNet);
                Stop();
                Start();
            }
        }

        private void SetForeground(bool foreground)
        {
            firstConnStat.SetForeground(foreground);
            frontConnStat.SetForeground(foreground);
            protoStat.SetForeground(foreground);
        }

        private void RaiseDev(DevDataType type, JObject message)
        {
            var handler = DevToolsMessage;
            if (handler != null)
                Call("DevToolsMessage", () => handler(this, new EventArg<DevDataType, TimestampedObject<JObject>>(type, new TimestampedObject<JObject>(message))));
        }

        /// <summary>
        /// Runs a subscriber or callback; what it throws is logged and goes no further.
        /// </summary>
        private static void Call(string what, Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                LogHelper.Error(what + " handler failed", ex);
            }
        }

        /// <summary>
        /// Reads the address map into the DataModel's endpoint models.
        /// </summary>
        private static ZaldatoDnsResponse ParseDns(JObject edata)
        {
            var now = TimeHelper.GetTimeStamp();
            var ips = new List<ZaldatoDNSEndpoint>();
            foreach (var ip in (edata["ips"] as JArray ?? new JArray()).OfType<JObject>())
            {
                ips.Add(new ZaldatoDNSEndpoint(ip.Value<string>("ip"), ip["ports"]?.ToObject<List<int>>(),
                    ip.Value<long>("ttl") * 1000, ip.Value<string>("session_prefix"), now));
            }
            var httplps = (edata["httplp"] as JArray ?? new JArray()).Select(ZaldatoDNSHttpEndpoint.fromJson).Where(e => e != null).ToList();
            var cdns = (edata["cdn_configs"] as JArray ?? new JArray()).OfType<JObject>()
                .Select(c => new ZaldatoDNSCdnConfig(c.Value<string>("cdn_name"), c.Value<string>("domain"), c.Value<string>("host"))).ToList();
            var nc = edata["nc_params"] as JObject;
            return new ZaldatoDnsResponse(edata.Value<string>("region"), edata.Value<long>("ask_again_ms"), ips, "imodns", now,
                edata["prior"]?.ToObject<List<string>>(), edata["parallel_channels"]?.ToObject<List<string>>(), httplps,
                edata["domain_map"]?.ToObject<Dictionary<string, string>>(), cdns,
                nc == null ? null : new NCParams(nc.Value<string>("ab_tag"), nc["exts"] as JObject));
        }
    }
}
