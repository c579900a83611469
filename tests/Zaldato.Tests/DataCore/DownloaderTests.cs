using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using Zaldato.DataCore;
using ZaldatoServer;

namespace Zaldato.Tests.DataCore
{
    /// <summary>
    /// Market.Instance.HttpsDownloaderV2 downloading files the server stand-in stores.
    /// </summary>
    public class DownloaderTests : IDisposable
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
        private static StandInServer server => Core.Server;
        private readonly HttpClient http = new HttpClient();

        public DownloaderTests()
        {
            Core.Ensure();
        }

        public void Dispose()
        {
            http.Dispose();
        }

        private async Task<(string url, byte[] data)> Store(int size)
        {
            var data = new byte[size];
            new Random(size).NextBytes(data);
            var reply = await http.PostAsync(server.BaseUrl + "nerv/upload?name=f.jpg", new ByteArrayContent(data));
            return (JObject.Parse(await reply.Content.ReadAsStringAsync()).Value<string>("url"), data);
        }

        private static Task<(string error, byte[] bytes)> Download(string url)
        {
            var done = new TaskCompletionSource<(string, byte[])>(TaskCreationOptions.RunContinuationsAsynchronously);
            Market.Instance.HttpsDownloaderV2.DownloadTask(url, (error, bytes) => done.SetResult((error, bytes)));
            return done.Task.WaitAsync(Timeout);
        }

        [Fact]
        public async Task AUrlDownloadsIntoMemory()
        {
            var (url, data) = await Store(200 * 1024);
            var (error, bytes) = await Download(url);
            Assert.Null(error);
            Assert.Equal(data, bytes);
        }

        [Fact]
        public async Task DownloadsBeyondTheParallelLimitAllArriveAndAMissingFileAnswersError()
        {
            var stored = await Task.WhenAll(Enumerable.Range(1, 14).Select(i => Store(i * 1000)));
            var downloads = stored.Select(s => Download(s.url)).ToList();
            var missing = Download(server.BaseUrl + "nerv/file?id=none");
            var results = await Task.WhenAll(downloads);
            for (int i = 0; i < stored.Length; i++)
            {
                Assert.Null(results[i].error);
                Assert.Equal(stored[i].data, results[i].bytes);
            }
            Assert.Equal(("error", (byte[])null), await missing);
        }
    }
}
