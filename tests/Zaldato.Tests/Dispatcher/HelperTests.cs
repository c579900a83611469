using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xunit;
using Zaldato.DataModel.Models;
using Zaldato.Dispatcher.Helpers;
using Zaldato.Tests.DataCore;

namespace Zaldato.Tests.Dispatcher
{
    public class HelperTests
    {
        [Fact]
        public void TheEmbeddedEmojiTableGivesOnePatternThatTakesWholeEmoji()
        {
            var emoji = EmojiHelper.Instance;
            var found = emoji.MatchOne.Matches("hi 👍🏼, 👩‍🦰 and 👨‍👩‍👧 ❤️❤!").Select(m => m.Groups[1].Value);

            // Another skin tone, a hair style and a family are each one emoji; FE0F may be left out.
            Assert.Equal(new[] { "👍🏼", "👩‍🦰", "👨‍👩‍👧", "❤️", "❤" }, found);
            Assert.Contains(Tuple.Create("👍🏻", "1f44d-1f3fb"), emoji.GetEmojiList());
            // The picker's categories are the table's groups, without the skin-tone variants.
            var people = emoji.GetEmojiModels().Where(m => m.GroupName == Language.Properties.Resources.EmojiAndPeople).Select(m => m.EmojiCode).ToList();
            Assert.Contains("👍", people);
            Assert.DoesNotContain("👍🏻", people);
        }

        [Fact]
        public void DownloadHelperFetchesAFileFromTheServersStore()
        {
            Hub.Ensure();
            var bytes = Encoding.UTF8.GetBytes("downloaded " + Guid.NewGuid());
            string url = Core.Server.BaseUrl + "nerv/file?id=" + Core.Server.Files.Add(bytes);
            string name = Guid.NewGuid().ToString("N") + ".txt";

            var done = new TaskCompletionSource<CompletedCallbackArgs>();
            DownloadHelper.Download("download-" + name, url, name, done.SetResult);
            Assert.True(done.Task.Wait(10000));
            Assert.False(done.Task.Result.IsError);
            Assert.Equal(bytes, File.ReadAllBytes(done.Task.Result.FilePath));
        }
    }
}
