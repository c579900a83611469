// Stand-in for the messenger's sign-in: accounts kept in memory, created on first login. The app code
// a phone asks for is generated and printed to the console; a QR code is "scanned" by POST /qr/scan.
// Verbs read the client's request data: Str0 phone number, Str1 country code, Str2 app code
// (CookieLogin: Str0 uid, Str1 cookie).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ZaldatoServer
{
    public class Account
    {
        public string Uid { get; set; }
        public string Phone { get; set; }
        public string CountryCode { get; set; }
        public string Name { get; set; }
        public string Cookie { get; set; }
        public string ProfilePhotoId { get; set; }
        public bool AcceptedGdpr { get; set; }
        public DateTime LastActive { get; set; }
        public JObject LastServiceTime { get; set; }

        /// <summary>The account under the keys the client's User reads.</summary>
        public JObject ToJson()
        {
            return new JObject
            {
                ["uid"] = Uid,
                ["alias"] = Name,
                ["phone_number"] = Phone,
                ["phone_cc"] = CountryCode,
                ["profile_photo_id"] = ProfilePhotoId,
                ["cookie"] = Cookie,
                ["accepted_gdpr"] = AcceptedGdpr
            };
        }
    }

    public class Accounts
    {
        private readonly List<Account> accounts = new List<Account>();
        private readonly ConcurrentDictionary<string, string> appCodes = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, bool> verified = new ConcurrentDictionary<string, bool>();
        private readonly ConcurrentDictionary<string, string> qrCodes = new ConcurrentDictionary<string, string>();
        private Connection connection;

        /// <summary>The app code last sent to a phone (what the console shows).</summary>
        public string AppCodeFor(string countryCode, string phone)
        {
            appCodes.TryGetValue(Key(countryCode, phone), out var code);
            return code;
        }

        public Account FindByCookie(string cookie)
        {
            lock (accounts) return accounts.FirstOrDefault(a => a.Cookie == cookie);
        }

        public Account FindByPhone(string countryCode, string phone)
        {
            lock (accounts) return accounts.FirstOrDefault(a => a.Phone == phone && a.CountryCode == countryCode);
        }

        /// <summary>Signing off ends the cookie: it no longer signs a session in.</summary>
        public void SignOff(Account account)
        {
            account.Cookie = NewToken();
        }

        internal void Register(StandInServer server)
        {
            connection = server.Connection;
            connection.Verb("GetStarted", (session, data) =>
                Success(new JObject { ["registered"] = FindByPhone(data.Value<string>("Str1"), data.Value<string>("Str0")) != null }));
            connection.Verb("RequestAppCode", (session, data) =>
            {
                var key = Key(data.Value<string>("Str1"), data.Value<string>("Str0"));
                var code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
                appCodes[key] = code;
                verified.TryRemove(key, out _);
                Console.WriteLine("App code for " + key + ": " + code);
                return Success(new JObject { ["code_length"] = code.Length });
            });
            connection.Verb("CheckAppCode", (session, data) =>
            {
                var key = CheckCode(data);
                verified[key] = true;
                return Success(new JObject { ["registered"] = FindByPhone(data.Value<string>("Str1"), data.Value<string>("Str0")) != null });
            });
            connection.Verb("PhoneLogin", (session, data) =>
            {
                var key = Key(data.Value<string>("Str1"), data.Value<string>("Str0"));
                if (!verified.TryRemove(key, out _)) CheckCode(data);
                appCodes.TryRemove(key, out _);
                session.Account = Login(data.Value<string>("Str1"), data.Value<string>("Str0"));
                return Success(session.Account.ToJson());
            });
            connection.Verb("CookieLogin", (session, data) =>
            {
                var account = FindByCookie(data.Value<string>("Str1"));
                if (account == null || account.Uid != data.Value<string>("Str0")) throw new VerbException(401, "cookie not valid");
                session.Account = account;
                account.LastActive = DateTime.UtcNow;
                return Success(account.ToJson());
            });
            connection.Verb("RequestQRcode", (session, data) =>
            {
                var token = NewToken();
                qrCodes[token] = session.Ssid;
                Console.WriteLine("QR code " + token + ": scan with POST " + server.BaseUrl + "qr/scan {\"token\":\"" + token + "\",\"phone\":...,\"phone_cc\":...}");
                return Success(new JObject { ["qrcode"] = "zaldato://login/" + token, ["token"] = token });
            });
            connection.Verb("InvalidateQRcode", (session, data) =>
            {
                foreach (var item in qrCodes.Where(q => q.Value == session.Ssid).ToList())
                    qrCodes.TryRemove(item.Key, out _);
                return Success(null);
            });
            // The phone that scans a QR code signs the waiting session in; the session learns it by a push.
            server.Route("POST", "/qr/scan", (request, body) =>
            {
                var scan = JObject.Parse(Encoding.UTF8.GetString(body));
                if (!qrCodes.TryRemove(scan.Value<string>("token") ?? "", out var ssid) || connection.Find(ssid) == null)
                    return new JObject { ["code"] = 404, ["error"] = "unknown qr code" };
                var session = connection.Find(ssid);
                session.Account = Login(scan.Value<string>("phone_cc"), scan.Value<string>("phone"));
                connection.Push(session, "SignupSuccess", "qrcode", session.Account.ToJson());
                return new JObject { ["code"] = 0 };
            });
            connection.Verb("GetMyProfile", (session, data) => Success(SignedIn(session).ToJson()));
            connection.Verb("AcceptGDPR", (session, data) =>
            {
                SignedIn(session).AcceptedGdpr = true;
                return Success(null);
            });
            connection.Verb("NotifyUserIsActive", (session, data) =>
            {
                SignedIn(session).LastActive = DateTime.UtcNow;
                return Success(null);
            });
            connection.Verb("ReportAppServiceTime", (session, data) =>
            {
                SignedIn(session).LastServiceTime = data;
                return Success(null);
            });
        }

        /// <summary>The account of the phone, created on its first login.</summary>
        private Account Login(string countryCode, string phone)
        {
            lock (accounts)
            {
                var account = FindByPhone(countryCode, phone);
                if (account == null)
                {
                    account = new Account { Uid = NewToken().Substring(0, 16), Phone = phone, CountryCode = countryCode, Name = phone, Cookie = NewToken() };
                    accounts.Add(account);
                }
                account.LastActive = DateTime.UtcNow;
                return account;
            }
        }

        private string CheckCode(JObject data)
        {
            var key = Key(data.Value<string>("Str1"), data.Value<string>("Str0"));
            if (!appCodes.TryGetValue(key, out var code) || code != data.Value<string>("Str2"))
                throw new VerbException(403, "wrong app code");
            return key;
        }

        private static Account SignedIn(ServerSession session)
        {
            return session.Account ?? throw new VerbException(403, "not signed in");
        }

        private static JObject Success(JToken result)
        {
            var reply = new JObject { ["status"] = "success" };
            if (result != null) reply["result"] = result;
            return reply;
        }

        private static string Key(string countryCode, string phone)
        {
            return "+" + countryCode + " " + phone;
        }

        private static string NewToken()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
