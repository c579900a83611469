using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using setting;
using Xunit;

namespace Zaldato.Tests.Setting
{
    /// <summary>
    /// The settings server as the caller's RequestService sees it: each request takes the next scripted reply.
    /// </summary>
    public class ScriptedRequestService : RequestService, SettingStatics, SettingsUpdateListener
    {
        public readonly ConcurrentQueue<string> Replies = new ConcurrentQueue<string>();
        public readonly ConcurrentQueue<(string url, bool isRetry)> Requests = new ConcurrentQueue<(string, bool)>();
        public readonly ConcurrentQueue<StatData> Stats = new ConcurrentQueue<StatData>();
        public readonly ConcurrentQueue<SettingsData> Updates = new ConcurrentQueue<SettingsData>();

        public void request(string url, bool isRetry, Action<SettingResponse, SettingChannel> callback)
        {
            Requests.Enqueue((url, isRetry));
            Replies.TryDequeue(out string reply);
            ThreadPool.QueueUserWorkItem(_ => callback(SettingsManager.decodeSetting(reply ?? "{\"code\":503}", SettingChannel.http), SettingChannel.http));
        }

        public void doStat(StatData data) => Stats.Enqueue(data);

        public void onSettingsUpdate(SettingsData settingsData, JObject vidInfo) => Updates.Enqueue(settingsData);

        public static string Ok(string key, string value) =>
            new JObject { ["code"] = 200, ["data"] = new JObject { ["configList"] = new JArray { new JObject { ["status"] = 1, ["key"] = key, ["value"] = value } } } }.ToString();

        public static bool WaitUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(20);
            }
            return condition();
        }
    }

    public class SettingsManagerTests
    {
        private static readonly ScriptedRequestService server = new ScriptedRequestService();
        private static readonly List<string> log = new List<string>();
        private static readonly Lazy<bool> started = new Lazy<bool>(() =>
        {
            LogHelper.LogEvent += (s, e) => { lock (log) log.Add(e.Message); };
            SettingsManager.registerListener(server);
            SettingsManager.init(Config(false));
            return true;
        });

        private static SettingsConfig Config(bool autoUpdate) => new SettingsConfig.Builder()
            .requestParams(new SettingsConfig.ReqParams { onlineUrl = "http://127.0.0.1/settings" })
            .requestService(server)
            .settingStatics(server)
            .autoUpdate(autoUpdate)
            .autoUpdateInterval(150)
            .build();

        public SettingsManagerTests() => _ = started.Value;

        private static void UpdateNow(params string[] replies)
        {
            int before = server.Requests.Count + server.Stats.OfType<PostStatsData>().Count();
            foreach (var reply in replies) server.Replies.Enqueue(reply);
            SettingsManager.updateSettings(true);
            Assert.True(ScriptedRequestService.WaitUntil(() => server.Replies.IsEmpty
                && server.Requests.Count + server.Stats.OfType<PostStatsData>().Count() >= before + replies.Length + 1));
            Thread.Sleep(150);
        }

        [Fact]
        public void UpdateNotifiesListenersServesValuesAndIsReadBackByTheNextInit()
        {
            int updates = server.Updates.Count;
            UpdateNow(ScriptedRequestService.Ok("chat_limit", "42"));

            Assert.Equal(updates + 1, server.Updates.Count);
            Assert.Equal("42", SettingsManager.getSettingConfig("chat_limit"));
            Assert.Null(SettingsManager.getSettingConfig("absent"));
            Assert.Contains(server.Stats.OfType<PostStatsData>(), s => s.isSuccess && s.rescode == 200);
            Assert.Contains(server.Stats.OfType<FileIOStatData>(), s => s.isSuccess && s.fileOperation == "write");
            lock (log) Assert.Contains("doUpdateSettings success", log);

            var file = Path.Combine(TestEnvironment.AppData, "zaldato", "settingconfig", "zaldatoSettingConfig");
            Assert.Equal("42", JObject.Parse(File.ReadAllText(file)).Value<string>("chat_limit"));
            SettingsManager.init(Config(false));
            Assert.Equal("42", SettingsManager.getSettingConfig("chat_limit"));
            Assert.Contains(server.Stats.OfType<FileIOStatData>(), s => s.fileOperation == "read_cache");
        }

        [Fact]
        public void AFailedRequestIsRetriedOnceThenGivesUp()
        {
            UpdateNow("{\"code\":500,\"message\":\"busy\"}", ScriptedRequestService.Ok("retry_key", "second"));
            Assert.True(ScriptedRequestService.WaitUntil(() => SettingsManager.getSettingConfig("retry_key") == "second"));
            var last = server.Requests.Reverse().Take(2).ToList();
            Assert.True(last[0].isRetry);
            Assert.False(last[1].isRetry);

            int requests = server.Requests.Count;
            int updates = server.Updates.Count;
            UpdateNow("{\"code\":500,\"message\":\"busy\"}", "{\"code\":501,\"message\":\"down\"}");
            Assert.Equal(requests + 2, server.Requests.Count);
            Assert.Equal(updates, server.Updates.Count);
            Assert.Contains(server.Stats.OfType<PostStatsData>(), s => !s.isSuccess && s.rescode == 501);
        }

        [Fact]
        public void ATimedUpdateWaitsForTheIntervalAfterASuccess()
        {
            UpdateNow(ScriptedRequestService.Ok("timed", "1"));
            int requests = server.Requests.Count;
            SettingsManager.updateSettings(false);
            Thread.Sleep(400);
            Assert.Equal(requests, server.Requests.Count);

            // The timer's own tick refreshes at once.
            server.Replies.Enqueue(ScriptedRequestService.Ok("timed", "2"));
            SettingsManager.init(Config(true));
            SettingsManager.scheduleUpdateTimingTask();
            try
            {
                Assert.True(ScriptedRequestService.WaitUntil(() => SettingsManager.getSettingConfig("timed") == "2"));
            }
            finally
            {
                SettingsManager.stopUpdateTimingTask();
                // Lets a tick that fired before the stop finish before the next test scripts replies.
                Thread.Sleep(600);
                SettingsManager.init(Config(false));
            }
        }
    }
}
