// Stand-in for the sticker, emoji and GIF services, over small catalogues of its own.
//   GetStickerPacks                 -> {status, result: [{pack_id, name, num_stickers}]}
//   GetPackStickers {Str0 pack_id}  -> {status, result: [{sticker_id, name, width, height, animated}]}
//   GetEmojis {Str0 language}       -> {result: {timestamp, emojis: [{keyword, emoji: [..]}]}}
//   GET /v2/search?q=&limit=&pos=, GET /v2/featured?limit=&pos= (the Tenor API shape)
//                                   -> {results: [{id, title, content_description, media_formats}], next}
//   GET /gifs/file?id=              -> the GIF
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace ZaldatoServer
{
    public class Stickers
    {
        private static readonly (string id, string name, string[] stickers)[] packs =
        {
            ("original", "Original", new[] { "smile", "wave", "heart", "thumbs_up" }),
            ("cats", "Cats", new[] { "cat_hello", "cat_sleep", "cat_love" })
        };

        /// <summary>Keyword tables by language, with the time each table last changed.</summary>
        private static readonly Dictionary<string, (long timestamp, (string keyword, string[] emoji)[] emojis)> emojiTables =
            new Dictionary<string, (long, (string, string[])[])>
            {
                ["en"] = (1700000000, new[] { ("happy", new[] { "😀", "😃" }), ("love", new[] { "❤️", "😍" }), ("cat", new[] { "🐱" }), ("sad", new[] { "😢" }) }),
                ["de"] = (1700000100, new[] { ("glücklich", new[] { "😀", "😃" }), ("liebe", new[] { "❤️" }), ("katze", new[] { "🐱" }) }),
                ["es"] = (1700000200, new[] { ("feliz", new[] { "😀" }), ("amor", new[] { "❤️" }), ("gato", new[] { "🐱" }) })
            };

        private static readonly (string id, string title)[] gifs =
        {
            ("g1", "happy dance"), ("g2", "cat waving hello"), ("g3", "thumbs up"), ("g4", "sleepy cat"),
            ("g5", "happy birthday"), ("g6", "dog laughing"), ("g7", "cat jump"), ("g8", "goodbye wave")
        };

        internal void Register(StandInServer server)
        {
            var connection = server.Connection;
            connection.Verb("GetStickerPacks", (session, data) =>
                Result(new JArray(packs.Select(p => new JObject { ["pack_id"] = p.id, ["name"] = p.name, ["num_stickers"] = p.stickers.Length }))));
            connection.Verb("GetPackStickers", (session, data) =>
            {
                var pack = packs.FirstOrDefault(p => p.id == data.Value<string>("Str0"));
                if (pack.id == null) throw new VerbException(404, "unknown pack");
                return Result(new JArray(pack.stickers.Select(s => new JObject
                {
                    ["sticker_id"] = pack.id + "/" + s, ["name"] = s, ["width"] = 128, ["height"] = 128, ["animated"] = false
                })));
            });
            connection.Verb("GetEmojis", (session, data) =>
            {
                var table = emojiTables.GetValueOrDefault(data.Value<string>("Str0") ?? "");
                return new JObject
                {
                    ["result"] = new JObject
                    {
                        ["timestamp"] = table.timestamp,
                        ["emojis"] = new JArray((table.emojis ?? new (string, string[])[0]).Select(e => new JObject { ["keyword"] = e.keyword, ["emoji"] = new JArray(e.emoji) }))
                    }
                };
            });
            server.Route("GET", "/v2/search", (request, body) =>
            {
                var words = (request.QueryString["q"] ?? "").ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                return Page(request, gifs.Where(g => words.Length > 0 && words.All(w => g.title.Split(' ').Any(t => t.StartsWith(w)))).ToList());
            });
            server.Route("GET", "/v2/featured", (request, body) => Page(request, gifs.ToList()));
            server.Route("GET", "/gifs/file", (request, body) =>
            {
                int index = Array.FindIndex(gifs, g => g.id == request.QueryString["id"]);
                if (index < 0) throw new KeyNotFoundException();
                // A 1x1 GIF whose one colour differs per item.
                var gif = Convert.FromBase64String("R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAICRAEAOw==");
                gif[13] = (byte)(index * 30);
                return new JValue(gif);
            });
        }

        /// <summary>One page of items from the offset in pos; next is the following offset, "" at the end.</summary>
        private static JToken Page(HttpListenerRequest request, List<(string id, string title)> items)
        {
            int.TryParse(request.QueryString["pos"], out int pos);
            if (!int.TryParse(request.QueryString["limit"], out int limit) || limit <= 0) limit = 20;
            var page = items.Skip(pos).Take(limit).ToList();
            string host = request.Url.GetLeftPart(UriPartial.Authority);
            return new JObject
            {
                ["results"] = new JArray(page.Select(g =>
                {
                    string url = host + "/gifs/file?id=" + g.id;
                    return new JObject
                    {
                        ["id"] = g.id,
                        ["title"] = g.title,
                        ["content_description"] = g.title,
                        ["media_formats"] = new JObject
                        {
                            ["nanogif"] = new JObject { ["url"] = url, ["size"] = 43, ["dims"] = new JArray(1, 1) },
                            ["nanogifpreview"] = new JObject { ["url"] = url, ["size"] = 43, ["dims"] = new JArray(1, 1) },
                            ["tinygif"] = new JObject { ["url"] = url, ["size"] = 43, ["dims"] = new JArray(1, 1) }
                        }
                    };
                })),
                ["next"] = pos + page.Count < items.Count ? (pos + page.Count).ToString() : ""
            };
        }

        private static JObject Result(JToken result)
        {
            return new JObject { ["status"] = "success", ["result"] = result };
        }
    }
}
