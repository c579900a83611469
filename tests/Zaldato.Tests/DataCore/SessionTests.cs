using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Zaldato.DataCommon;
using Zaldato.DataCore;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Xunit;

using static Zaldato.Tests.DataCore.Core;

namespace Zaldato.Tests.DataCore
{
    /// <summary>
    /// Start, sign-in, connection and sign-off of the one client. Tests that move the client to
    /// another account or connection put user A back, signed in and connected, at their end.
    /// </summary>
    public class SessionTests
    {
        private static readonly HttpClient http = new HttpClient();


        private static string UidA => Core.Server.Accounts.FindByPhone(Core.CountryCode, Core.Phone).Uid;

        /// <summary>The server's session of the client (null when the server no longer knows it).</summary>
        private static ZaldatoServer.ServerSession ClientSession => Core.Server.Connection.Find(Market.Instance.SSID);

        /// <summary>Waits for an event the core raises after the given count of raised events.</summary>
        private static TaskResult RaisedAfter(int mark, ActionTypes type, Func<TaskResult, bool> match = null)
        {
            TaskResult found = default;
            Assert.True(Core.WaitUntil(() => Core.Received.Skip(mark).Any(r =>
            {
                found = r.result;
                return r.type == type && (match == null || match(r.result));
            })), type + " not raised");
            return found;
        }

        /// <summary>Connects again if needed and signs user A back in.</summary>
        private static void Restore()
        {
            Market.Instance.RunTask(ActionTypes.Reconnect, new ActionParamer { BoolValue0 = true });
            Core.SignIn(Core.Phone);
            Assert.True(Core.WaitUntil(() => ClientSession?.Account?.Uid == UidA));
        }

        private static JObject Scan(string token, string phone)
        {
            var body = new JObject { ["token"] = token, ["phone"] = phone, ["phone_cc"] = Core.CountryCode };
            var content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
            return JObject.Parse(http.PostAsync(Core.Server.BaseUrl + "qr/scan", content).Result.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void TheStartedCoreConnectsAndRoutesServerPushes()
        {
            Core.Ensure();
            var state = Core.WaitFor(ActionTypes.HandlerNetState);
            Assert.Equal("127.0.0.1:" + Core.Server.Port, ((ConnectData)state.Data).Host);
            Assert.Equal(UidA, ClientSession.Account.Uid);

            var gid = "g" + Guid.NewGuid().ToString("N");
            Core.Server.Connection.Push(Market.Instance.SSID, "GroupUpdate", "group_update", new JObject { ["gid"] = gid });
            var routed = Core.WaitFor(ActionTypes.GroupMessage, r => r.JObjectData?["edata"]?.Value<string>("gid") == gid);
            Assert.Equal("group_update", routed.JObjectData.Value<string>("name"));
        }

        [Fact]
        public void PhoneSignUpCreatesTheAccountAndSignsItIn()
        {
            Core.Ensure();
            var phone = NewPhone();
            var para = new ActionParamer { Str0 = phone, Str1 = Core.CountryCode };
            try
            {
                Assert.False(Core.Run(ActionTypes.GetStarted, para)["result"].Value<bool>("registered"));
                Core.Run(ActionTypes.RequestAppCode, para);
                para.Str2 = Core.Server.Accounts.AppCodeFor(Core.CountryCode, phone);
                Assert.Equal("success", Core.Run(ActionTypes.CheckAppCode, para).Value<string>("status"));
                var login = Core.Run(ActionTypes.PhoneLogin, para);

                var account = Core.Server.Accounts.FindByPhone(Core.CountryCode, phone);
                Assert.Equal(account.Uid, login["result"].Value<string>("uid"));
                var user = ZALDATO.Instance.User;
                Assert.Equal(account.Uid, user.Uid);
                Assert.Equal(phone, user.PhoneNumber);
                Assert.Equal(Core.CountryCode, user.PhoneCC);
                Assert.Equal(phone, user.Alias);
                Assert.Equal(account.Uid, ApplicationSettings.Instance.CookieUid);
                Assert.True(DBMarket.Instance.DbHasInit);
                Core.WaitFor(ActionTypes.SignedOn, r => (r.Data as User)?.Uid == account.Uid);
                Assert.True(Core.Run(ActionTypes.GetStarted, para)["result"].Value<bool>("registered"));
            }
            finally
            {
                Restore();
            }
        }

        [Fact]
        public void AWrongAppCodeFailsAndSignsNothingIn()
        {
            Core.Ensure();
            var phone = NewPhone();
            var para = new ActionParamer { Str0 = phone, Str1 = Core.CountryCode };
            Core.Run(ActionTypes.RequestAppCode, para);
            para.Str2 = Core.Server.Accounts.AppCodeFor(Core.CountryCode, phone) == "000000" ? "111111" : "000000";

            Assert.Null(Core.Run(ActionTypes.CheckAppCode, para));
            Assert.Null(Core.Run(ActionTypes.PhoneLogin, para));
            Assert.Null(Core.Server.Accounts.FindByPhone(Core.CountryCode, phone));
            Assert.Equal(UidA, ZALDATO.Instance.User.Uid);
            Assert.Equal(UidA, ClientSession.Account.Uid);
            Assert.True(DBMarket.Instance.DbHasInit);
        }

        [Fact]
        public void TheKeptCookieSignsTheAccountInAgain()
        {
            Core.Ensure();
            var profile = Core.Run(ActionTypes.GetMyProfile, new ActionParamer())["result"];
            try
            {
                Core.SignIn(NewPhone());
                Assert.NotEqual(UidA, ZALDATO.Instance.User.Uid);

                var reply = Core.Run(ActionTypes.CookieLogin, new ActionParamer { Str0 = profile.Value<string>("uid"), Str1 = profile.Value<string>("cookie") });
                Assert.Equal("success", reply.Value<string>("status"));
                Assert.Equal(UidA, ZALDATO.Instance.User.Uid);
                Assert.True(DBMarket.Instance.DbHasInit);
                Assert.Equal(UidA, ClientSession.Account.Uid);

                // A new session is signed in on connect by the cookie the client kept.
                var ssid = Market.Instance.SSID;
                Market.Instance.RunTask(ActionTypes.Reconnect, new ActionParamer { BoolValue0 = true, BoolValue1 = true });
                Assert.True(Core.WaitUntil(() => Market.Instance.SSID != ssid && ClientSession?.Account?.Uid == UidA));
            }
            finally
            {
                Restore();
            }
        }

        [Fact]
        public void ACookieNoAccountHoldsIsSignedOffOnConnect()
        {
            Core.Ensure();
            var signOffs = new ConcurrentQueue<bool>();
            ReceivedDataHandler handler = (type, result) =>
            {
                if (type == ActionTypes.HandlerNetState) signOffs.Enqueue(((ConnectData)result.Data).IsSignOff);
            };
            var phone = NewPhone();
            try
            {
                Core.SignIn(phone);
                // The account signs off elsewhere: the cookie the client holds ends.
                Core.Server.Accounts.SignOff(Core.Server.Accounts.FindByPhone(Core.CountryCode, phone));
                Market.Instance.ReceivedData += handler;
                var ssid = Market.Instance.SSID;
                Market.Instance.RunTask(ActionTypes.Reconnect, new ActionParamer { BoolValue0 = true, BoolValue1 = true });

                Assert.True(Core.WaitUntil(() => signOffs.Contains(true)));
                Assert.NotEqual(ssid, Market.Instance.SSID);
                Assert.Null(ClientSession.Account);
            }
            finally
            {
                Market.Instance.ReceivedData -= handler;
                Restore();
            }
        }

        [Fact]
        public void AScannedQrCodeSignsTheWaitingSessionIn()
        {
            Core.Ensure();
            var phone = NewPhone();
            try
            {
                var qr = Core.Run(ActionTypes.RequestQRcode, new ActionParamer())["result"];
                var token = qr.Value<string>("token");
                Assert.Contains(token, qr.Value<string>("qrcode"));

                Assert.Equal(0, Scan(token, phone).Value<int>("code"));
                var uid = Core.Server.Accounts.FindByPhone(Core.CountryCode, phone).Uid;
                Core.WaitFor(ActionTypes.SignedOn, r => (r.Data as User)?.Uid == uid);
                Assert.Equal(uid, ZALDATO.Instance.User.Uid);
                Assert.Equal(phone, ZALDATO.Instance.User.PhoneNumber);
                Assert.True(Core.WaitUntil(() => DBMarket.Instance.DbHasInit));
                Assert.Equal(uid, ClientSession.Account.Uid);

                // The client keeps the QR account's cookie: a new session signs in by it.
                var ssid = Market.Instance.SSID;
                Market.Instance.RunTask(ActionTypes.Reconnect, new ActionParamer { BoolValue0 = true, BoolValue1 = true });
                Assert.True(Core.WaitUntil(() => Market.Instance.SSID != ssid && ClientSession?.Account?.Uid == uid));
            }
            finally
            {
                Restore();
            }
        }

        [Fact]
        public void AnInvalidatedQrCodeCannotBeScanned()
        {
            Core.Ensure();
            var phone = NewPhone();
            var token = Core.Run(ActionTypes.RequestQRcode, new ActionParamer())["result"].Value<string>("token");
            Assert.Equal("success", Core.Run(ActionTypes.InvalidateQRcode, new ActionParamer()).Value<string>("status"));

            Assert.Equal(404, Scan(token, phone).Value<int>("code"));
            Assert.Null(Core.Server.Accounts.FindByPhone(Core.CountryCode, phone));
            Assert.Equal(UidA, ZALDATO.Instance.User.Uid);
            Assert.Equal(UidA, ClientSession.Account.Uid);
        }

        [Fact]
        public void DisconnectReconnectSleepAndResume()
        {
            Core.Ensure();
            try
            {
                // A plain disconnect ends the session and keeps the account.
                var ssid = Market.Instance.SSID;
                int mark = Core.Received.Count;
                Market.Instance.RunTask(ActionTypes.Disconnected, new ActionParamer());
                RaisedAfter(mark, ActionTypes.NetworkNotAvailable);
                Assert.True(Core.WaitUntil(() => Core.Server.Connection.Find(ssid) == null));
                Assert.Equal(UidA, ZALDATO.Instance.User.Uid);

                mark = Core.Received.Count;
                Market.Instance.RunTask(ActionTypes.Reconnect, new ActionParamer { BoolValue0 = true });
                RaisedAfter(mark, ActionTypes.HandlerNetState);
                Assert.True(Core.WaitUntil(() => ClientSession?.Account?.Uid == UidA));
                Assert.Equal(UidA, Core.Run(ActionTypes.GetMyProfile, new ActionParamer())["result"].Value<string>("uid"));

                // Sleep stops the connection; the resume connects again.
                ssid = Market.Instance.SSID;
                mark = Core.Received.Count;
                Market.Instance.RunTask(ActionTypes.Disconnected, new ActionParamer { BoolOrNull = true });
                RaisedAfter(mark, ActionTypes.NetworkNotAvailable);
                mark = Core.Received.Count;
                Market.Instance.RunTask(ActionTypes.Reconnect, new ActionParamer { BoolOrNull = true });
                RaisedAfter(mark, ActionTypes.HandlerNetState);
                Assert.True(Core.WaitUntil(() => Market.Instance.SSID != ssid && ClientSession?.Account?.Uid == UidA));
            }
            finally
            {
                Restore();
            }
        }

        [Fact]
        public void SignOffEndsTheSessionClosesTheDbAndClearsTheUser()
        {
            Core.Ensure();
            var account = Core.Server.Accounts.FindByPhone(Core.CountryCode, Core.Phone);
            var cookie = account.Cookie;
            var ssid = Market.Instance.SSID;
            try
            {
                int mark = Core.Received.Count;
                Market.Instance.RunTask(ActionTypes.SignOff, new ActionParamer { Str0 = "test", BoolValue0 = true });
                Assert.Equal("test", RaisedAfter(mark, ActionTypes.SignOff).Info);
                Assert.False(DBMarket.Instance.DbHasInit);
                Assert.Null(ZALDATO.Instance.User.Uid);
                Assert.Null(ApplicationSettings.Instance.CookieUid);

                // The server ended the session and the cookie; the client connects again, signed out.
                Assert.True(Core.WaitUntil(() => Core.Server.Connection.Find(ssid) == null && account.Cookie != cookie));
                Assert.True(Core.WaitUntil(() => ClientSession != null && Market.Instance.SSID != ssid));
                Assert.Null(ClientSession.Account);
            }
            finally
            {
                Restore();
            }
        }
    }
}
