using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Zaldato.DataCommon;
using Zaldato.DataCommon.Storage;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Zaldato.DB.Common;
using Xunit;

namespace Zaldato.Tests.DB
{
    /// <summary>
    /// The local store as 015 drives it: DBMarket.Instance.Execute on a fresh database of a new user.
    /// </summary>
    public class DBMarketTests : IDisposable
    {
        private static readonly string MessageType = typeof(MessageModel).ToString();

        public DBMarketTests()
        {
            ZALDATO.Instance.User = new User { Uid = "db-" + Guid.NewGuid().ToString("N") };
            Assert.Equal(TaskResultTypes.Success, Run(DBActionTypes.InitDB).ResultType);
        }

        public void Dispose()
        {
            Run(DBActionTypes.CloseDB);
        }

        private static TaskResult Run(DBActionTypes action, ActionParamer para = default)
        {
            return DBMarket.Instance.Execute(action, para);
        }

        private static TaskResult Run(ActionTypes action, ActionParamer para)
        {
            return DBMarket.Instance.Execute(action, para);
        }

        private static TextMessage Text(string chat, string msg, long sent, long ts)
        {
            var message = new TextMessage(MessageOrigin.RECV);
            message.PopulateFromEdata(JObject.FromObject(new { buid = chat, msg, author = chat, sender_timestamp_nano = sent, timestamp_nano = ts }), ZALDATO.Instance.User);
            return message;
        }

        private static MessageModel Get(string keyId)
        {
            return Run(DBActionTypes.GetByKeyID, new ActionParamer { Str0 = MessageType, Str1 = keyId }).Data as MessageModel;
        }

        [Fact]
        public void InitCreatesTheTablesInTheUsersFolder()
        {
            Assert.True(DBMarket.Instance.DbHasInit);
            Run(DBActionTypes.CloseDB);
            string path = Run(DBActionTypes.InitDB).Info;
            Assert.Equal(UserStorage.Instance.GetDBPath(), path);
            Assert.StartsWith(TestEnvironment.AppData, path);
            Assert.True(File.Exists(path));
            foreach (var type in new[] { typeof(MessageModel), typeof(ChaterModel), typeof(UserModel), typeof(GroupModel), typeof(Story), typeof(EmojiKeyWordModel), typeof(VersionModel), typeof(MessageLinkModel), typeof(ReplaceImModel) })
            {
                var all = Run(DBActionTypes.GetALL, new ActionParamer { Str0 = type.ToString() });
                Assert.Equal(TaskResultTypes.Success, all.ResultType);
                Assert.Empty((IList)all.Data);
            }
        }

        [Fact]
        public void MessageRoundTripsThroughAddUpdateIgnoreReplaceAndDelete()
        {
            var msg = Text("u2", "hello", 150, 200);
            msg.IsUnread = true;
            msg.FileStatus = FileStatusEnum.Success;
            Assert.Equal(TaskResultTypes.Success, Run(DBActionTypes.Add, new ActionParamer { Target = msg }).ResultType);

            var stored = Get(msg.KeyID);
            Assert.Equal("u2_150", stored.KeyID);
            Assert.Equal("hello", stored.Msg);
            Assert.Equal("u2", stored.ConvBuid);
            Assert.Equal(200, stored.TimestampNano);
            Assert.Equal(150, stored.SentTimestamp);
            Assert.True(stored.IsUnread);
            Assert.Equal(FileStatusEnum.Success, stored.FileStatus);
            Assert.Equal(MessageContentType.Text, stored.MessageContentType);
            Assert.Equal("hello", stored.Edata.Value<string>("msg"));

            msg.Msg = "edited";
            msg.IsUnread = false;
            Assert.Equal(TaskResultTypes.Success, Run(DBActionTypes.Update, new ActionParamer { Target = msg }).ResultType);
            Assert.Equal("edited", Get(msg.KeyID).Msg);
            Assert.False(Get(msg.KeyID).IsUnread);

            msg.Msg = "ignored";
            Assert.Equal(TaskResultTypes.Success, Run(DBActionTypes.AddOrIgnore, new ActionParamer { Target = msg }).ResultType);
            Assert.Equal("edited", Get(msg.KeyID).Msg);
            msg.Msg = "replaced";
            Run(DBActionTypes.AddOrReplace, new ActionParamer { Models = new List<MessageModel> { msg, Text("u2", "second", 160, 210) } });
            Assert.Equal("replaced", Get(msg.KeyID).Msg);
            Assert.Equal(2, ((IList)Run(DBActionTypes.GetALL, new ActionParamer { Str0 = MessageType }).Data).Count);

            // A second plain Add of the same key fails and leaves the row.
            Assert.Equal(TaskResultTypes.Fail, Run(DBActionTypes.Add, new ActionParamer { Target = msg }).ResultType);
            Assert.Equal(TaskResultTypes.Success, Run(DBActionTypes.Delete, new ActionParamer { Target = msg }).ResultType);
            Assert.Null(Get(msg.KeyID));
        }

        [Fact]
        public void ChatRoundTripsAndTheChatListFindsItsUsers()
        {
            var chat = new ChaterModel { KeyID = "u2", ChatType = ChatTypes.Group_Chat, LastMessageContent = "hi", LastMessageTime = 500, UnreadMessagesCount = 3, ShowInChatsList = true, Key_LastMsg = "u2_150" };
            Run(DBActionTypes.Add, new ActionParamer { Target = chat });
            chat.IsTopMost = true;
            Run(DBActionTypes.Update, new ActionParamer { Target = chat });
            Run(DBActionTypes.Add, new ActionParamer { Models = new List<UserModel> { new UserModel { KeyID = "u2", Alias = "Bob", Remark = "B'o" }, new UserModel { KeyID = "u'3" }, new UserModel { KeyID = "u4" } } });

            var local = Run(ActionTypes.GetChaters, new ActionParamer());
            Assert.Equal(TaskResultTypes.Data, local.ResultType);
            Assert.Equal(0, local.Flag);
            var stored = Assert.Single((IList<ChaterModel>)local.Data);
            Assert.Equal((ChatTypes.Group_Chat, "hi", 500L, 3, true, true, "u2_150"),
                (stored.ChatType, stored.LastMessageContent, stored.LastMessageTime, stored.UnreadMessagesCount, stored.ShowInChatsList, stored.IsTopMost, stored.Key_LastMsg));

            var users = (List<UserModel>)Run(ActionTypes.GetPersonModels, new ActionParamer { Str0 = "'u2','u''3'" }).Data;
            Assert.Equal(new[] { "u'3", "u2" }, users.Select(u => u.KeyID).OrderBy(k => k, StringComparer.Ordinal));
            Assert.Equal("B'o", users.Single(u => u.KeyID == "u2").Remark);

            var byKeys = (List<object>)Run(DBActionTypes.GetByKeyIDs, new ActionParamer { Str0 = typeof(UserModel).ToString(), Str1 = "'u4'" }).Data;
            Assert.Equal("u4", ((UserModel)Assert.Single(byKeys)).KeyID);
        }

        [Fact]
        public void MessageChainMergesTouchingLinksAndHoldsOnlyCoveredSpans()
        {
            Run(ActionTypes.AddLinkManyMessage, new ActionParamer { Str0 = "u2", TimeStamp0 = 100, TimeStamp1 = 200 });
            var msg = Text("u2", "next", 290, 300);
            msg.SetPreTs(200);
            Run(ActionTypes.AddLinkMessage, new ActionParamer { Target = msg, TimeStamp0 = 300 });
            Run(ActionTypes.AddLinkManyMessage, new ActionParamer { Str0 = "u2", TimeStamp0 = 400, TimeStamp1 = 500 });
            Run(ActionTypes.AddLinkManyMessage, new ActionParamer { Str0 = "u3", TimeStamp0 = 0, TimeStamp1 = 1000 });

            var link = Run(ActionTypes.GetCenterMessageLib, new ActionParamer { Str0 = "u2", TimeStamp0 = 120, TimeStamp1 = 300 });
            Assert.Equal(TaskResultTypes.Success, link.ResultType);
            Assert.Equal((100L, 300L), (((MessageLinkModel)link.Data).BeginTimeStamp, ((MessageLinkModel)link.Data).EndTimeStamp));
            Assert.Equal(TaskResultTypes.Fail, Run(ActionTypes.GetCenterMessageLib, new ActionParamer { Str0 = "u2", TimeStamp0 = 250, TimeStamp1 = 450 }).ResultType);
            Assert.Equal(TaskResultTypes.Fail, Run(ActionTypes.GetCenterMessageLib, new ActionParamer { Str0 = "u2", TimeStamp0 = 50, TimeStamp1 = 150 }).ResultType);

            // A span that bridges two links joins them into one.
            Run(ActionTypes.AddLinkManyMessage, new ActionParamer { Str0 = "u2", TimeStamp0 = 300, TimeStamp1 = 400 });
            Assert.Equal(TaskResultTypes.Success, Run(ActionTypes.GetCenterMessageLib, new ActionParamer { Str0 = "u2", TimeStamp0 = 100, TimeStamp1 = 500 }).ResultType);
            Assert.Equal(2, ((IList)Run(DBActionTypes.GetALL, new ActionParamer { Str0 = typeof(MessageLinkModel).ToString() }).Data).Count);
        }

        [Fact]
        public void ChatMessageReadsPickTheRightMessages()
        {
            var failed = Text("u2", "failed", 450, -2);
            var file = Text("u2", "file", 420, 420);
            file.ObjectId = "o'1";
            file.MessageContentType = MessageContentType.File;
            var models = Enumerable.Range(1, 4).Select(i => (MessageModel)Text("u2", "m" + i, i * 100, i * 100)).Concat(new[] { failed, file, Text("u3", "other", 50, 50) }).ToList();
            Run(DBActionTypes.Add, new ActionParamer { Models = models });

            var recent = (List<MessageModel>)Run(ActionTypes.GetRecentMessages, new ActionParamer { Str0 = "u2", Int0 = 2, TimeStamp1 = 300 }).Data;
            Assert.Equal(new[] { "m2", "m3" }, recent.Select(m => m.Msg));
            var around = (List<MessageModel>)Run(ActionTypes.GotoMessage, new ActionParamer { Str0 = "u2", Int0 = 2, TimeStamp0 = 300 }).Data;
            Assert.Equal(new[] { "m3", "m4" }, around.Select(m => m.Msg));
            var fails = (List<MessageModel>)Run(ActionTypes.GetFailedMessage, new ActionParamer { Str0 = "u2", Int0 = 10, TimeStamp0 = 0, TimeStamp1 = long.MaxValue }).Data;
            Assert.Equal("failed", Assert.Single(fails).Msg);
            Assert.Equal("file", Assert.Single((List<MessageModel>)Run(ActionTypes.GetLocalFileMessages, new ActionParamer { Str0 = "u2" }).Data).Msg);
            Assert.Equal("file", Assert.Single((List<MessageModel>)Run(ActionTypes.ActionType_MessagesGetListWithQuery, new ActionParamer { Str0 = "u2", Str1 = "'o''1'" }).Data).Msg);

            Run(ActionTypes.ActionType_ClearChatHistory, new ActionParamer { Str0 = "u2" });
            Assert.Equal("other", ((MessageModel)Assert.Single((IList)Run(DBActionTypes.GetALL, new ActionParamer { Str0 = MessageType }).Data)).Msg);
        }

        [Fact]
        public void EmojiSearchFindsByKeywordAndListsByLanguage()
        {
            Run(DBActionTypes.AddOrReplace, new ActionParamer
            {
                Models = new List<EmojiKeyWordModel>
                {
                    new EmojiKeyWordModel { KeyID = "happy_en", KeyWord = "happy", EmojiValue = "😀,😃", Language = "en" },
                    new EmojiKeyWordModel { KeyID = "unhappy_en", KeyWord = "unhappy", EmojiValue = "😞", Language = "en" },
                    new EmojiKeyWordModel { KeyID = "it's_en", KeyWord = "it's", EmojiValue = "👍", Language = "en" },
                    new EmojiKeyWordModel { KeyID = "glücklich_de", KeyWord = "glücklich", EmojiValue = "😀", Language = "de" },
                }
            });

            var found = (List<EmojiKeyWordModel>)Run(ActionTypes.SearchEmojiListByKeyword, new ActionParamer { Str0 = "happ" }).Data;
            Assert.Equal(new[] { "happy", "unhappy" }, found.Select(e => e.KeyWord).OrderBy(k => k));
            Assert.Equal("😀,😃", found.Single(e => e.KeyWord == "happy").EmojiValue);
            Assert.Equal("it's", Assert.Single((List<EmojiKeyWordModel>)Run(ActionTypes.SearchEmojiListByKeyword, new ActionParamer { Str0 = "t's" }).Data).KeyWord);
            Assert.Equal("glücklich", Assert.Single((List<EmojiKeyWordModel>)Run(ActionTypes.GetEmojiList, new ActionParamer { Str0 = "de" }).Data).KeyWord);
        }

        [Fact]
        public void CloseAndReopenKeepsRowsAndVersions()
        {
            var msg = Text("u2", "kept", 150, 200);
            Run(DBActionTypes.Add, new ActionParamer { Target = msg });
            Run(DBActionTypes.WriteVersion, new ActionParamer { Str0 = "ChatsVersion", Str1 = "41" });
            Run(DBActionTypes.WriteVersion, new ActionParamer { Str0 = "ChatsVersion", Str1 = "42" });

            Run(DBActionTypes.CloseDB);
            Assert.False(DBMarket.Instance.DbHasInit);
            Assert.Equal(TaskResultTypes.Fail, Run(DBActionTypes.GetByKeyID, new ActionParamer { Str0 = MessageType, Str1 = msg.KeyID }).ResultType);
            Assert.Equal(TaskResultTypes.Success, Run(DBActionTypes.InitDB).ResultType);

            Assert.Equal("kept", Get(msg.KeyID).Msg);
            Assert.Equal("42", Run(DBActionTypes.ReadVersion, new ActionParamer { Str0 = "ChatsVersion" }).Data);
        }

        [Fact]
        public void MissingRowsAndASecondInitFail()
        {
            var missing = Run(DBActionTypes.GetByKeyID, new ActionParamer { Str0 = MessageType, Str1 = "nobody_1" });
            Assert.Equal(TaskResultTypes.Fail, missing.ResultType);
            Assert.Null(missing.Data);
            Assert.Equal(TaskResultTypes.Fail, Run(DBActionTypes.Update, new ActionParamer { Target = Text("u2", "x", 1, 1) }).ResultType);
            Assert.Equal(TaskResultTypes.Fail, Run(DBActionTypes.ReadVersion, new ActionParamer { Str0 = "ContactsVersion" }).ResultType);
            Assert.Equal(TaskResultTypes.Fail, Run(DBActionTypes.GetByKeyID, new ActionParamer { Str0 = "No.Such.Type", Str1 = "x" }).ResultType);

            var second = Run(DBActionTypes.InitDB);
            Assert.Equal(TaskResultTypes.Fail, second.ResultType);
            Assert.False(string.IsNullOrEmpty(second.Info));
            Assert.True(DBMarket.Instance.DbHasInit);
            Assert.Equal(TaskResultTypes.Success, Run(DBActionTypes.Add, new ActionParamer { Target = Text("u2", "still", 2, 2) }).ResultType);
        }
    }
}
