using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xunit;
using Zaldato.DataCommon;
using Zaldato.DataCore;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Zaldato.DB.Common;

namespace Zaldato.Tests.DataCore
{
    /// <summary>
    /// Sticker packs, emoji keyword tables and Tenor GIFs through ForStickersTask, against the
    /// server stand-in (which also answers the Tenor addresses).
    /// </summary>
    public class StickerTests
    {
        public StickerTests()
        {
            Core.Ensure();
        }

        private static EmojiKeyWordModel StoredEmoji(string keyId) =>
            DBMarket.Instance.Execute(DBActionTypes.GetByKeyID, new ActionParamer { Str0 = typeof(EmojiKeyWordModel).ToString(), Str1 = keyId }).Data as EmojiKeyWordModel;

        private static List<EmojiKeyWordModel> SearchEmojis(string keyword)
        {
            var found = Raised.By(ActionTypes.SearchEmojis,
                () => Market.Instance.RunTask(ActionTypes.SearchEmojis, new ActionParamer { Str0 = keyword }), r => r.AsyncKey == keyword);
            Assert.Equal(TaskResultTypes.Success, found.ResultType);
            return (List<EmojiKeyWordModel>)found.Data;
        }

        private static TaskResult Gifs(ActionTypes type, ActionParamer para, string asyncKey)
        {
            var result = Raised.By(type, () => Market.Instance.RunTask(type, para), r => r.AsyncKey == asyncKey);
            Assert.Equal(TaskResultTypes.Success, result.ResultType);
            return result;
        }

        [Fact]
        public void StickerPacksAndTheirStickersComeFromTheServer()
        {
            var packs = Core.Run(ActionTypes.GetStickerPacks, new ActionParamer())["result"];
            Assert.Contains(packs, p => p.Value<string>("pack_id") == "cats" && p.Value<int>("num_stickers") == 3);

            var stickers = Core.Run(ActionTypes.GetPackStickers, new ActionParamer { Str0 = "cats" })["result"];

            var sticker = Sticker.GetSticker((Newtonsoft.Json.Linq.JObject)stickers[0]);
            Assert.Equal(3, stickers.Count());
            Assert.Equal("cats/cat_hello", sticker.StickerId);
            Assert.Equal(128, sticker.Width);
        }

        [Fact]
        public void EmojiTablesAreStoredAndSearchedByKeywordAndLanguage()
        {
            string language = ApplicationSettings.Instance.Language;
            ApplicationSettings.Instance.Language = "de";
            try
            {
                // As EmojiHelper asks: no language, so the UI language's table and the English one.
                Market.Instance.RunTask(ActionTypes.GetEmojis, new ActionParamer());
                Assert.True(Core.WaitUntil(() => StoredEmoji("glücklich_de") != null && StoredEmoji("happy_en") != null));
            }
            finally
            {
                ApplicationSettings.Instance.Language = language;
            }

            var german = SearchEmojis("glück").Single();
            Assert.Equal(("glücklich", "de", "😀,😃"), (german.KeyWord, german.Language, german.EmojiValue));
            var english = SearchEmojis("happ").Single();
            Assert.Equal(("happy", "en"), (english.KeyWord, english.Language));
            Assert.Equal(new[] { "de", "en" }, SearchEmojis("at").Where(e => e.KeyWord == "katze" || e.KeyWord == "cat").Select(e => e.Language).OrderBy(l => l));
            Assert.Empty(SearchEmojis("zebra"));
            // Each table's version is kept under its own language.
            Assert.Equal("1700000100", DBMarket.Instance.Execute(DBActionTypes.ReadVersion, new ActionParamer { Str0 = "EmojiVersion_de" }).Data?.ToString());
            Assert.Equal("1700000000", DBMarket.Instance.Execute(DBActionTypes.ReadVersion, new ActionParamer { Str0 = "EmojiVersion_en" }).Data?.ToString());
        }

        [Fact]
        public void FeaturedGifsPageThroughTheCatalogue()
        {
            var first = Gifs(ActionTypes.FeaturedGifs, new ActionParamer { Int0 = 5 }, null);

            Assert.Equal(5, first.Models.Count);
            Assert.Equal("5", first.Info);
            Assert.False(first.PullValid);
            var gif = (GifModel)first.Models[0];
            Assert.Equal("g1", gif.KeyID);
            Assert.StartsWith(Core.Server.BaseUrl, gif.NanoGifUrl);
            Assert.Equal(gif.TinyGifSize, new HttpClient().GetByteArrayAsync(gif.TinyGifUrl).Result.Length);

            // The cursor from the first page gives the rest, a short page that ends the list.
            var rest = Gifs(ActionTypes.FeaturedGifs, new ActionParamer { Int0 = 5, Str0 = first.Info }, first.Info);
            Assert.Equal(new[] { "g6", "g7", "g8" }, rest.Models.Cast<GifModel>().Select(g => g.KeyID));
            Assert.True(rest.PullValid);
        }

        [Fact]
        public void SearchedGifsMatchTheKeyword()
        {
            var cats = Gifs(ActionTypes.SearchGif, new ActionParamer { Str0 = "cat", Int0 = 2 }, "cat");

            Assert.Equal(new[] { "g2", "g4" }, cats.Models.Cast<GifModel>().Select(g => g.KeyID));
            Assert.False(cats.PullValid);
            var more = Gifs(ActionTypes.SearchGif, new ActionParamer { Str0 = "cat", Str1 = cats.Info1, Int0 = 2 }, "cat");
            Assert.Equal(new[] { "g7" }, more.Models.Cast<GifModel>().Select(g => g.KeyID));
            Assert.Equal("2", more.Info);
            Assert.True(more.PullValid);

            var none = Gifs(ActionTypes.SearchGif, new ActionParamer { Str0 = "zebra" }, "zebra");
            Assert.Empty(none.Models);
            Assert.True(none.PullValid);
        }
    }
}
