using System;
using System.Net.Http;

namespace Zaldato.ChannelNetwork.NetHelper
{
    /// <summary>
    /// Plain HTTP requests outside the messenger connection (GIF search).
    /// </summary>
    internal static class HttpHelper
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>
        /// The body of a GET; a failed request or an error status throws.
        /// </summary>
        internal static string HttpGetString(string url)
        {
            using (var response = client.GetAsync(url).GetAwaiter().GetResult())
            {
                response.EnsureSuccessStatusCode();
                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
        }
    }
}
