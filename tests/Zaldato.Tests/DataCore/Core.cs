using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Zaldato.DataCommon;
using Zaldato.DataCore;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using ZaldatoServer;

namespace Zaldato.Tests.DataCore
{
    /// <summary>
    /// The client is one per process: the server stand-in, the core started as the program starts
    /// it, and the user signed in by phone. Every DataCore test shares it.
    /// </summary>
    public static class Core
    {
        public const string CountryCode = "1";
        public const string Phone = "5550100";
        public static StandInServer Server { get; private set; }

        /// <summary>Everything the core raised through Market.ReceivedData, oldest first.</summary>
        public static readonly ConcurrentQueue<(ActionTypes type, TaskResult result)> Received = new ConcurrentQueue<(ActionTypes, TaskResult)>();

        private static readonly Lazy<bool> started = new Lazy<bool>(() =>
        {
            Server = new StandInServer().Start();
            ApplicationSettings.Instance.BackendHostName = "127.0.0.1:" + Server.Port;
            Market.Initialize();
            Market.Instance.ReceivedData += (type, result) => Received.Enqueue((type, result));
            Market.Instance.InitConnect();
            if (!WaitUntil(() => Server.Connection.Sessions.Count > 0)) throw new TimeoutException("no connection");
            SignIn(Phone);
            return true;
        });

        public static void Ensure() => _ = started.Value;

        private static long phones = 700000000;

        /// <summary>The signed-in user's uid.</summary>
        public static string Me => ZALDATO.Instance.User.Uid;

        /// <summary>A phone number no account of this process has.</summary>
        public static string NewPhone() => "1" + Interlocked.Increment(ref phones);

        /// <summary>A fresh second account.</summary>
        public static Peer NewPeer() => new Peer(NewPhone());

        /// <summary>Signs the phone in through the tasks, with the app code the server printed.</summary>
        public static void SignIn(string phone)
        {
            Run(ActionTypes.RequestAppCode, new ActionParamer { Str0 = phone, Str1 = CountryCode });
            if (!WaitUntil(() => Server.Accounts.AppCodeFor(CountryCode, phone) != null)) throw new TimeoutException("no app code");
            var code = Server.Accounts.AppCodeFor(CountryCode, phone);
            Run(ActionTypes.PhoneLogin, new ActionParamer { Str0 = phone, Str1 = CountryCode, Str2 = code });
            if (!WaitUntil(() => Server.Accounts.FindByPhone(CountryCode, phone) is Account account
                && ZALDATO.Instance.User?.Uid == account.Uid && DBMarket.Instance.DbHasInit)) throw new TimeoutException("not signed in");
        }

        /// <summary>Runs a task and waits for its SuccessCallback (null data on failure).</summary>
        public static JToken Run(ActionTypes type, ActionParamer para, int timeoutMs = 5000)
        {
            var done = new ManualResetEventSlim();
            JToken reply = null;
            var callback = para.SuccessCallback;
            para.SuccessCallback = data =>
            {
                callback?.Invoke(data);
                reply = data;
                done.Set();
            };
            Market.Instance.RunTask(type, para);
            if (!done.Wait(timeoutMs)) throw new TimeoutException(type + " got no reply");
            return reply;
        }

        public static bool WaitUntil(Func<bool> condition, int timeoutMs = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < timeoutMs)
            {
                Thread.Sleep(20);
            }
            return condition();
        }

        /// <summary>Waits for the core to raise an action type whose result matches.</summary>
        public static TaskResult WaitFor(ActionTypes type, Func<TaskResult, bool> match = null, int timeoutMs = 5000)
        {
            (ActionTypes type, TaskResult result) found = default;
            bool ok = WaitUntil(() =>
            {
                found = Received.FirstOrDefault(r => r.type == type && (match == null || match(r.result)));
                return found.type == type;
            }, timeoutMs);
            if (!ok) throw new TimeoutException(type + " not raised");
            return found.result;
        }
    }

    /// <summary>
    /// A second account, driven over the server stand-in's own HTTP endpoints, as its own client would.
    /// </summary>
    public class Peer
    {
        private static readonly HttpClient http = new HttpClient();
        private long ack;
        public string Ssid { get; }
        public string Uid { get; }

        public Peer(string phone)
        {
            Ssid = Post("connect", new JObject())["data"].Value<string>("ssid");
            Call("RequestAppCode", new JObject { ["Str0"] = phone, ["Str1"] = Core.CountryCode });
            var code = Core.Server.Accounts.AppCodeFor(Core.CountryCode, phone);
            Uid = Call("PhoneLogin", new JObject { ["Str0"] = phone, ["Str1"] = Core.CountryCode, ["Str2"] = code })["result"].Value<string>("uid");
        }

        /// <summary>Sends one verb; returns the reply's data, or throws with the server's error.</summary>
        public JToken Call(string verb, JObject data)
        {
            var reply = Post("rpc", new JObject { ["verb"] = verb, ["ssid"] = Ssid, ["data"] = data });
            if (reply.Value<int>("code") != 0) throw new InvalidOperationException(verb + ": " + reply.Value<string>("error"));
            return reply["data"];
        }

        /// <summary>The pushes that arrived for this peer since the last poll.</summary>
        public List<JObject> Poll(int waitSeconds = 1)
        {
            var reply = JObject.Parse(http.GetStringAsync(Core.Server.BaseUrl + "poll?ssid=" + Ssid + "&ack=" + ack + "&wait=" + waitSeconds).Result);
            ack = reply.Value<long>("last");
            return (reply["data"] as JArray ?? new JArray()).OfType<JObject>().ToList();
        }

        private static JObject Post(string path, JObject body)
        {
            var content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
            return JObject.Parse(http.PostAsync(Core.Server.BaseUrl + path, content).Result.Content.ReadAsStringAsync().Result);
        }
    }

    /// <summary>What the core raises while one action runs.</summary>
    public static class Raised
    {
        /// <summary>Starts the action and returns the first matching event of the type raised after it.</summary>
        public static TaskResult By(ActionTypes type, Action start, Func<TaskResult, bool> match = null, int timeoutMs = 5000)
        {
            var found = new TaskCompletionSource<TaskResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            ReceivedDataHandler handler = (raised, result) =>
            {
                if (raised == type && (match == null || match(result))) found.TrySetResult(result);
            };
            Market.Instance.ReceivedData += handler;
            try
            {
                start();
                if (!found.Task.Wait(timeoutMs)) throw new TimeoutException(type + " not raised");
                return found.Task.Result;
            }
            finally
            {
                Market.Instance.ReceivedData -= handler;
            }
        }
    }
}
