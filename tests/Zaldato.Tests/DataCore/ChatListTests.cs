using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using Zaldato.DataCommon;
using Zaldato.DataCore;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Zaldato.DB.Common;

using static Zaldato.Tests.DataCore.Core;

namespace Zaldato.Tests.DataCore
{
    /// <summary>
    /// The chat list through ForChatersTask: the stored list, the server's changes merged into it,
    /// pins, hidden and deleted chats.
    /// </summary>
    public class ChatListTests
    {
        public ChatListTests()
        {
            Core.Ensure();
        }

        private static string NewUid() => Guid.NewGuid().ToString("N").Substring(0, 16);

        private static long Now => (DateTime.UtcNow - DateTime.UnixEpoch).Ticks * 100;

        private static void Start(ActionTypes type, ActionParamer para) => Market.Instance.RunTask(type, para);

        private static T Stored<T>(string key) where T : class =>
            DBMarket.Instance.Execute(DBActionTypes.GetByKeyID, new ActionParamer { Str0 = typeof(T).ToString(), Str1 = key }).Data as T;

        private static long StoredChatsVersion() =>
            long.TryParse(DBMarket.Instance.Execute(DBActionTypes.ReadVersion, new ActionParamer { Str0 = "ChatsVersion" }).Data as string, out long v) ? v : -1;

        /// <summary>A chat of mine, created and stored as opening it does.</summary>
        private static ChaterModel Chat(string buid) =>
            (ChaterModel)Market.Instance.RunTask(ActionTypes.GetChaterById, new ActionParamer { Str0 = buid, BoolValue0 = true });

        private static List<ChaterModel> LocalChats() =>
            (List<ChaterModel>)Raised.By(ActionTypes.GetChaters, () => Start(ActionTypes.GetChaters, new ActionParamer()), r => r.Flag == 0).Data;

        private static List<ChaterModel> ServerChats(string expected) =>
            (List<ChaterModel>)Raised.By(ActionTypes.GetChaters, () => Start(ActionTypes.GetChaters, new ActionParamer { BoolValue0 = true }),
                r => r.Flag == 1 && ((List<ChaterModel>)r.Data).Any(c => c.KeyID == expected)).Data;

        /// <summary>A message from the chat's other side, as the server gives it.</summary>
        private static JObject Edata(string buid, string text, long ts) => new JObject
        {
            ["buid"] = buid, ["msg"] = text, ["author"] = buid, ["timestamp_nano"] = ts,
            ["sender_timestamp_nano"] = ts, ["is_sent"] = false, ["imdata"] = new JObject { ["type"] = "im" }
        };

        /// <summary>Gives the chat a last message kept in the store only.</summary>
        private static void LocalLastMessage(ChaterModel chat, string text, long ts)
        {
            var message = new TextMessage(MessageOrigin.Non);
            message.PopulateFromEdata(Edata(chat.KeyID, text, ts), ZALDATO.Instance.User);
            chat.LastMsg = message;
            Start(ActionTypes.DBAddOrReplaceModel, new ActionParamer { Models = new List<BaseModel> { message, chat } });
        }

        [Fact]
        public void TheChatListComesFromTheStoreThenFromTheServer()
        {
            string phone = NewPhone();
            var peer = new Peer(phone);
            peer.Call("SendImData", new JObject { ["SendModel"] = new JObject { ["Buid"] = Me, ["Content"] = "hello" } });

            var chat = ServerChats(peer.Uid).Single(c => c.KeyID == peer.Uid);
            Assert.Equal("hello", chat.LastMessageContent);
            Assert.Equal(phone, chat.ChatTarget.Alias);
            Assert.Equal("hello", Stored<ChaterModel>(peer.Uid).LastMessageContent);

            // Stored, so the store lists it first next time.
            Assert.Contains(LocalChats(), c => c.KeyID == peer.Uid && c.LastMessageContent == "hello");
        }

        [Fact]
        public void TheMergeKeepsLocalAndServerChatsAndTheNewerLastMessageWins()
        {
            var localOnly = Chat(NewUid());
            var serverOnly = new Peer(NewPhone()).Uid;
            var serverNewer = Chat(NewUid());
            var localNewer = Chat(NewUid());
            long now = Now;
            LocalLastMessage(serverNewer, "old", now - 1000);
            LocalLastMessage(localNewer, "mine", now + 1000);
            Core.Server.Chats.Touch(Me, serverOnly, Edata(serverOnly, "server", now));
            Core.Server.Chats.Touch(Me, serverNewer.KeyID, Edata(serverNewer.KeyID, "new", now));
            Core.Server.Chats.Touch(Me, localNewer.KeyID, Edata(localNewer.KeyID, "older", now));

            ServerChats(serverOnly);

            var chats = LocalChats();
            Assert.Contains(localOnly, chats);
            Assert.Contains(chats, c => c.KeyID == serverOnly && c.LastMessageContent == "server");
            Assert.Equal("new", serverNewer.LastMessageContent);
            Assert.Equal("new", Stored<ChaterModel>(serverNewer.KeyID).LastMessageContent);
            Assert.Equal("mine", localNewer.LastMessageContent);
            Assert.Contains(serverNewer, chats);
            Assert.Contains(localNewer, chats);
        }

        [Fact]
        public void AChatDeletedOnTheServerIsHiddenAndStoredSo()
        {
            var chat = Chat(NewUid());
            new Peer(Core.Phone).Call("DelChat", new JObject { ["Str0"] = chat.KeyID });
            var marker = new Peer(NewPhone()).Uid;
            Core.Server.Chats.Touch(Me, marker, Edata(marker, "marker", Now));

            ServerChats(marker);

            Assert.True(Core.WaitUntil(() => !chat.ShowInChatsList));
            Assert.False(Stored<ChaterModel>(chat.KeyID).ShowInChatsList);
            Assert.DoesNotContain(chat, LocalChats());
        }

        [Fact]
        public void OnlyChatsChangedAfterTheStoredChatsVersionComeBack()
        {
            var first = new Peer(NewPhone()).Uid;
            Core.Server.Chats.Touch(Me, first, Edata(first, "one", Now));
            ServerChats(first);
            Assert.True(Core.WaitUntil(() => StoredChatsVersion() == ZALDATO.Instance.User.ChatsVersion));
            long version = StoredChatsVersion();

            var second = new Peer(NewPhone()).Uid;
            Core.Server.Chats.Touch(Me, second, Edata(second, "two", Now));
            var changed = ServerChats(second);

            Assert.DoesNotContain(changed, c => c.KeyID == first);
            Assert.True(Core.WaitUntil(() => StoredChatsVersion() > version));
        }

        [Fact]
        public void PinHideAndDeleteAChat()
        {
            var chat = Chat(new Peer(NewPhone()).Uid);

            Core.Run(ActionTypes.StickyChat, new ActionParamer { Str0 = chat.KeyID, BoolValue0 = true });
            Assert.True(Core.WaitUntil(() => chat.IsTopMost && Stored<ChaterModel>(chat.KeyID).IsTopMost));

            // Hidden on the server too: unpinned there, and its next change is a delete.
            Start(ActionTypes.HideChat, new ActionParamer { Str0 = chat.KeyID });
            Assert.True(Core.WaitUntil(() => !chat.ShowInChatsList && !chat.IsTopMost));
            Assert.True(Core.WaitUntil(() => !Stored<ChaterModel>(chat.KeyID).ShowInChatsList));
            Assert.DoesNotContain(chat, LocalChats());
            var otherDevice = new Peer(Core.Phone);
            Assert.True(Core.WaitUntil(() => !otherDevice.Call("GetAllStickyChat", new JObject())["result"].Any(p => p.Value<string>("buid") == chat.KeyID)));
            Assert.Contains(otherDevice.Call("RefreshChatList", new JObject())["result"], c => c.Value<string>("buid") == chat.KeyID && c.Value<string>("type") == "delete");

            // Deleting is local only.
            var other = Chat(NewUid());
            Start(ActionTypes.DeleteChat, new ActionParamer { Target = other });
            Assert.False(other.ShowInChatsList);
            Assert.False(Stored<ChaterModel>(other.KeyID).ShowInChatsList);
        }

        [Fact]
        public void TheServersPinnedListIsTheWholeSetOfPins()
        {
            var pinned = Chat(NewUid());
            var pinnedHereOnly = Chat(NewUid());
            Core.Run(ActionTypes.StickyChat, new ActionParamer { Str0 = pinned.KeyID, BoolValue0 = true });
            Assert.True(Core.WaitUntil(() => pinned.IsTopMost));
            pinnedHereOnly.IsTopMost = true;

            Start(ActionTypes.GetToppedChats, new ActionParamer());

            Assert.True(Core.WaitUntil(() => !pinnedHereOnly.IsTopMost));
            Assert.True(pinned.IsTopMost);
            Assert.True(Core.WaitUntil(() => !Stored<ChaterModel>(pinnedHereOnly.KeyID).IsTopMost));
        }
    }
}
