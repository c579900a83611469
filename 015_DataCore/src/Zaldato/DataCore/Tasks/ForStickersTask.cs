/*
 * Provides sticker packs, GIFs and emoji keyword tables to the rest of the app through one task
 * class. StartTask routes each registered action to a handler. Sticker requests are forwarded
 * straight to NetMarket. GIF search and featured lists call the HTTP GIF service on a background
 * action and parse its JSON. Emoji tables are downloaded, stored in the database together with a
 * version timestamp, and later searched by keyword. Handlers that run asynchronously return null
 * at once and deliver their TaskResult later through Market.Instance.OnReceivedData under the same
 * action type.
 */
using System;
using System.Collections.Generic;
using Zaldato.DataCommon;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Zaldato.CommonLog;
using Zaldato.ChannelNetwork;
using Zaldato.ChannelNetwork.NetHelper;
using Zaldato.DataModel.Models;
using Newtonsoft.Json;
using Zaldato.DB;
using Newtonsoft.Json.Linq;
using DBActionTypes = Zaldato.DB.Common.DBActionTypes;

namespace Zaldato.DataCore.Tasks
{
    /// <summary>
    /// Handles the sticker, GIF and emoji actions. It holds no per-request state: each handler
    /// reads its inputs from the ActionParamer it is given and builds its own result.
    /// </summary>
    internal sealed class ForStickersTask : BaseTask
    {
        private const string API_KEY = "YOUR_TENOR_API_KEY";
        private const string CLIENT_KEY = "YOUR_TENOR_CLIENT_KEY";
        /// <summary>
        /// Version key for the UI language's emoji table. It is evaluated on every access, so a
        /// change of ApplicationSettings.Instance.Language between calls gives a different key,
        /// such as EmojiVersion_fr for French.
        /// </summary>
        private string emojiVersionName => $"EmojiVersion_{ApplicationSettings.Instance.Language}";
        /// <summary>
        /// Fixed version key for the English table, which is always stored separately from the
        /// UI-language table.
        /// </summary>
        private string enEmojiVersionName => $"EmojiVersion_en";
        /// <summary>
        /// The search keyword is appended directly after q=, so later parameters are added with
        /// &amp; rather than ?.
        /// </summary>
        private string searchUrl = "https://tenor.googleapis.com/v2/search?q=";
        /// <summary>
        /// The API key is appended directly after key=, with the remaining parameters following as
        /// &amp;-pairs.
        /// </summary>
        private string featureUrl = "https://tenor.googleapis.com/v2/featured?key=";

        public ForStickersTask() { }

        /// <summary>
        /// Declares the actions this task accepts. Every entry needs a matching case in StartTask,
        /// or it falls through to UndoInfo.
        /// </summary>
        protected override List<ActionTypes> RegisterTaskType()
        {
            return new List<ActionTypes>
                       {
                           ActionTypes.GetStickerPacks,
                           ActionTypes.GetPackStickers,
                           ActionTypes.SearchGif,
                           ActionTypes.FeaturedGifs,
                           ActionTypes.GetEmojis,
                           ActionTypes.SearchEmojis
                       };
        }

        /// <summary>
        /// Every handled action returns null because its data either comes back later through
        /// Market.OnReceivedData or is left to NetMarket. Only unknown actions return UndoInfo.
        /// </summary>
        protected internal override object StartTask(ActionTypes actionType, ActionParamer para)
        {
            switch (actionType)
            {
                case ActionTypes.GetStickerPacks:
                    return GetStickerPacks(para);
                case ActionTypes.GetPackStickers:
                    return GetPackStickers(para);
                case ActionTypes.SearchGif:
                    return SearchGifs(para);
                case ActionTypes.FeaturedGifs:
                    return FeaturedGifs(para);
                case ActionTypes.GetEmojis:
                    return GetEmojis(para);
                case ActionTypes.SearchEmojis:
                    return SearchEmojis(actionType, para);
                default:
                    return UndoInfo;
            }
        }

        /// <summary>
        /// Runs the keyword lookup against the local emoji table on a background action. The posted
        /// result carries para.Str0 as AsyncKey so the caller can match the reply to its request.
        /// </summary>
        private object SearchEmojis(ActionTypes actionType, ActionParamer para)
        {
            Async(() =>
                  {
                      // Starts as Fail, so any path that does not reach the Success branch still
                      // posts a reply.
                      var taskResult = new TaskResult { ResultType = TaskResultTypes.Fail, AsyncKey = para.Str0 };
                      var result = DBMarket.Instance.Execute(ActionTypes.SearchEmojiListByKeyword, para);
                      if (result.ResultType == TaskResultTypes.Success)
                      {
                          var datas = result.Data as List<EmojiKeyWordModel>;
                          // A successful DB call whose Data is not a List<EmojiKeyWordModel> is
                          // treated as a failure, not as an empty match.
                          if (datas != null)
                          {
                              taskResult.ResultType = TaskResultTypes.Success;
                              taskResult.Data = datas;
                              Market.Instance.OnReceivedData(ActionTypes.SearchEmojis, taskResult);
                              return;
                          }
                      }

                      // Failure reply, with no Data set.
                      Market.Instance.OnReceivedData(ActionTypes.SearchEmojis, taskResult);
                  });
            return null;
        }
        
        /// <summary>
        /// Fetches the English keyword table alongside the user's language, stored as "en" rows.
        /// </summary>
        private void GetEnEmojis(ActionParamer para)
        {
            // Downloads the English table whatever language para carries. Its rows and version key
            // are written separately from the UI-language rows in GetEmojis.
            Async(() =>
                      {
                          Action<JToken> onResponse = jToken =>
                                                      {
                                                          // A response without a "result" object writes
                                                          // neither the version nor any rows.
                                                          var jResult = jToken.Value<JObject>("result");
                                                          if (jResult != null)
                                                          {
                                                              var timestamp = jResult.Value<long>("timestamp");
                                                              var jEmojis = jResult.Value<JArray>("emojis");
                                                              var datas = new List<EmojiKeyWordModel>();
                                                              if (jEmojis != null)
                                                              {
                                                                  foreach (var entry in jEmojis)
                                                                  {
                                                                      var keyword = entry.Value<string>("keyword");
                                                                      // Each entry's "emoji" array is flattened into one
                                                                      // comma-separated string. For example, ["a","b"]
                                                                      // becomes "a,b".
                                                                      var values = entry.Value<JArray>("emoji")
                                                                                           .ToObject<List<string>>();
                                                                      var valueStr = string.Join(",", values);
                                                                      // KeyID joins the keyword and the language, so
                                                                      // "smile" becomes "smile_en". This keeps English
                                                                      // rows from colliding with same-keyword rows stored
                                                                      // for another language.
                                                                      datas.Add(new EmojiKeyWordModel
                                                                                {
                                                                                    KeyID = $"{keyword}_en",
                                                                                    KeyWord = keyword,
                                                                                    EmojiValue = valueStr,
                                                                                    Language = "en",
                                                                                });
                                                                  }
                                                              }

                                                              LogHelper.Info("Start save version to DB", "GetEnEmojis");
                                                              // The timestamp is recorded even when the emojis
                                                              // array is missing or empty. Only the row write
                                                              // below depends on there being data.
                                                              DBMarket.Instance.Execute(DBActionTypes.WriteVersion, new ActionParamer { Str0 = enEmojiVersionName, Str1 = timestamp.ToString() });
                                                              if (datas.Count > 0)
                                                              {
                                                                  LogHelper.Info("Start save datas to DB", "GetEnEmojis");
                                                                  // Rows are added or replaced by model, so a repeated
                                                                  // download overwrites rows with the same KeyID
                                                                  // instead of duplicating them.
                                                                  ForDBTask.Instance.DBAddOrReplace(new ActionParamer { Models = datas });
                                                              }
                                                          }
                                                      };
                          NetMarket.Instance.Work(NetActionTypes.GetEmojis, new ActionParamer() { Str0 = "en" }, onResponse);
                      });
        }
        
        /// <summary>
        /// Starts two independent downloads, English and the requested language, each on its own
        /// background action. Nothing is posted to Market; both only fill the database that
        /// SearchEmojis later reads. Their order of completion is not fixed.
        /// </summary>
        private object GetEmojis(ActionParamer para)
        {
            // Without a language the table of the UI language, whose version key is used, is fetched.
            para.Str0 = string.IsNullOrEmpty(para.Str0) ? ApplicationSettings.Instance.Language : para.Str0;
            // para.Str0 has already been filled in here, but GetEnEmojis always requests "en"
            // regardless.
            GetEnEmojis(para);
            Async(() =>
                  {
                      // The callback captures para, so it reads para.Str0 when the response
                      // arrives, not when the request was made.
                      Action<JToken> onResponse = jToken =>
                                                  {
                                                      var jResult = jToken.Value<JObject>("result");
                                                      if (jResult != null)
                                                      {
                                                          var timestamp = jResult.Value<long>("timestamp");
                                                          var jEmojis = jResult.Value<JArray>("emojis");
                                                          var datas = new List<EmojiKeyWordModel>();
                                                          if (jEmojis != null)
                                                          {
                                                              foreach (var entry in jEmojis)
                                                              {
                                                                  var keyword = entry.Value<string>("keyword");
                                                                  var values = entry.Value<JArray>("emoji").ToObject<List<string>>();
                                                                  var valueStr = string.Join(",", values);
                                                                  datas.Add(new EmojiKeyWordModel
                                                                            {
                                                                                KeyID = $"{keyword}_{para.Str0}",
                                                                                KeyWord = keyword,
                                                                                EmojiValue = valueStr,
                                                                                Language = para.Str0,
                                                                            });
                                                              }

                                                              // Unlike the English branch, the version and rows
                                                              // here are written only when the "emojis" array is
                                                              // present.
                                                              LogHelper.Info("Start save version to DB", "GetEmojis");
                                                              // The version is stored under the UI-language key
                                                              // even when para.Str0 named a different language.
                                                              DBMarket.Instance.Execute(DBActionTypes.WriteVersion, new ActionParamer { Str0 = emojiVersionName, Str1 = timestamp.ToString() });
                                                              if (datas.Count > 0)
                                                              {
                                                                  LogHelper.Info("Start save datas to DB", "GetEmojis");
                                                                  ForDBTask.Instance.DBAddOrReplace(new ActionParamer { Models = datas });
                                                              }
                                                          }
                                                      }
                                                  };
                      // A fresh ActionParamer carries only the language, so no other field of the
                      // caller's para reaches the network layer.
                      NetMarket.Instance.Work(NetActionTypes.GetEmojis, new ActionParamer{Str0 = para.Str0}, onResponse);
                  });
            return null;
        }

        /// <summary>
        /// Pages through featured GIFs. para.Str0 is the paging position from the previous reply
        /// (empty for the first page) and para.Int0 is the page size. The reply's AsyncKey echoes
        /// the position that was requested.
        /// </summary>
        private object FeaturedGifs(ActionParamer para)
        {
            Async(() =>
            {
                var taskResult = new TaskResult { AsyncKey = para.Str0, ResultType = TaskResultTypes.Fail };
                try
                {
                    // A page size of 0 means the default of 20.
                    var limit = para.Int0 == 0 ? 20 : para.Int0;
                    var pos = para.Str0;
                    // The first page omits pos. Later pages pass the "next" value returned by the
                    // previous call.
                    var url = string.IsNullOrEmpty(pos)
                                  ? $"{featureUrl}{API_KEY}&client_key={CLIENT_KEY}&limit={limit}"
                                  : $"{featureUrl}{API_KEY}&client_key={CLIENT_KEY}&pos={pos}&limit={limit}";
                    var jResult = JObject.Parse(HttpHelper.HttpGetString(url));
                    // The new position is read before parsing, so it can be returned in Info for
                    // the next request.
                    pos = jResult.Value<string>("next");
                    if (ParseGif(jResult, out var gifDatas))
                    {
                        // A short page marks the end of the list. For example, with limit 20 and
                        // 12 GIFs returned, PullValid becomes true.
                        if (gifDatas.Count < limit)
                        {
                            taskResult.PullValid = true;
                        }

                        taskResult.ResultType = TaskResultTypes.Success;
                        taskResult.Models = gifDatas;
                        taskResult.Info = pos;
                        Market.Instance.OnReceivedData(ActionTypes.FeaturedGifs, taskResult);
                        return;
                    }

                    // No "results" array: posts the Fail result without models.
                    Market.Instance.OnReceivedData(ActionTypes.FeaturedGifs, taskResult);
                }
                catch (Exception)
                {
                    Market.Instance.OnReceivedData(ActionTypes.FeaturedGifs, taskResult);
                }
            });
            return null;
        }

        /// <summary>
        /// Keyword GIF search with paging. Str0 is the keyword, Str1 the position and Int0 the page
        /// size. Info echoes the incoming position and Info1 carries the next one, while BoolValue0
        /// is passed back unchanged for the caller.
        /// </summary>
        private object SearchGifs(ActionParamer para)
        {
            Async(() =>
            {
                var taskResult = new TaskResult { AsyncKey = para.Str0, Info = para.Str1, BoolValue0 = para.BoolValue0, ResultType = TaskResultTypes.Fail };
                try
                {
                    // Zero page size falls back to 20, as in FeaturedGifs.
                    var limit = para.Int0 == 0 ? 20 : para.Int0;
                    var keyword = para.Str0;
                    var pos = para.Str1;
                    var url = string.IsNullOrEmpty(pos)
                                  ? $"{searchUrl}{keyword}&key={API_KEY}&client_key={CLIENT_KEY}&limit={limit}"
                                  : $"{searchUrl}{keyword}&key={API_KEY}&client_key={CLIENT_KEY}&pos={pos}&limit={limit}";
                    var httpResult = HttpHelper.HttpGetString(url);
                    // An empty body is reported as a successful final page with no models. Info1
                    // keeps the old position, so repeating the request asks for the same page.
                    if (string.IsNullOrEmpty(httpResult))
                    {
                        taskResult.PullValid = true;
                        taskResult.ResultType = TaskResultTypes.Success;
                        taskResult.Info1 = pos;
                        Market.Instance.OnReceivedData(ActionTypes.SearchGif, taskResult);
                        return;
                    }

                    var jResult = JObject.Parse(httpResult);
                    pos = jResult.Value<string>("next");
                    if (ParseGif(jResult, out var gifDatas))
                    {
                        // The end-of-results rule is the same as for featured GIFs: fewer items
                        // than limit sets PullValid.
                        if (gifDatas.Count < limit)
                        {
                            taskResult.PullValid = true;
                        }

                        taskResult.ResultType = TaskResultTypes.Success;
                        taskResult.Models = gifDatas;
                        // Search returns the next position in Info1, whereas FeaturedGifs uses
                        // Info, because here Info already holds the request's position.
                        taskResult.Info1 = pos;
                        Market.Instance.OnReceivedData(ActionTypes.SearchGif, taskResult);
                        return;
                    }

                    Market.Instance.OnReceivedData(ActionTypes.SearchGif, taskResult);
                }
                catch (Exception)
                {
                    Market.Instance.OnReceivedData(ActionTypes.SearchGif, taskResult);
                }
            });
            return null;
        }

        /// <summary>
        /// Forwards para unchanged, with no callback. This method neither builds nor posts a
        /// result.
        /// </summary>
        private object GetPackStickers(ActionParamer para)
        {
            NetMarket.Instance.Work(NetActionTypes.GetPackStickers, para);
            return null;
        }

        /// <summary>
        /// Same pass-through as GetPackStickers, using the pack-list network action.
        /// </summary>
        private object GetStickerPacks(ActionParamer para)
        {
            NetMarket.Instance.Work(NetActionTypes.GetStickerPacks, para);
            return null;
        }

        /// <summary>
        /// Turns a GIF service response into GifModel objects. It returns false only when the
        /// "results" array is absent; an empty array gives true with an empty list, which callers
        /// treat as a short page.
        /// </summary>
        private static bool ParseGif(JObject jObj, out List<GifModel> gifDatas)
        {
            // The out list is always assigned, even on the false path.
            gifDatas = new List<GifModel>();
            var results = jObj.Value<JArray>("results");
            if (results != null)
            {
                foreach (var jToken in results)
                {
                    var id = jToken.Value<string>("id");
                    var title = jToken.Value<string>("title");
                    var desc = jToken.Value<string>("content_description");
                    var mediaFormats = jToken.Value<JObject>("media_formats");
                    // Each result becomes one model keyed by its id, even when none of the three
                    // recognised media formats is present.
                    var gifData = new GifModel();
                    gifData.KeyID = id;
                    foreach (var jMediaFormat in mediaFormats)
                    {
                        // Formats are matched by comparing the JSON key with the MediaType enum
                        // name. Keys with no matching branch are skipped.
                        if (jMediaFormat.Key == MediaType.nanogif.ToString())
                        {
                            var jBaseGif = JsonConvert.DeserializeObject<BaseGifModel>(jMediaFormat.Value.ToString());
                            gifData.NanoGifUrl = jBaseGif.Url;
                            gifData.NanoGifSize = jBaseGif.Size;
                            // "dims" is read as [width, height]. Any other length leaves the width
                            // and height fields at their defaults.
                            if (jBaseGif.Dims != null && jBaseGif.Dims.Length == 2)
                            {
                                gifData.NanoGifWidth = jBaseGif.Dims[0];
                                gifData.NanoGifHeight = jBaseGif.Dims[1];
                            }
                        }
                        else if (jMediaFormat.Key == MediaType.nanogifpreview.ToString())
                        {
                            var jBaseGif = JsonConvert.DeserializeObject<BaseGifModel>(jMediaFormat.Value.ToString());
                            gifData.NanoGifPreviewUrl = jBaseGif.Url;
                            if (jBaseGif.Dims != null && jBaseGif.Dims.Length == 2)
                            {
                                gifData.NanoGifPreviewWidth = jBaseGif.Dims[0];
                                gifData.NanoGifPrevieHeight = jBaseGif.Dims[1];
                            }
                        }
                        else if (jMediaFormat.Key == MediaType.tinygif.ToString())
                        {
                            var jBaseGif = JsonConvert.DeserializeObject<BaseGifModel>(jMediaFormat.Value.ToString());
                            gifData.TinyGifUrl = jBaseGif.Url;
                            gifData.TinyGifSize = jBaseGif.Size;
                            if (jBaseGif.Dims != null && jBaseGif.Dims.Length == 2)
                            {
                                gifData.TinyGifWidth = jBaseGif.Dims[0];
                                gifData.TinyGifHeight = jBaseGif.Dims[1];
                            }
                        }
                    }
                    // Models are added in the order the results arrive, so the page keeps the
                    // service's ordering.
                    gifDatas.Add(gifData);
                }
                return true;
            }

            return false;
        }
    }
}
