using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using cppcli_titancpp;
using Newtonsoft.Json.Linq;
using Xunit;
using Zaldato.DataCommon;
using Zaldato.DataCore;
using Zaldato.DataCore.Tasks;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using ZaldatoServer;

namespace Zaldato.Tests.DataCore
{
    /// <summary>
    /// File transfer through ZensalioNervTask.Instance (built by Market) and the Nerv engine
    /// stand-in, against the core's one server.
    /// </summary>
    public class NervTaskTests
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
        private static StandInServer Server => Core.Server;
        private readonly string dir = Path.Combine(TestEnvironment.AppData, "nervtask-" + Guid.NewGuid().ToString("N"));

        public NervTaskTests()
        {
            Core.Ensure();
            Directory.CreateDirectory(dir);
        }

        private string NewFile(string name, int size)
        {
            var data = new byte[size];
            new Random(size).NextBytes(data);
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        private static string Key(string name) => name + Guid.NewGuid().ToString("N");

        [Fact]
        public async Task AFileUploadedThroughTheTaskDownloadsBackIdentical()
        {
            string source = NewFile("report.pdf", 300 * 1024);
            var uploaded = new TaskCompletionSource<CompletedCallbackArgs>();
            int percent = 0;
            ZensalioNervTask.Instance.UploadFile(Key("up"), source, FileType.File, uploaded.SetResult, p => percent = p.Percent);
            CompletedCallbackArgs up = await uploaded.Task.WaitAsync(Timeout);
            Assert.False(up.IsError);
            Assert.Equal(NervRetCode.NERV_RET_OK, up.NervData.RetCode);
            Assert.Equal(100, percent);

            string target = Path.Combine(dir, "down", "report.pdf");
            var downloaded = new TaskCompletionSource<CompletedCallbackArgs>();
            ZensalioNervTask.Instance.DownloadFile(Key("down"), up.FileUrl, target, FileType.File, downloaded.SetResult, null, false);
            CompletedCallbackArgs down = await downloaded.Task.WaitAsync(Timeout);
            Assert.False(down.IsError);
            Assert.Equal(target, down.FilePath);
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(target));
        }

        [Fact]
        public async Task AVideoSentInABatchGivesItsThumbnailAsCoverAndAnUnknownVideoGivesAnError()
        {
            ZALDATO.Instance.User.Uid = ZALDATO.Instance.User.Uid ?? "nerv-user";
            string video = NewFile("clip.mp4", 5000), thumb = NewFile("clip.jpg", 1200);
            var batch = new TaskCompletionSource<CompletedCallbackArgs>();
            ZensalioNervTask.Instance.UploadFileBatch(Key("batch"), video, thumb, "peer", new JObject { ["type"] = "video" }, FileType.Video, batch.SetResult);
            CompletedCallbackArgs result = await batch.Task.WaitAsync(Timeout);
            Assert.False(result.IsError);
            string objectUrl = JObject.Parse(result.ResultJson)["result"]["files"].Value<string>("object_url");

            var cover = new TaskCompletionSource<CompletedCallbackArgs>();
            ZensalioNervTask.Instance.GetVideoThumbnailUrl(objectUrl, cover.SetResult);
            CompletedCallbackArgs found = await cover.Task.WaitAsync(Timeout);
            Assert.False(found.IsError);
            using (var http = new HttpClient())
                Assert.Equal(File.ReadAllBytes(thumb), await http.GetByteArrayAsync(found.FilePath));

            var none = new TaskCompletionSource<CompletedCallbackArgs>();
            ZensalioNervTask.Instance.GetVideoThumbnailUrl(Server.BaseUrl + "nerv/file?id=none", none.SetResult);
            Assert.True((await none.Task.WaitAsync(Timeout)).IsError);
        }

        [Fact]
        public async Task CancellingADownloadTellsTheCallersWaitingOnItsKeyAndFreesTheKey()
        {
            // Accepts the connection and never answers, so the download stays running.
            var stall = new TcpListener(IPAddress.Loopback, 0);
            stall.Start();
            try
            {
                string url = "http://127.0.0.1:" + ((IPEndPoint)stall.LocalEndpoint).Port + "/file";
                string key = Key("cancel"), target = Path.Combine(dir, "a.bin");
                var first = new TaskCompletionSource<CompletedCallbackArgs>();
                var second = new TaskCompletionSource<CompletedCallbackArgs>();
                ZensalioNervTask.Instance.DownloadFile(key, url, target, FileType.File, first.SetResult, null, false);
                ZensalioNervTask.Instance.DownloadFile(key, url, target, FileType.File, second.SetResult, null, false);

                bool acked = false;
                Market.Instance.RunTask(ActionTypes.CancelNervDownload, new ActionParamer { Str0 = key, onDispatcherAckCallback = () => acked = true });
                Assert.True(acked);
                Assert.True((await second.Task.WaitAsync(Timeout)).IsError);
                Assert.False(first.Task.IsCompleted);

                // Under the freed key a new download runs; a missing file fails with the engine's error.
                var missing = new TaskCompletionSource<CompletedCallbackArgs>();
                ZensalioNervTask.Instance.DownloadFile(key, Server.BaseUrl + "nerv/file?id=none", target, FileType.File, missing.SetResult, null, false);
                CompletedCallbackArgs failed = await missing.Task.WaitAsync(Timeout);
                Assert.True(failed.IsError);
                Assert.Equal(404, failed.ErrorCode);
                Assert.Equal(NervCompleteCallbackType.NERV_COMPLETE_CALLBACK_TYPE_ERROR, failed.NervData.CompleteCallbackType);
                Assert.False(File.Exists(target));
            }
            finally
            {
                stall.Stop();
            }
        }
    }
}
