using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Zaldato.DataCommon;
using Zaldato.DataCommon.Storage;
using Zaldato.DataCore;
using Zaldato.Language.Properties;
using Zaldato.Tests.DataCore;
using Xunit;

namespace Zaldato.Tests.Start
{
    /// <summary>
    /// The program's sign-in at start (Zaldato.SignIn) on the core's shared client, and the
    /// program's build output. User A is signed in again at the end.
    /// </summary>
    public class StartTests
    {
        private static ZaldatoServer.Account AccountA => Core.Server.Accounts.FindByPhone(Core.CountryCode, Core.Phone);

        [Fact]
        public void TheSavedCookieSignsInWithNothingAsked()
        {
            Core.Ensure();
            var a = AccountA;
            try
            {
                // Each sign-in's cookie is saved for the next start.
                var phone = Core.NewPhone();
                Core.SignIn(phone);
                var other = Core.Server.Accounts.FindByPhone(Core.CountryCode, phone);
                Assert.Equal(other.Cookie, ApplicationStorage.Instance.GetString("cookie"));
                Assert.Equal(other.Uid, ApplicationStorage.Instance.GetString("cookie_uid"));

                // A's cookie, as an earlier run saved it.
                ApplicationSettings.Instance.CookieUid = a.Uid;
                ApplicationSettings.Instance.Cookie = a.Cookie;
                Assert.True(new SignIn(question => throw new InvalidOperationException("asked: " + question)).Run());
                Assert.Equal(a.Uid, ZALDATO.Instance.User.Uid);
                Assert.Equal(a.Uid, Core.Server.Connection.Find(Market.Instance.SSID).Account.Uid);
            }
            finally
            {
                Core.SignIn(Core.Phone);
            }
        }

        [Fact]
        public void ARefusedCookieAsksForThePhoneThenTheCodeUntilItIsRight()
        {
            Core.Ensure();
            var a = AccountA;
            ApplicationSettings.Instance.Cookie = "ended";
            Func<string> code = () => Core.Server.Accounts.AppCodeFor(Core.CountryCode, Core.Phone);
            var answers = new Queue<Func<string>>(new Func<string>[]
            {
                () => "+" + Core.CountryCode + " " + Core.Phone,
                () => "",
                () => code() == "000000" ? "111111" : "000000",
                code,
            });
            var asked = new List<string>();

            Assert.True(new SignIn(question =>
            {
                asked.Add(question);
                return answers.Dequeue()();
            }).Run());
            Assert.Equal(new[] { Resources.SignIn_PhoneNumber, Resources.SignIn_AppCode, Resources.SignIn_AppCode, Resources.SignIn_AppCode }, asked);
            Assert.Equal(a.Uid, ZALDATO.Instance.User.Uid);
            Assert.Equal(a.Cookie, ApplicationSettings.Instance.Cookie);
        }

        [Fact]
        public void TheBuildPutsBothPlugsInPlugsAndWhatTheyNeedBesideTheExe()
        {
            // bin/<configuration>/<framework>/ of this project, of the program's and of each plug's.
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Zaldato.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            var bin = Path.GetRelativePath(Path.Combine(root, "tests", "Zaldato.Tests"), AppContext.BaseDirectory);
            var exeDir = Path.Combine(root, "Zaldato", bin);

            // LoadPlugModule loads every Zaldato.*.dll in Plugs/: the two plugs and nothing else.
            var plugs = Directory.GetFiles(Path.Combine(exeDir, "Plugs"), "Zaldato.*.dll").Select(Path.GetFileName).OrderBy(n => n).ToList();
            Assert.Equal(new[] { "Zaldato.Contact.dll", "Zaldato.Message.dll" }, plugs);

            // What a plug references loads from the exe's dependencies (its deps file), not from Plugs/.
            var deps = JObject.Parse(File.ReadAllText(Path.Combine(exeDir, "Zaldato.deps.json")));
            var loadable = deps["targets"].Children<JProperty>().SelectMany(target => target.Value.Children<JProperty>())
                .SelectMany(library => (library.Value["runtime"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                .Select(asset => Path.GetFileName(asset.Name)).ToHashSet();
            foreach (var part in new[] { "007_ZaldatoMessage", "010_ZaldatoContact" })
            {
                foreach (var dependency in Directory.GetFiles(Path.Combine(root, part, bin), "*.dll").Select(Path.GetFileName).Except(plugs))
                    Assert.True(loadable.Contains(dependency) && File.Exists(Path.Combine(exeDir, dependency)), part + " needs " + dependency);
            }
        }
    }
}
