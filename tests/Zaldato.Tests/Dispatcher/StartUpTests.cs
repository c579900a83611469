using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;
using Zaldato.CommonHelper;
using Zaldato.DataCommon;
using Zaldato.DataModel.Enums;
using Zaldato.Dispatcher;
using Zaldato.Dispatcher.Base;
using Zaldato.Tests.DataCore;
using Zaldato.ZalteLio;
using ZaldatoServer;

namespace Zaldato.Tests.Dispatcher
{
    /// <summary>
    /// The start-up helpers as the start calls them: the A/B settings from the server stand-in's
    /// client settings, and the APM start they switch on.
    /// </summary>
    public class StartUpTests
    {
        private static readonly Lazy<bool> started = new Lazy<bool>(() =>
        {
            Hub.Ensure();
            // The A/B log switch keeps the plain log files on (2), as the tests before these had them.
            Core.Server.ClientSettings.Values[ABSettings.ZALDATO_WINDOW_ENABLE_XLOG] = "2";
            ABSettingConfigHelper.doAppSettingInit();
            return true;
        });

        public StartUpTests() => _ = started.Value;

        /// <summary>Asks for the settings now and waits until the update has been applied.</summary>
        private static void Update()
        {
            var applied = new ManualResetEventSlim();
            ABSettingConfigHelper.updateSettingsImmediately(applied.Set);
            Assert.True(applied.Wait(10000), "no settings update");
        }

        /// <summary>How many times the client asked for the settings over the connection.</summary>
        private static int AskedOverTheConnection() =>
            Manager.Instance.GetDevMessages(DevDataType.Sent).Count(m => m.Value.Value<string>("verb") == "GetClientSettingConfigs");

        [Fact]
        public void SettingsComeFromTheServersClientSettingsAndAreApplied()
        {
            ABSettingData.ZaldatoWindowSettingsChannelPolicy = 0;
            Core.Server.ClientSettings.Values[ABSettings.ZALDATO_WINDOW_QR_SCAN_VERSION] = "v2";
            Core.Server.ClientSettings.Values[ABSettings.ZALDATO_WINDOW_PHOTO_USE_NERV_SIZE_THRESHOLD] = "200";
            int asked = AskedOverTheConnection();

            Update();

            Assert.Equal("v2", ABSettingConfigHelper.getConfigValue(ABSettings.ZALDATO_WINDOW_QR_SCAN_VERSION));
            Assert.Equal("v2", ApplicationSettings.Instance.QrScanVersion);
            Assert.Equal(200, ABSettingData.PhotoUseNervSizeThreshold);
            // Policy 0 asks over http only.
            Assert.Equal(asked, AskedOverTheConnection());
        }

        [Fact]
        public void UnderPolicyTwoTheConnectionIsAskedFirstAndAFailedReplyFallsBackToHttp()
        {
            ABSettingData.ZaldatoWindowSettingsChannelPolicy = 2;
            Core.Server.ClientSettings.Values[ABSettings.ZALDATO_WINDOW_SETTINGS_CHANNEL_POLICY] = "2";
            string key = ABSettings.ZALDATO_WINDOW_CHECK_VERSION_INTERVAL;
            Core.Server.ClientSettings.Values[key] = "11";
            int asked = AskedOverTheConnection();
            Update();
            Assert.Equal("11", ABSettingConfigHelper.getConfigValue(key));
            Assert.Equal(asked + 1, AskedOverTheConnection());

            // The connection's reply fails (a null reply): the retry goes over http.
            var verbs = (Dictionary<string, Func<ServerSession, JObject, JToken>>)typeof(Connection)
                .GetField("verbs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Core.Server.Connection);
            var answer = verbs["GetClientSettingConfigs"];
            Core.Server.Connection.Verb("GetClientSettingConfigs", (session, data) => throw new VerbException(503, "down"));
            try
            {
                Core.Server.ClientSettings.Values[key] = "12";
                Update();
                Assert.Equal("12", ABSettingConfigHelper.getConfigValue(key));
                Assert.Equal(12, ABSettingData.ZaldatoWindowCheckVersionInterval);
                Assert.Equal(asked + 2, AskedOverTheConnection());
            }
            finally
            {
                Core.Server.Connection.Verb("GetClientSettingConfigs", answer);
                Core.Server.ClientSettings.Values[ABSettings.ZALDATO_WINDOW_SETTINGS_CHANNEL_POLICY] = "0";
                Update();
            }
        }

        [Fact]
        public void TheStartsSignInFetchesTheSettings()
        {
            // The saved cookie signs in; the start's first sign-in of the run (Start tests come later).
            Core.Server.ClientSettings.Values[ABSettings.ZALDATO_WINDOW_QR_SCAN_VERSION] = "v3";
            Assert.True(new SignIn(question => null).Run());
            Assert.True(Core.WaitUntil(() => ABSettingConfigHelper.getConfigValue(ABSettings.ZALDATO_WINDOW_QR_SCAN_VERSION) == "v3"));
        }

        [Fact]
        public void TheCrashSettingStartsApmAndTheStartIsReported()
        {
            Core.Server.ClientSettings.Values[ABSettings.WINDOW_CRASH_SDK_ENABLE_CONFIG] = "1";
            Update();

            // Statistics are sent in batches; an immediate report sends the batch.
            ZalteLioManager.Instance.ReadyReport("test_flush", null, true);
            Assert.True(Core.WaitUntil(() => Core.Server.Statistics.Reports.Any(r => (string)r["event"] == "050101999"
                && (string)r["fields"]?["is_apm_sdk_init_in_win"] == "True" && (string)r["fields"]?["apm_sdk_init_in_win_fail_reason"] == "initApm")));
        }
    }
}
