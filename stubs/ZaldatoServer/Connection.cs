// Stand-in for the messenger's connection front: sessions, the request POST that carries each verb,
// and the long-poll that hands each session its pushes.
//   POST /connect    {ssid, cookie}         -> {code, data:{ssid, reset, sign_off, uid, ts_nano, dc}}
//   GET  /poll?ssid=&ack=&wait=             -> {code, last, data:[{data:{type, name, edata}}, ...]}
// A push stays queued until a later poll acks its number (last), so none is lost with a dropped poll.
//   POST /rpc        {verb, seq, ssid, data} -> {code:0, data[, session:{uid, cookie}]} | {code, error}
//   POST /disconnect {ssid, sign_off}
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace ZaldatoServer
{
    /// <summary>One client connection: its id, the account signed in on it and its queued pushes.</summary>
    public class ServerSession
    {
        internal readonly List<(long seq, JObject push)> Pushes = new List<(long, JObject)>();
        internal long LastSeq;
        /// <summary>
        /// Completed by the next push, waking every poll that waits (an abandoned one included).
        /// </summary>
        internal TaskCompletionSource<bool> Arrived = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public string Ssid { get; internal set; }

        /// <summary>Null until a sign-in verb binds an account.</summary>
        public Account Account { get; set; }
    }

    /// <summary>Thrown by a verb handler: the request fails with this code and text.</summary>
    public class VerbException : Exception
    {
        public int Code { get; }

        public VerbException(int code, string message) : base(message)
        {
            Code = code;
        }
    }

    public class Connection
    {
        private readonly ConcurrentDictionary<string, ServerSession> sessions = new ConcurrentDictionary<string, ServerSession>();
        private readonly Dictionary<string, Func<ServerSession, JObject, JToken>> verbs =
            new Dictionary<string, Func<ServerSession, JObject, JToken>>(StringComparer.OrdinalIgnoreCase);
        private StandInServer server;

        /// <summary>Added to the server clock that each connect reports (tests move it).</summary>
        public TimeSpan ClockOffset { get; set; }

        /// <summary>Data-centre name reported on connect and as the DNS region.</summary>
        public string Dc { get; set; } = "local";

        /// <summary>Statistics host replacements handed out in the DNS map.</summary>
        public Dictionary<string, string> DomainMap { get; } = new Dictionary<string, string>();

        public List<ServerSession> Sessions => sessions.Values.ToList();

        /// <summary>Raised when a session signs in: by its cookie on connect, or by a verb.</summary>
        public event Action<ServerSession> SignedIn;

        /// <summary>Registers the handler of a verb; it gets the caller's session and the request data.</summary>
        public void Verb(string name, Func<ServerSession, JObject, JToken> handler)
        {
            verbs[name] = handler;
        }

        public ServerSession Find(string ssid)
        {
            sessions.TryGetValue(ssid ?? "", out var session);
            return session;
        }

        /// <summary>Queues a push for one session; false when the session is unknown.</summary>
        public bool Push(string ssid, string type, string name, JToken edata)
        {
            var session = Find(ssid);
            if (session == null) return false;
            Push(session, type, name, edata);
            return true;
        }

        public void Push(ServerSession session, string type, string name, JToken edata)
        {
            var push = new JObject { ["data"] = new JObject { ["type"] = type, ["name"] = name, ["edata"] = edata } };
            lock (session.Pushes)
            {
                session.Pushes.Add((++session.LastSeq, push));
                session.Arrived.TrySetResult(true);
                session.Arrived = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            }
        }

        /// <summary>Queues a push for every session the account is signed in on.</summary>
        public void PushToAccount(string uid, string type, string name, JToken edata)
        {
            foreach (var session in sessions.Values.Where(s => s.Account != null && s.Account.Uid == uid))
                Push(session, type, name, edata);
        }

        internal void Register(StandInServer server)
        {
            this.server = server;
            server.Route("POST", "/connect", (request, body) => Reply(Connect(Parse(body))));
            server.Route("GET", "/poll", (request, body) => Poll(request));
            server.Route("POST", "/rpc", (request, body) => Rpc(Parse(body)));
            server.Route("POST", "/disconnect", (request, body) => Disconnect(Parse(body)));
        }

        private JToken Connect(JObject body)
        {
            var ssid = body.Value<string>("ssid");
            var session = Find(ssid);
            bool reset = session == null && !string.IsNullOrEmpty(ssid);
            bool signOff = false;
            if (session == null)
            {
                session = new ServerSession { Ssid = Guid.NewGuid().ToString("N") };
                // A new session is signed in again by its cookie; a cookie no account holds is signed off.
                var cookie = body.Value<string>("cookie");
                if (!string.IsNullOrEmpty(cookie))
                {
                    session.Account = server.Accounts.FindByCookie(cookie);
                    signOff = session.Account == null;
                }
                sessions[session.Ssid] = session;
                Push(session, "SignupStructure", "imodns", DnsMap());
                if (session.Account != null) SignedIn?.Invoke(session);
            }
            var now = DateTime.UtcNow + ClockOffset;
            return new JObject
            {
                ["ssid"] = session.Ssid,
                ["reset"] = reset,
                ["sign_off"] = signOff,
                ["uid"] = session.Account?.Uid,
                ["ts_nano"] = (now - DateTime.UnixEpoch).Ticks * 100,
                ["dc"] = Dc
            };
        }

        private async Task<JToken> Poll(HttpListenerRequest request)
        {
            var session = Find(request.QueryString["ssid"]);
            if (session == null) return Error(401, "unknown session");
            int.TryParse(request.QueryString["wait"], out int wait);
            long.TryParse(request.QueryString["ack"], out long ack);
            Task arrived = null;
            lock (session.Pushes)
            {
                session.Pushes.RemoveAll(p => p.seq <= ack);
                if (session.Pushes.Count == 0)
                    arrived = session.Arrived.Task;
            }
            if (arrived != null)
                await Task.WhenAny(arrived, Task.Delay(TimeSpan.FromSeconds(Math.Clamp(wait, 0, 60))));
            lock (session.Pushes)
            {
                var reply = Reply(new JArray(session.Pushes.Select(p => p.push)));
                reply["last"] = session.Pushes.Count > 0 ? session.Pushes.Last().seq : ack;
                return reply;
            }
        }

        private JToken Rpc(JObject body)
        {
            var session = Find(body.Value<string>("ssid"));
            if (session == null) return Error(401, "unknown session");
            var verb = body.Value<string>("verb") ?? "";
            if (!verbs.TryGetValue(verb, out var handler)) return Error(404, "unknown verb " + verb);
            var before = session.Account;
            try
            {
                var reply = Reply(handler(session, body["data"] as JObject ?? new JObject()));
                // A sign-in hands the client the session's account and cookie.
                if (session.Account != null && session.Account != before)
                {
                    reply["session"] = new JObject { ["uid"] = session.Account.Uid, ["cookie"] = session.Account.Cookie };
                    SignedIn?.Invoke(session);
                }
                return reply;
            }
            catch (VerbException e)
            {
                return Error(e.Code, e.Message);
            }
        }

        private JToken Disconnect(JObject body)
        {
            if (sessions.TryRemove(body.Value<string>("ssid") ?? "", out var session)
                && body.Value<bool>("sign_off") && session.Account != null)
                server.Accounts.SignOff(session.Account);
            return Reply(null);
        }

        /// <summary>The address map a client gets on a new session: this server and the host replacements.</summary>
        private JObject DnsMap()
        {
            return new JObject
            {
                ["region"] = Dc,
                ["ask_again_ms"] = 3600000,
                ["ips"] = new JArray { new JObject { ["ip"] = "127.0.0.1", ["ports"] = new JArray(server.Port), ["ttl"] = 3600 } },
                ["prior"] = new JArray("http-lp"),
                ["httplp"] = new JArray { new JObject { ["domain"] = "127.0.0.1", ["host"] = "127.0.0.1:" + server.Port, ["ttl"] = 3600 } },
                ["domain_map"] = JObject.FromObject(DomainMap)
            };
        }

        private static JObject Parse(byte[] body)
        {
            return body.Length == 0 ? new JObject() : JObject.Parse(Encoding.UTF8.GetString(body));
        }

        private static JObject Reply(JToken data)
        {
            return new JObject { ["code"] = 0, ["data"] = data ?? JValue.CreateNull() };
        }

        private static JObject Error(int code, string error)
        {
            return new JObject { ["code"] = code, ["error"] = error };
        }
    }
}
