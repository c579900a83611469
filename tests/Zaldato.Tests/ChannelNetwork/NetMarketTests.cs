using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Zaldato.ChannelNetwork;
using Zaldato.ChannelNetwork.Connection;
using Zaldato.CommonHelper.Collections;
using Zaldato.DataCommon;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Zaldato.ZalteLio;
using ZaldatoServer;
using Xunit;

namespace Zaldato.Tests.ChannelNetwork
{
    /// <summary>
    /// The server stand-in on a free loopback port, with NetMarket (one per process) connected to it.
    /// </summary>
    public class ConnectedServer : IDisposable
    {
        public StandInServer Server { get; set; }

        /// <summary>
        /// The state NetMarket raised last.
        /// </summary>
        public bool Connected { get; private set; }

        public ConnectedServer()
        {
            NetMarket.Instance.ConnectChanged += OnConnectChanged;
            Server = new StandInServer().Start();
            ApplicationSettings.Instance.BackendHostName = "127.0.0.1:" + Server.Port;
            NetMarket.Instance.InitConnect();
            Assert.True(NetMarketTests.WaitUntil(() => Connected));
        }

        private void OnConnectChanged(object sender, EventArg<bool, ConnectionData> e) => Connected = e.Arg1;

        public void Dispose()
        {
            NetMarket.Instance.ConnectChanged -= OnConnectChanged;
            NetMarket.Instance.DisConnect(true);
            Server.Dispose();
        }
    }

    public class NetMarketTests : IClassFixture<ConnectedServer>
    {
        private readonly ConnectedServer fixture;

        public NetMarketTests(ConnectedServer fixture)
        {
            this.fixture = fixture;
            // A test that failed half-way may have left the client asleep or disconnected.
            if (!fixture.Connected)
                NetMarket.Instance.Reconnect(true, "", false, true);
            Assert.True(WaitUntil(() => fixture.Connected));
        }

        private StandInServer Server => fixture.Server;

        public static bool WaitUntil(Func<bool> condition, int timeoutMs = 15000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < timeoutMs)
                Thread.Sleep(20);
            return condition();
        }

        /// <summary>
        /// Sends a verb and gives back the order the callbacks ran in and what SuccessCallback got.
        /// </summary>
        private static (string order, JToken reply) Send(NetActionTypes verb, ActionParamer para)
        {
            var order = "";
            JToken reply = null;
            var done = new ManualResetEventSlim();
            para.onDispatcherAckCallback = () => order += "ack ";
            para.SuccessCallback = data =>
            {
                order += "reply";
                reply = data;
                done.Set();
            };
            NetMarket.Instance.Work(verb, para);
            Assert.True(done.Wait(15000));
            return (order, reply);
        }

        private static ActionParamer Phone(string phone, string code = null) => new ActionParamer { Str0 = phone, Str1 = "44", Str2 = code };

        [Fact]
        public void SignInRepliesReachTheCallbacksAndTheSessionKeepsTheCookie()
        {
            var (order, reply) = Send(NetActionTypes.RequestAppCode, Phone("7700900001"));
            Assert.Equal("ack reply", order);
            Assert.Equal("success", reply.Value<string>("status"));

            var code = Server.Accounts.AppCodeFor("44", "7700900001");
            JToken extra = null;
            var done = new ManualResetEventSlim();
            NetMarket.Instance.Work(NetActionTypes.PhoneLogin, Phone("7700900001", code), data => { extra = data; done.Set(); });
            Assert.True(done.Wait(15000));
            var uid = extra["result"].Value<string>("uid");
            Assert.Equal(uid, Server.Connection.Find(NetMarket.Instance.GetSSID()).Account.Uid);

            // A new session is signed in by the cookie the connection kept from the sign-in.
            var oldSsid = NetMarket.Instance.GetSSID();
            NetMarket.Instance.DisConnect(false);
            NetMarket.Instance.InitConnect();
            Assert.True(WaitUntil(() => fixture.Connected));
            Assert.NotEqual(oldSsid, NetMarket.Instance.GetSSID());
            Assert.Equal(uid, Send(NetActionTypes.GetMyProfile, new ActionParamer()).reply["result"].Value<string>("uid"));
        }

        [Fact]
        public void AFailingVerbGetsNullAndNoAck()
        {
            Send(NetActionTypes.RequestAppCode, Phone("7700900002"));
            var (order, reply) = Send(NetActionTypes.CheckAppCode, Phone("7700900002", "wrong"));
            Assert.Equal("reply", order);
            Assert.Null(reply);

            // A verb the server has no handler for fails the same way.
            Assert.Null(Send(NetActionTypes.DownloadChunk, new ActionParamer()).reply);
        }

        [Fact]
        public void APushToTheSessionArrivesThroughReceiveMessageHandler()
        {
            var received = new ConcurrentQueue<JObject>();
            Action<JObject> handler = received.Enqueue;
            NetMarket.Instance.ReceiveMessageHandler += handler;
            try
            {
                Assert.True(Server.Connection.Push(NetMarket.Instance.GetSSID(), "ChatMessage", "im", new JObject { ["text"] = "hello" }));
                Assert.True(WaitUntil(() => received.Any(m => m["data"].Value<string>("type") == "ChatMessage")));
                var data = received.Single(m => m["data"].Value<string>("type") == "ChatMessage")["data"];
                Assert.Equal("im", data.Value<string>("name"));
                Assert.Equal("hello", data["edata"].Value<string>("text"));
            }
            finally
            {
                NetMarket.Instance.ReceiveMessageHandler -= handler;
            }
        }

        [Fact]
        public void ConnectionStateFollowsServerStopAndRestart()
        {
            var states = new ConcurrentQueue<EventArg<bool, ConnectionData>>();
            var resets = 0;
            EventHandler<EventArg<bool, ConnectionData>> onState = (s, e) => states.Enqueue(e);
            EventHandler onReset = (s, e) => Interlocked.Increment(ref resets);
            NetMarket.Instance.ConnectChanged += onState;
            NetMarket.Instance.Resetted += onReset;
            try
            {
                var oldSsid = NetMarket.Instance.GetSSID();
                var port = Server.Port;
                Server.Dispose();
                Assert.True(WaitUntil(() => states.Any(e => !e.Arg1)));

                fixture.Server = new StandInServer(port).Start();
                Assert.True(WaitUntil(() => states.Any(e => e.Arg1)));
                var connected = states.Last();
                Assert.True(connected.Arg1);
                // The restarted server lost the session: a new one, and subscribers are told to resync.
                Assert.True(connected.Arg2.ResetDispatcher);
                Assert.True(connected.Arg2.IsLocalHost);
                Assert.True(WaitUntil(() => resets == 1));
                Assert.NotEqual(oldSsid, NetMarket.Instance.GetSSID());
            }
            finally
            {
                NetMarket.Instance.ConnectChanged -= onState;
                NetMarket.Instance.Resetted -= onReset;
            }
        }

        [Fact]
        public void SleepStopsPollingAndResumeRestartsIt()
        {
            var received = new ConcurrentQueue<JObject>();
            var states = new ConcurrentQueue<bool>();
            Action<JObject> onPush = m =>
            {
                if (m["data"].Value<string>("type") == "Contacts")
                    received.Enqueue(m);
            };
            EventHandler<EventArg<bool, ConnectionData>> onState = (s, e) => states.Enqueue(e.Arg1);
            NetMarket.Instance.ReceiveMessageHandler += onPush;
            NetMarket.Instance.ConnectChanged += onState;
            try
            {
                var ssid = NetMarket.Instance.GetSSID();
                NetMarket.Instance.HandleWillSleep();
                Assert.Equal(new[] { false }, states);

                Server.Connection.Push(ssid, "Contacts", "blist", new JObject());
                Thread.Sleep(700);
                Assert.Empty(received);

                // The same session resumes and the push waiting in it arrives.
                NetMarket.Instance.HandleSystemResume();
                Assert.True(WaitUntil(() => received.Count == 1));
                Assert.Equal(new[] { false, true }, states);
                Assert.Equal(ssid, NetMarket.Instance.GetSSID());
            }
            finally
            {
                NetMarket.Instance.ReceiveMessageHandler -= onPush;
                NetMarket.Instance.ConnectChanged -= onState;
            }
        }

        [Fact]
        public void AReconnectIsReportedToTheStatistics()
        {
            NetMarket.Instance.Reconnect(false, "unknown", false, false);
            // An immediate report sends the queued connection statistics along with it.
            var flushed = Stopwatch.StartNew();
            Assert.True(WaitUntil(() =>
            {
                if (flushed.ElapsedMilliseconds > 500)
                {
                    ZalteLioManager.Instance.ReadyReport("test_flush", new Dictionary<string, string>(), true);
                    flushed.Restart();
                }
                return Server.Statistics.Reports.Any(r => r.Value<string>("event") == "05802030"
                    && r["fields"].Value<string>("scene") == "connectnet" && r["fields"].Value<string>("result") == "suc");
            }));
        }

        [Fact]
        public void TheServerClockIsTakenFromTheConnection()
        {
            Server.Connection.ClockOffset = TimeSpan.FromHours(1);
            try
            {
                NetMarket.Instance.Reconnect(true, "", false, true);
                var expected = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeMilliseconds();
                Assert.True(WaitUntil(() => Math.Abs((long)ServerTsCalcuator.NowServerTimeStamp() - expected) < 5000));
            }
            finally
            {
                Server.Connection.ClockOffset = TimeSpan.Zero;
            }
        }
    }
}
