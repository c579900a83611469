using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using setting;
using Zaldato.DataCommon;
using Zaldato.DataCore;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Xunit;

namespace Zaldato.Tests.DataCore
{
    /// <summary>
    /// The signed-in account's own requests, the dev-tools message log and monitor logging.
    /// (AppLog, job 33, is called by nothing, so it has no test.)
    /// </summary>
    public class AccountTests
    {
        private static ZaldatoServer.Account AccountA => Core.Server.Accounts.FindByPhone(Core.CountryCode, Core.Phone);

        [Fact]
        public void ProfileGdprServiceTimeAndActivityReachTheAccount()
        {
            Core.Ensure();
            var account = AccountA;
            var profile = Core.Run(ActionTypes.GetMyProfile, new ActionParamer())["result"];
            Assert.Equal(account.Uid, profile.Value<string>("uid"));
            Assert.Equal(Core.Phone, profile.Value<string>("phone_number"));

            account.AcceptedGdpr = false;
            UserSettings.Instance.HasAcceptedGdpr = false;
            Market.Instance.RunTask(ActionTypes.AcceptGDPR, new ActionParamer());
            Assert.True(Core.WaitUntil(() => account.AcceptedGdpr && UserSettings.Instance.HasAcceptedGdpr));

            long stamp = DateTime.UtcNow.Ticks;
            Core.Run(ActionTypes.ReportAppServiceTime, new ActionParamer { TimeStamp0 = stamp });
            Assert.Equal(stamp, account.LastServiceTime.Value<long>("TimeStamp0"));

            var active = account.LastActive = DateTime.UtcNow.AddMinutes(-5);
            Core.Run(ActionTypes.NotifyUserIsActive, new ActionParamer());
            Assert.True(account.LastActive > active);
        }

        [Fact]
        public void ClientSettingConfigsAnswerTheAskedKeys()
        {
            Core.Ensure();
            string key = "k" + Guid.NewGuid().ToString("N"), other = "k" + Guid.NewGuid().ToString("N");
            Core.Server.ClientSettings.Values[key] = "on";
            Core.Server.ClientSettings.Values[other] = "not asked";
            // The body ABSettingConfigHelper builds, with the keys it asks for.
            var body = new JObject
            {
                ["uid"] = AccountA.Uid,
                ["bizTypeList"] = new JArray(new JObject
                {
                    ["bizType"] = "client",
                    ["groupInfoList"] = new JArray(new JObject
                    {
                        ["groupName"] = "zaldato",
                        ["keyInfoList"] = new JArray(new JObject { ["key"] = key }, new JObject { ["key"] = "unknown" })
                    })
                })
            };

            var reply = Core.Run(ActionTypes.GetClientSettingConfigs, new ActionParamer { Str0 = body.ToString() });
            Assert.Equal("success", reply.Value<string>("status"));
            var settings = SettingsManager.decodeSetting(reply.Value<string>("result"), SettingChannel.zaldato);
            Assert.True(settings.success);
            Assert.Equal(new JObject { [key] = "on" }, settings.settingsData.getAppSettings());
        }

        [Fact]
        public void TheDevToolsLogRecordsSentAndReceivedMessages()
        {
            Core.Ensure();
            var raised = new ConcurrentQueue<(DevDataType type, JObject message)>();
            ReceivedDevDataHandler handler = (type, data) => raised.Enqueue((type, data.Value));
            Market.Instance.ReceivedDevData += handler;
            try
            {
                var marker = Guid.NewGuid().ToString("N");
                Core.Run(ActionTypes.ReportAppServiceTime, new ActionParamer { Str0 = marker });
                Func<JObject, bool> sent = m => m.Value<string>("verb") == "ReportAppServiceTime" && m["data"]?.Value<string>("Str0") == marker;
                Assert.Contains(Market.Instance.GetDevMessages(DevDataType.Sent), m => sent(m.Value));
                Assert.Contains(raised, r => r.type == DevDataType.Sent && sent(r.message));

                Core.Server.Connection.Push(Market.Instance.SSID, "DevProbe", "probe", new JObject { ["marker"] = marker });
                Func<JObject, bool> pushed = m => (m["data"]?["edata"] as JObject)?.Value<string>("marker") == marker;
                Assert.True(Core.WaitUntil(() => Market.Instance.GetDevMessages(DevDataType.Incoming).Any(m => pushed(m.Value))));
                Assert.Contains(Market.Instance.GetDevMessages(DevDataType.Received), m => pushed(m.Value));
                Assert.Contains(raised, r => r.type == DevDataType.Received && pushed(r.message));

                // Each log keeps the newest 50.
                for (int i = 0; i < 50; i++)
                    Core.Run(ActionTypes.NotifyUserIsActive, new ActionParamer { Int0 = i + 1 });
                var log = Market.Instance.GetDevMessages(DevDataType.Sent).Select(m => m.Value).ToList();
                Assert.Equal(50, log.Count);
                Assert.DoesNotContain(log, m => sent(m));
                Assert.Contains(log, m => m.Value<string>("verb") == "NotifyUserIsActive" && m["data"].Value<int>("Int0") == 50);
            }
            finally
            {
                Market.Instance.ReceivedDevData -= handler;
            }
        }

        [Fact]
        public void MonitorEventsAreLoggedWithTheirValues()
        {
            Core.Ensure();
            string info = Guid.NewGuid().ToString("N"), failure = Guid.NewGuid().ToString("N");
            Market.Instance.Monitor(LogTypes.Bi, new ActionParamer { Str0 = info });
            Market.Instance.Monitor(LogTypes.Error, new ActionParamer { Str0 = failure, Int0 = 7 });

            var path = Path.Combine(TestEnvironment.AppData, "zaldato", "logs", "zaldato_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            string text;
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var reader = new StreamReader(stream))
                text = reader.ReadToEnd();
            var lines = text.Split('\n');
            Assert.Contains(lines, l => l.Contains("[INFO]") && l.Contains("[Monitor] Bi {\"Str0\":\"" + info + "\"}"));
            Assert.Contains(lines, l => l.Contains("[WARN]") && l.Contains("[Monitor] Error {\"Str0\":\"" + failure + "\",\"Int0\":7}"));
        }
    }
}
