using System;
using System.IO;
using System.Reflection;
using Zaldato.DataCommon;
using Zaldato.DataCommon.Storage;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Xunit;

namespace Zaldato.Tests.DataCommon
{
    public class StateTests
    {
        /// <summary>
        /// What a new start sees: a fresh ApplicationStorage over the same folder and fresh settings on it.
        /// </summary>
        private static ApplicationSettings Restart()
        {
            typeof(ApplicationStorage).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return (ApplicationSettings)Activator.CreateInstance(typeof(ApplicationSettings), true);
        }

        [Fact]
        public void ApplicationSettingsAreReadBackAfterARestart()
        {
            var settings = ApplicationSettings.Instance;
            string udid = settings.Udid;
            settings.Language = "de";
            settings.CookieUid = "u-42";
            settings.HasCreateFileTransfer = true;
            settings.LastRunTime = "2024-05-01 10:00:00";

            var restarted = Restart();
            Assert.Equal("de", restarted.Language);
            Assert.Equal("u-42", restarted.CookieUid);
            Assert.True(restarted.HasCreateFileTransfer);
            Assert.Equal("2024-05-01 10:00:00", restarted.LastRunTime);
            Assert.False(string.IsNullOrEmpty(udid));
            Assert.Equal(udid, restarted.Udid);

            // Cleared values stay cleared (this also leaves the shared settings as they were); an
            // unset language falls back to the UI language.
            settings.Language = null;
            settings.CookieUid = null;
            settings.HasCreateFileTransfer = false;
            settings.LastRunTime = null;
            var again = Restart();
            Assert.Null(again.LastRunTime);
            Assert.Null(again.CookieUid);
            Assert.False(again.HasCreateFileTransfer);
            Assert.Equal(System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, again.Language);
        }

        [Fact]
        public void UserSettingsAndPathsFollowTheSignedInUser()
        {
            User before = ZALDATO.Instance.User;
            try
            {
                ZALDATO.Instance.User = null;
                Assert.Null(ZALDATO.Instance.User.Uid);
                Assert.Equal(Path.Combine(PersistentStorage.RootPath, "users", "default"), UserStorage.Instance.GetUserPath());

                string u1 = "u1-" + Guid.NewGuid().ToString("N"), u2 = "u2-" + Guid.NewGuid().ToString("N");
                ZALDATO.Instance.User = new User { Uid = u1 };
                UserSettings.Instance.HasAcceptedGdpr = true;
                string folder = UserStorage.Instance.GetUserPath();
                Assert.Equal(Path.Combine(PersistentStorage.RootPath, "users", u1), folder);
                Assert.Equal(folder, Path.GetDirectoryName(UserStorage.Instance.GetDBPath()));
                Assert.Equal(folder, Path.GetDirectoryName(UserStorage.Instance.GetEmojiDataPath()));
                string image = FSUtils.GetDownloadFileFullName(FileType.Image, "a.jpg");
                Assert.StartsWith(folder, image);
                Assert.True(Directory.Exists(Path.GetDirectoryName(image)));
                Assert.NotEqual(image, FSUtils.GetDownloadFileFullName(FileType.Video, "a.jpg"));
                string rooted = Path.Combine(Path.GetTempPath(), "x.bin");
                Assert.Equal(rooted, FSUtils.GetDownloadFileFullName(FileType.File, rooted));

                ZALDATO.Instance.User = new User { Uid = u2 };
                Assert.False(UserSettings.Instance.HasAcceptedGdpr);

                // Back to the first user: a new storage over its folder reads the value back.
                ZALDATO.Instance.User = new User { Uid = u1 };
                Assert.True(UserSettings.Instance.HasAcceptedGdpr);
            }
            finally
            {
                ZALDATO.Instance.User = before;
            }
        }

        [Fact]
        public void PhotoStreamsAreSharedPerBuidAndPixelKeysIgnoreTheSize()
        {
            string buid = "b-" + Guid.NewGuid().ToString("N");
            Assert.Same(Pixel.GetOrCreatePhotoStream(buid), Pixel.GetOrCreatePhotoStream(buid));
            Assert.Null(Pixel.GetOrCreatePhotoStream(""));

            Assert.Equal("abc", Pixel.FixPixelId("http://127.0.0.1:9/photo/abc?size=original"));
            Assert.Equal(Pixel.FixPixelId("http://h/photo/a%20b?size=hd"), Pixel.FixPixelId("http://h/photo/a%20b?size=thumbnail"));
            Assert.Equal("local-id", Pixel.FixPixelId("local-id"));
        }
    }
}
