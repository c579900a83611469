using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Zaldato.ZalteLio;
using Zaldato.ChannelNetwork.Config;
using Zaldato.ChannelNetwork.Connection;
using Zaldato.ChannelNetwork.Helper;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;
using Zaldato.DataModel;
using Newtonsoft.Json.Linq;

namespace Zaldato.ChannelNetwork.Managers
{
    /// <summary>
    /// The client's session with the server: the ssid the server gave on connect, the account and
    /// cookie a sign-in gave, and the HTTP exchanges that carry them.
    /// </summary>
    internal class Session
    {
        /// <summary>
        /// Single session instance, created lazily on first access and shared by callers.
        /// </summary>
        private static readonly Lazy<Session> lazy = new Lazy<Session>(() => new Session());

        internal static Session Instance => lazy.Value;

        private readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        internal string Ssid { get; private set; }

        internal string Uid { get; private set; }

        internal string Cookie { get; private set; }

        internal string BaseUrl => "http://" + NetConfig.Host + "/";

        /// <summary>
        /// Posts a JSON body and gives the reply's JSON; a transport failure or timeout throws.
        /// </summary>
        internal async Task<JObject> PostAsync(string path, JObject body, int timeoutSeconds, CancellationToken token)
        {
            using (var content = new StringContent(body.ToString(Newtonsoft.Json.Formatting.None), Encoding.UTF8, "application/json"))
                return await SendAsync(new HttpRequestMessage(HttpMethod.Post, BaseUrl + path) { Content = content }, timeoutSeconds, token);
        }

        internal Task<JObject> GetAsync(string pathAndQuery, int timeoutSeconds, CancellationToken token)
        {
            return SendAsync(new HttpRequestMessage(HttpMethod.Get, BaseUrl + pathAndQuery), timeoutSeconds, token);
        }

        private async Task<JObject> SendAsync(HttpRequestMessage request, int timeoutSeconds, CancellationToken token)
        {
            using (request)
            using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                timeout.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
                using (var response = await client.SendAsync(request, timeout.Token))
                {
                    response.EnsureSuccessStatusCode();
                    return JObject.Parse(await response.Content.ReadAsStringAsync(timeout.Token));
                }
            }
        }

        /// <summary>
        /// Keeps the ssid of a connect; a refused sign-in drops the account it was for.
        /// </summary>
        internal void Connected(string ssid, bool signOff)
        {
            Ssid = ssid;
            if (signOff)
            {
                Uid = null;
                Cookie = null;
            }
        }

        /// <summary>
        /// Keeps the account and cookie that a sign-in reply carries ({uid, cookie}).
        /// </summary>
        internal void SignedIn(JObject session)
        {
            if (session == null)
                return;
            Uid = session.Value<string>("uid");
            Cookie = session.Value<string>("cookie");
            LogHelper.Info("signed in as " + Uid);
        }

        /// <summary>
        /// Forgets the ssid, so the next connect starts a new session; signing off also forgets the account.
        /// </summary>
        internal void Reset(bool signOff)
        {
            Connected(null, signOff);
        }
    }
}
