// Stand-in for the feedback service: hands a signed-in account a token for the feedback form and keeps
// each form posted with a token it handed out.
//   verb GetThirdSsoToken {Str0 page url, Str1 uid}      -> {result:{token}}
//   POST /web-infrastructure-client/feedback/add-feedback  form fields (token, uid, content, email, ...)
//                                                           -> {code:0} | {code:401}
//   GET  /feedback/list                                     -> [form fields, ...]
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;

namespace ZaldatoServer
{
    public class FeedbackIntake
    {
        /// <summary>Uid by token handed out.</summary>
        private readonly ConcurrentDictionary<string, string> tokens = new ConcurrentDictionary<string, string>();
        private readonly List<JObject> received = new List<JObject>();

        /// <summary>Forms kept so far, oldest first.</summary>
        public List<JObject> Received
        {
            get { lock (received) return received.ToList(); }
        }

        internal void Register(StandInServer server)
        {
            server.Connection.Verb("GetThirdSsoToken", (session, data) =>
            {
                string token = Guid.NewGuid().ToString("N");
                tokens[token] = Groups.SignedIn(session);
                return new JObject { ["result"] = new JObject { ["token"] = token } };
            });
            server.Route("POST", "/web-infrastructure-client/feedback/add-feedback", (request, body) =>
            {
                var fields = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
                var form = new JObject();
                foreach (string key in fields.AllKeys.Where(k => k != null))
                    form[key] = fields[key];
                if (!tokens.TryGetValue(form.Value<string>("token") ?? "", out string uid) || uid != form.Value<string>("uid"))
                    return new JObject { ["code"] = 401, ["message"] = "bad token" };
                form["received"] = DateTime.UtcNow.ToString("o");
                lock (received) received.Add(form);
                return new JObject { ["code"] = 0 };
            });
            server.Route("GET", "/feedback/list", (request, body) =>
            {
                lock (received) return new JArray(received);
            });
        }
    }
}
