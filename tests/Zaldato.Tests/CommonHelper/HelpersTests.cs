using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Zaldato.CommonHelper;
using Zaldato.CommonHelper.Collections;
using Xunit;

namespace Zaldato.Tests.CommonHelper
{
    public class HelpersTests
    {
        public enum Shade { None = 0, dark_red, light }

        public class Painted
        {
            [JsonConverter(typeof(LowercaseEnumConverter))]
            public Shade Shade { get; set; }
        }

        [Fact]
        public void TimestampsConvertAndSentStampsNeverRepeat()
        {
            Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 1, DateTimeKind.Utc), TimeHelper.TimestampToDateTime(1000).ToUniversalTime());
            Assert.InRange((DateTime.Now - TimeHelper.TimestampToDateTime(TimeHelper.GetTimeStamp())).TotalSeconds, -1, 1);
            Assert.InRange(TimeHelper.GetTimeStampNano() / 1000000 - TimeHelper.GetTimeStamp(), -1000, 1000);

            var stamps = new List<long>[4];
            Parallel.For(0, stamps.Length, i => stamps[i] = Enumerable.Range(0, 2000).Select(_ => TimeHelper.GetSentTimeStampNano()).ToList());
            var all = stamps.SelectMany(s => s).ToList();
            Assert.Equal(all.Count, all.Distinct().Count());
            Assert.All(stamps, s => Assert.True(s.SequenceEqual(s.OrderBy(v => v))));
        }

        [Fact]
        public void MessageDigestHashesAllPiecesAndStartsOver()
        {
            using (var md = new MessageDigest())
            {
                md.Update(Encoding.ASCII.GetBytes("a"));
                md.Update(Encoding.ASCII.GetBytes("bc"));
                Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Convert.ToHexString(md.Digest()).ToLowerInvariant());
                Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", Convert.ToHexString(md.Digest()).ToLowerInvariant());
            }
        }

        [Fact]
        public void SortedCollectionPutsEveryItemInItsPlace()
        {
            var items = new SortedObservableCollection<(int Key, string Name)>(Comparer<(int Key, string Name)>.Create((x, y) => x.Key.CompareTo(y.Key)));
            var addedAt = new List<int>();
            items.CollectionChanged += (s, e) => { if (e.Action == NotifyCollectionChangedAction.Add) addedAt.Add(e.NewStartingIndex); };

            items.Add((3, "c"));
            items.Add((1, "a"));
            items.Insert(0, (5, "e"));
            items.Add((3, "c2"));
            Assert.Equal(new[] { "a", "c", "c2", "e" }, items.Select(i => i.Name));
            Assert.Equal(new[] { 0, 0, 2, 2 }, addedAt);

            items[0] = (4, "d");
            Assert.Equal(new[] { "c", "c2", "d", "e" }, items.Select(i => i.Name));
        }

        [Fact]
        public void LowercaseEnumsRoundTripAndUnknownNamesReadAsZero()
        {
            Assert.Equal("{\"Shade\":\"dark_red\"}", JsonConvert.SerializeObject(new Painted { Shade = Shade.dark_red }));
            Assert.Equal(Shade.light, JsonConvert.DeserializeObject<Painted>("{\"Shade\":\"LIGHT\"}").Shade);
            Assert.Equal(Shade.None, JsonConvert.DeserializeObject<Painted>("{\"Shade\":\"sepia\"}").Shade);
            Assert.Equal(Shade.None, JsonConvert.DeserializeObject<Painted>("{\"Shade\":null}").Shade);
        }

        [Fact]
        public void UrlsAndIdsAreRecognised()
        {
            Assert.True("https://h/a.GIF?x=1".UrlIsGif());
            Assert.False("https://h/a.gif.png".UrlIsGif());
            Assert.False(((string)null).UrlIsGif());
            Assert.True("https://h/s.webp#f".UrlIsWebp());

            Assert.True("nice \U0001F600".ContainsEmoji());
            Assert.True("sun \u2600\uFE0F".ContainsEmoji());
            Assert.False("plain 中文 text".ContainsEmoji());

            Assert.True(FileHelper.CheckIdIsHttp("HTTPS://h/p.jpg"));
            Assert.False(FileHelper.CheckIdIsHttp("abc"));
            Assert.Null(FileHelper.GetPhotoUrlFromId("", PictureSize.HD));
        }
    }
}
