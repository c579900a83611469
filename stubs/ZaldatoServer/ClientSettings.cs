// Stand-in for the messenger's client settings (remote A/B configs): values kept in memory by key. The
// client asks with the request body it built ({bizTypeList:[{groupInfoList:[{keyInfoList:[{key}]}]}]})
// and gets the asked keys it holds as {code:200, data:{configList:[{key, value, status:1, from:0, version}]}},
// over either channel:
//   verb GetClientSettingConfigs {Str0 the body} -> {status:"success", result:"<that reply as text>"}
//   POST /abconfig/config/getClientConfigs  the body -> that reply
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ZaldatoServer
{
    public class ClientSettings
    {
        /// <summary>Setting values by key.</summary>
        public ConcurrentDictionary<string, string> Values { get; } = new ConcurrentDictionary<string, string>();

        internal void Register(StandInServer server)
        {
            server.Connection.Verb("GetClientSettingConfigs", (session, data) =>
                new JObject { ["status"] = "success", ["result"] = Answer(data.Value<string>("Str0")).ToString(Newtonsoft.Json.Formatting.None) });
            server.Route("POST", "/abconfig/config/getClientConfigs", (request, body) => Answer(Encoding.UTF8.GetString(body)));
        }

        private JObject Answer(string body)
        {
            var request = JObject.Parse(string.IsNullOrEmpty(body) ? "{}" : body);
            var keys = request.SelectTokens("bizTypeList[*].groupInfoList[*].keyInfoList[*].key").Select(k => (string)k);
            var configs = new JArray();
            foreach (var key in keys.Distinct())
            {
                if (Values.TryGetValue(key, out var value))
                    configs.Add(new JObject { ["key"] = key, ["value"] = value, ["status"] = 1, ["from"] = 0, ["version"] = "1" });
            }
            return new JObject { ["code"] = 200, ["message"] = "ok", ["data"] = new JObject { ["configList"] = configs } };
        }
    }
}
