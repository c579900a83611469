using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using cppcli_titancpp;
using Newtonsoft.Json.Linq;
using Xunit;
using ZaldatoServer;

namespace Zaldato.Tests.Titancpp
{
    /// <summary>
    /// Drives the Nerv engine the way 015's ZensalioNervServices does, against the server stand-in.
    /// </summary>
    public class NervTransferTests : IDisposable
    {
        private readonly StandInServer server = new StandInServer().Start();
        private readonly string dir = Path.Combine(TestEnvironment.AppData, "nerv-" + Guid.NewGuid().ToString("N"));

        public NervTransferTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>Records the callbacks of one task; Done ends with true or the error code.</summary>
        private class Callback : NervCallback
        {
            public readonly TaskCompletionSource<int?> Done = new TaskCompletionSource<int?>(TaskCreationOptions.RunContinuationsAsynchronously);
            public readonly List<sbyte> Percents = new List<sbyte>();
            public NervResponse Response;

            public override void OnStart(NervTask t, bool isRetry) { }
            public override void OnProgress(NervTask t, sbyte percent, long fileSize, long transferSize) { lock (Percents) Percents.Add(percent); }
            public override void OnCompleted(NervTask t) { Response = t.GetResponse(); Done.SetResult(null); }
            public override void OnError(NervTask t, int code) { Done.SetResult(code); }
            public override void OnStatistics(NervTask t, Dictionary<int, string> stat) { }
        }

        private Nerv InitNerv(int port)
        {
            cppcli_titancpp.Titancpp titancpp = cppcli_titancpp.Titancpp.Init(null, null, null);
            return titancpp.InitNerv(new NervConfig(0, true, false, 2, true, false, dir, 3L << 30, 200L << 20, 604800, true, null, "127.0.0.1:" + port));
        }

        /// <summary>Starts the request and waits for its end: null on success, else the error code.</summary>
        private static async Task<int?> Run(Nerv nerv, NervRequestBuilder builder, Callback callback = null)
        {
            callback = callback ?? new Callback();
            nerv.NewTask(builder.SetCallBack(callback).Build()).Start();
            return await callback.Done.Task.WaitAsync(TimeSpan.FromSeconds(30));
        }

        private string NewFile(string name, int size)
        {
            var data = new byte[size];
            new Random(size).NextBytes(data);
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        [Fact]
        public async Task AnUploadedFileReachesTheFileStoreAndDownloadsBackIdentical()
        {
            Nerv nerv = InitNerv(server.Port);
            string source = NewFile("voice.amr", 300 * 1024);

            var upload = new Callback();
            Assert.Null(await Run(nerv, NervRequestBuilder.Create().UploadEx(NervUploadType.FILE).SetFilePath(source), upload));
            string url = upload.Response.Url();
            Assert.Equal(100, upload.Percents[upload.Percents.Count - 1]);
            using (var http = new HttpClient())
                Assert.Equal(File.ReadAllBytes(source), await http.GetByteArrayAsync(url));

            string target = Path.Combine(dir, "down", "voice.amr");
            var download = new Callback();
            Assert.Null(await Run(nerv, NervRequestBuilder.Create().DownloadEx(NervDownloadType.NONE).SetFilePath(target).SetUrl(url), download));
            Assert.Equal(target, download.Response.FilePath());
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(target));
            Assert.True(download.Percents.Count > 1);
            Assert.Equal(100, download.Percents[download.Percents.Count - 1]);
        }

        [Fact]
        public async Task ABatchUploadAnswersWithItsFilesAndTheThumbnailBecomesTheVideoCover()
        {
            Nerv nerv = InitNerv(server.Port);
            string video = NewFile("clip.mp4", 4000), thumb = NewFile("clip.jpg", 1000);

            var batch = new Callback();
            NervRequestBuilder builder = NervRequestBuilder.Create();
            builder.UploadBatch("task1", (int)NervContentType.Mp4, new Dictionary<NervBatchUploadTaskExtInfoKey, string> {
                    { NervBatchUploadTaskExtInfoKey.IMOIMUPLOADJSONDATA, "{\"uid\":\"u1\"}" }
                })
                .AddSubtask("object_url", video, 61, new Dictionary<int, string>());
            builder.AddSubtask("thumbnail_url", thumb, 61, new Dictionary<int, string>());
            Assert.Null(await Run(nerv, builder, batch));

            // The shape SendPhotoMessage_NervBatch reads.
            JObject root = JObject.Parse(batch.Response.Result());
            Assert.Equal("success", root.Value<string>("status"));
            string objectUrl = root["result"]["files"].Value<string>("object_url");
            Assert.Equal(objectUrl, batch.Response.Url());
            Assert.NotNull(root["result"]["object_data"].Value<string>("object_id"));

            var cover = new TaskCompletionSource<string>();
            nerv.FetchM3u8Url(objectUrl, new CoverCallback(cover), 0, false);
            string coverUrl = await cover.Task.WaitAsync(TimeSpan.FromSeconds(30));
            using (var http = new HttpClient())
                Assert.Equal(File.ReadAllBytes(thumb), await http.GetByteArrayAsync(coverUrl));
        }

        private class CoverCallback : NervM3u8UrlFetchCallback
        {
            private readonly TaskCompletionSource<string> cover;
            public CoverCallback(TaskCompletionSource<string> cover) { this.cover = cover; }
            public override void OnSuccess(NervM3U8UrlFetchCode code, string topUrl, Dictionary<string, string> progMap, string coverUrl, string extStr) { cover.SetResult(coverUrl); }
            public override void OnError(int seq, int errStage, int errCode) { cover.SetResult("error " + errCode); }
        }

        [Fact]
        public async Task FailedTransfersReachOnErrorAndLeaveNoFile()
        {
            // An unknown id: the file store answers 404 and nothing is left at the target.
            string target = Path.Combine(dir, "missing.bin");
            Assert.Equal(404, await Run(InitNerv(server.Port),
                NervRequestBuilder.Create().DownloadEx(NervDownloadType.FILE).SetFilePath(target).SetUrl(server.BaseUrl + "nerv/file?id=nope")));
            Assert.False(File.Exists(target));
            Assert.Empty(Directory.GetFiles(dir));

            // The server down: no HTTP status, code -1.
            string source = NewFile("photo.jpg", 1000);
            int port = server.Port;
            server.Dispose();
            Assert.Equal(-1, await Run(InitNerv(port), NervRequestBuilder.Create().UploadEx(NervUploadType.IMAGE).SetFilePath(source)));
        }
    }
}
