using System;
using System.Net.Http;
using Zaldato.DataCommon;

namespace Zaldato.ChannelNetwork.NetHelper
{
    /// <summary>
    /// Plain HTTP requests outside the messenger connection (GIF search).
    /// </summary>
    internal static class HttpHelper
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>
        /// The body of a GET; a failed request or an error status throws. The request goes to the
        /// backend host setting, whatever scheme, host and port the url names.
        /// </summary>
        internal static string HttpGetString(string url)
        {
            url = "http://" + ApplicationSettings.Instance.BackendHostName + new Uri(url).PathAndQuery;
            using (var response = client.GetAsync(url).GetAwaiter().GetResult())
            {
                response.EnsureSuccessStatusCode();
                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
        }
    }
}
