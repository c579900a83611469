// Stand-in for the messenger's client settings (remote A/B configs asked for over the connection):
// values kept in memory by key. GetClientSettingConfigs reads the request body the client built (Str0:
// {bizTypeList:[{groupInfoList:[{keyInfoList:[{key}]}]}]}) and answers the asked keys it holds as
// {status:"success", result:"{code:200, data:{configList:[{key, value, status:1, from:0, version}]}}"}.
using System.Collections.Concurrent;
using System.Linq;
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
            {
                var request = JObject.Parse(data.Value<string>("Str0") ?? "{}");
                var keys = request.SelectTokens("bizTypeList[*].groupInfoList[*].keyInfoList[*].key").Select(k => (string)k);
                var configs = new JArray();
                foreach (var key in keys.Distinct())
                {
                    if (Values.TryGetValue(key, out var value))
                        configs.Add(new JObject { ["key"] = key, ["value"] = value, ["status"] = 1, ["from"] = 0, ["version"] = "1" });
                }
                var result = new JObject { ["code"] = 200, ["message"] = "ok", ["data"] = new JObject { ["configList"] = configs } };
                return new JObject { ["status"] = "success", ["result"] = result.ToString(Newtonsoft.Json.Formatting.None) };
            });
        }
    }
}
