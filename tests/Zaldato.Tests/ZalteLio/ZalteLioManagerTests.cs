using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;
using Zaldato.DataCommon;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.NetModel;
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Models;
using Zaldato.ZalteLio.Modules;
using Zaldato.ZalteLio.Workers;
using ZaldatoServer;

namespace Zaldato.Tests.ZalteLio
{
    /// <summary>
    /// Reports go through ZalteLioManager to the statistics intake of the server stand-in,
    /// reached through the backend_host_name setting.
    /// </summary>
    public class ZalteLioManagerTests
    {
        private static ZalteLioManager Manager => ZalteLioManager.Instance;

        private static StandInServer StartServer(int port = 0)
        {
            var server = new StandInServer(port).Start();
            ApplicationSettings.Instance.BackendHostName = "127.0.0.1:" + server.Port;
            return server;
        }

        private static JObject WaitForEvent(StandInServer server, string eventId, string field, string value, int timeoutMs = 5000)
        {
            var watch = Stopwatch.StartNew();
            do
            {
                var found = server.Statistics.Reports.FirstOrDefault(r => (string)r["event"] == eventId
                    && (field == null || (string)r["fields"]?[field] == value));
                if (found != null) return found;
                Thread.Sleep(20);
            }
            while (watch.ElapsedMilliseconds < timeoutMs);
            return null;
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void ModulesOfEveryAttributeVocabularyArriveWithEventIdAndFields()
        {
            string mark = Guid.NewGuid().ToString("N");
            using (var server = StartServer())
            {
                // 1st/2nd/3rd positional arguments
                Manager.ReadyReport(new AtOperateModule
                {
                    Click = AtOperateModule.AtSource.Online_quote,
                    AtClickType = AtOperateModule.ClickType.HasSearchKey,
                    Buid = mark
                });
                // eventName: with field and name: labels
                Manager.ReadyReport(new MainWindowOpreationModule
                {
                    Content = mark,
                    ShowType = MainWindowOpreationModule.ShowTypeEnum.RedPoint,
                    ClickContent = MainWindowOpreationModule.ClickContentEnum.Story
                });
                // eventId: + isMajor: with field:
                Manager.ReadyReport(new CameraInfoModule { Action = new BaseCameraLinkActionModel { ConvId = mark + "c", IsVideo = 1 } });
                // EventId = with Key = and Value =
                Manager.ReadyReport(new ChatAndMessageModule
                {
                    Opt_Type = ChatAndMessageModule.OptType.Send,
                    Send_Type = ChatAndMessageModule.SendType.Photo,
                    Buid = mark
                });
                // a model with Event = and AliasName = in one field
                Manager.ReadyReport(new AVInfoModule { Action = new Ready { ConvId = mark, SystemCameraAccess = DeviceAccessEnum.DefaultAllow } });
                // param_name = and param_value =; an unset optional field stays out
                Manager.ReadyReport(new RemarkModule
                {
                    Buid = mark,
                    Action = RemarkModule.ActionEnum.Result,
                    Page = RemarkModule.PageEnum.Profile,
                    Modify = RemarkModule.ModifyEnum.Add
                }, true);
                // the file helper report carries its scene and action
                Manager.ReadyReport(new FileHelperModule { Scene = FileHelperModule.SceneEnum.Contact, Action = FileHelperModule.ActionEnum.Click }, true);

                var at = WaitForEvent(server, "01000077", "groupid", mark);
                Assert.NotNull(at);
                Assert.Equal("online_quote", (string)at["fields"]["click"]);
                Assert.Equal("2", (string)at["fields"]["click_type"]);

                var main = WaitForEvent(server, "01000112", "content", mark);
                Assert.NotNull(main);
                Assert.Equal("red", (string)main["fields"]["show_type"]);
                Assert.Equal("click_story", (string)main["fields"]["click_content"]);

                var camera = WaitForEvent(server, "05000043", "conv_id", mark + "c");
                Assert.NotNull(camera);
                Assert.Equal("1", (string)camera["fields"]["is_video"]);
                Assert.Equal("0", (string)camera["fields"]["is_caller"]);

                var chat = WaitForEvent(server, "01008000", "buid", mark);
                Assert.NotNull(chat);
                Assert.Equal("send", (string)chat["fields"]["opt"]);
                Assert.Equal("photo", (string)chat["fields"]["send_type"]);
                Assert.Equal("false", (string)chat["fields"]["is_group"]);

                var ready = WaitForEvent(server, "05000043", "conv_id", mark);
                Assert.NotNull(ready);
                Assert.Equal("Ready", (string)ready["fields"]["action"]);
                Assert.Equal("DefaultAllow", (string)ready["fields"]["system_camera_access"]);

                var remark = WaitForEvent(server, "01000150", "buid", mark);
                Assert.NotNull(remark);
                Assert.Equal("205", (string)remark["fields"]["action"]);
                Assert.Equal("profile", (string)remark["fields"]["page"]);
                Assert.Null(remark["fields"]["source"]);
                // a saved modify is 1; 0 is the editor's opened state
                Assert.Equal("1", (string)remark["fields"]["modify_type"]);

                var fileHelper = WaitForEvent(server, "01000161", "scene", "contact");
                Assert.NotNull(fileHelper);
                Assert.Equal("102", (string)fileHelper["fields"]["action"]);
            }
        }

        [Fact]
        public void BatchedReportWaitsUntilAnImmediateOneSendsTheQueue()
        {
            string mark = Guid.NewGuid().ToString("N");
            using (var server = StartServer())
            {
                Manager.ReadyReport("05000999", new Dictionary<string, string> { { "mark", mark } }, false);
                Thread.Sleep(500);
                Assert.Null(WaitForEvent(server, "05000999", "mark", mark, 0));

                Manager.ReadyReport(4711, new byte[] { 1, 2, 3 }, true);
                Assert.NotNull(WaitForEvent(server, "05000999", "mark", mark));
                Assert.Contains(server.Statistics.Reports, r => (int?)r["uri"] == 4711 && (string)r["msg"] == "AQID");
            }
        }

        [Fact]
        public void StoriesWorkerReportsTheStoryViewedUntilTheNext()
        {
            using (var server = StartServer())
            {
                var worker = Manager.GetWorker<StoriesWorker>();
                worker.SetNewStory(new Story(false) { ObjectId = "s1", Type = "video", IsFriendOfFriends = true },
                    StoriesModule.SourceEnum.Chat);
                Thread.Sleep(100);
                worker.SetNewStory(null, StoriesModule.SourceEnum.SourceFeeds);
                Manager.ReadyReport(new PingPongModule(), true);

                var view = WaitForEvent(server, "01501002", "source", "chat");
                Assert.NotNull(view);
                Assert.Equal("video", (string)view["fields"]["story_type"]);
                Assert.Equal("fof", (string)view["fields"]["view_page"]);
                Assert.True(long.Parse((string)view["fields"]["view_time_ms"]) >= 100);
            }
        }

        [Fact]
        public void UploadIsMeasuredIntoAnHttpQualityBucket()
        {
            using (var server = StartServer())
            {
                // One request per bucket: the bucket is reported right after the upload.
                Manager.UpdateHttpQualityMonitorConfig("{\"max_send_count\":1}");
                Manager.ReadyReport(new PingPongModule(), true);
                Assert.NotNull(WaitForEvent(server, "05000011", null, null));
                Thread.Sleep(200);
                Manager.ReadyReport(new PingPongModule(), true);

                var bucket = WaitForEvent(server, "http_quality", "domain", "127.0.0.1");
                Assert.NotNull(bucket);
                Assert.Equal("/stat/upload", (string)bucket["fields"]["path"]);
                Assert.Equal("1", (string)bucket["fields"]["c_reply_200"]);
                Assert.Equal("{\"200\":1}", (string)bucket["fields"]["rescode_detail"]);
            }
        }

        [Fact]
        public void DnsDomainMapRedirectsTheUploadHost()
        {
            string mark = Guid.NewGuid().ToString("N");
            using (var server = new StandInServer().Start())
            {
                ApplicationSettings.Instance.BackendHostName = "stat.zaldato.invalid:9";
                Manager.UpdateDnsResponse(new ZaldatoDnsResponse("eu", 0, null, null, 0, null, null, null,
                    new Dictionary<string, string> { { "stat.zaldato.invalid", "127.0.0.1:" + server.Port } }));
                try
                {
                    Manager.ReadyReport(new AtOperateModule { Buid = mark }, true);
                    Assert.NotNull(WaitForEvent(server, "01000077", "groupid", mark));
                }
                finally
                {
                    Manager.UpdateDnsResponse(null);
                }
            }
        }

        [Fact]
        public void FailedUploadIsKeptAndSentWithTheNextOne()
        {
            string first = Guid.NewGuid().ToString("N"), second = Guid.NewGuid().ToString("N");
            int port = FreePort();
            ApplicationSettings.Instance.BackendHostName = "127.0.0.1:" + port;
            Manager.ReadyReport(new AtOperateModule { Buid = first }, true);
            Thread.Sleep(1000);

            using (var server = StartServer(port))
            {
                Manager.ReadyReport(new AtOperateModule { Buid = second }, true);
                Assert.NotNull(WaitForEvent(server, "01000077", "groupid", second));
                Assert.NotNull(WaitForEvent(server, "01000077", "groupid", first));
            }
        }
    }
}
