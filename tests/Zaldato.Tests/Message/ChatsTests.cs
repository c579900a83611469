using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;
using Zaldato.CommonHelper;
using Zaldato.DataCommon;
using Zaldato.DataCore;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using Zaldato.Message;
using Zaldato.Message.ViewModels;
using Zaldato.Message.ViewModels.ChildViewModels;
using Zaldato.Message.ViewModels.OtherViewModels;
using Zaldato.Tests.DataCore;
using Zaldato.Tests.Dispatcher;
using static Zaldato.Tests.DataCore.Core;

namespace Zaldato.Tests.Message
{
    /// <summary>
    /// The chats plug's view models fed by the shared core's real results against the server
    /// stand-in. MessagePlugEntry.OnAction names a WPF view type, so its body can't be compiled
    /// here: Route hands each result on as OnAction routes it (with 015's names joined there).
    /// </summary>
    public class ChatsTests
    {
        private static readonly Lazy<bool> joined = new Lazy<bool>(() =>
        {
            Core.Ensure();
            if (MessagePlugEntry.Instance == null)
            {
                // The plug without its views (they are WPF).
                typeof(MessagePlugEntry).GetProperty(nameof(MessagePlugEntry.Instance))
                    .SetValue(null, RuntimeHelpers.GetUninitializedObject(typeof(MessagePlugEntry)));
            }
            Market.Instance.ReceivedData += Route;
            return true;
        });

        private static ChatsListViewModel List => ChatsListViewModel.Instance;

        private readonly string dir = Path.Combine(TestEnvironment.AppData, "chats-" + Guid.NewGuid().ToString("N"));

        public ChatsTests()
        {
            _ = joined.Value;
            Directory.CreateDirectory(dir);
        }

        private static void Route(ActionTypes type, TaskResult e)
        {
            var list = ChatsListViewModel.Instance;
            switch (type)
            {
                case ActionTypes.GetChaters:
                    if (e.Flag == 0) list.HandleGetChatersLocal(e); else list.HandleGetChatersNet(e);
                    break;
                case ActionTypes.SignedOn: list.HandleSignedOn(); break;
                case ActionTypes.NetworkNotAvailable: list.HandleDisconnectedd(); break;
                case ActionTypes.HandlerNetState: list.HandleResetConnected(e); break;
                case ActionTypes.MessageReceived:
                case ActionTypes.GetConversation:
                case ActionTypes.GetRecentMessages: list.HandleMessags(e); break;
                case ActionTypes.ImData:
                case ActionTypes.MessageSending:
                case ActionTypes.MakeMySendedMessage:
                case ActionTypes.MESSAGE_INSERT_SENT:
                case ActionTypes.RefreshUI:
                case ActionTypes.SendMessageToBusiness:
                case ActionTypes.SendMessageSuccess: list.HandleMessageSend(e); break;
                case ActionTypes.MessageDeleted: list.HandleNotifyMessageDelete(e); break;
                case ActionTypes.DeleteChatHistory: list.HandleDeleteChatHistory(e); break;
                case ActionTypes.ClearHistory: list.HandleClearHistory(); break;
                case ActionTypes.RemoteReadedMessages: list.HandleMarkMessagesAsRead(e.AsyncKey, e.TimeStamp); break;
                case ActionTypes.DataTyping: list.HandleTypingState(e.Data); break;
                case ActionTypes.MessageDelivered: list.HandleMarkDeliveredMessages(e.AsyncKey, e.TimeStamp); break;
                case ActionTypes.MessageSeen: list.HandleMessageSeen(e); break;
                case ActionTypes.InteractingChat: list.HandleChatOpenedOrClosed(e); break;
                case ActionTypes.GetBlockedBuddies: BlockedContactsViewModel.Instance.HandleGetGetBlockedContacts(e); break;
                case ActionTypes.SyncStories: list.HandleSyncStories(e); break;
                case ActionTypes.SearchEmojis: StickersPickerViewModel.Instance.HandlerSearchEmojis(e); break;
                case ActionTypes.GotoMessage: list.HandleGotoMessage(e); break;
            }
        }

        private static ChaterModel ChatOf(string keyId) => List.Chats.ToArray().FirstOrDefault(c => c.KeyID == keyId);

        private static ConversationViewModel Open(string keyId)
        {
            List.HandleOpenChatById(keyId, true);
            Assert.Equal(keyId, List.CurrentConversation.KeyId);
            return List.CurrentConversation;
        }

        private static MessageModel Shown(ConversationViewModel chat, Func<MessageModel, bool> match)
        {
            MessageModel found = null;
            Assert.True(WaitUntil(() => (found = chat.Messages.ToArray().FirstOrDefault(match)) != null), "not shown");
            return found;
        }

        private static long Now => (DateTime.UtcNow - DateTime.UnixEpoch).Ticks * 100;

        [Fact]
        public void SigningOnListsTheStoredChatsThenTheServersNewestFirst()
        {
            var stored = (ChaterModel)Market.Instance.RunTask(ActionTypes.GetChaterById, new ActionParamer { Str0 = Guid.NewGuid().ToString("N"), BoolValue0 = true });
            string onServer = NewPeer().Uid;
            Core.Server.Chats.Touch(Me, onServer, new JObject
            {
                ["buid"] = onServer, ["msg"] = "from the server", ["author"] = onServer, ["timestamp_nano"] = Now + 1000,
                ["is_sent"] = false, ["imdata"] = new JObject { ["type"] = "im" }
            });

            Core.SignIn(Core.Phone);

            Assert.True(WaitUntil(() => ChatOf(stored.KeyID) != null && ChatOf(onServer) != null));
            Assert.Equal("from the server", ChatOf(onServer).LastMessageContent);
            var order = List.Chats.ToArray().ToList();
            Assert.True(order.IndexOf(ChatOf(onServer)) < order.IndexOf(stored));
        }

        [Fact]
        public void OpeningAChatLoadsItsHistoryAndReadsIt()
        {
            var peer = NewPeer();
            Chat.PeerSends(peer, Me, "one");
            Chat.PeerSends(peer, Me, "two");
            Assert.True(WaitUntil(() => ChatOf(peer.Uid)?.UnreadMessagesCount == 2));

            var chat = Open(peer.Uid);

            Assert.True(WaitUntil(() => chat.Messages.ToArray().Select(m => m.Msg).SequenceEqual(new[] { "one", "two" })));
            Assert.Equal(0, ChatOf(peer.Uid).UnreadMessagesCount);
            Chat.Push(peer, "chat_opened", e => e.Value<string>("buid") == Me);
            Chat.Push(peer, "message_seen", e => e.Value<string>("buid") == Me);
        }

        [Fact]
        public void TextsFilesAndForwardsGoAndComeThroughTheOpenChat()
        {
            var peer = NewPeer();
            var other = NewPeer();
            var chat = Open(peer.Uid);

            chat.SendText("hello");
            var mine = Shown(chat, m => m.Msg == "hello" && m.TimestampNano > 0);
            Assert.Equal("hello", Chat.Push(peer, "recv_im").Value<string>("msg"));

            string path = Path.Combine(dir, "notes.txt");
            File.WriteAllText(path, "notes");
            chat.SendFile(path);
            Assert.Equal("notes.txt", Chat.Push(peer, "recv_im", e => e["imdata"].Value<string>("type") == "zensalio_uploaded", 10000)["imdata"].Value<string>("file_name"));

            Chat.PeerSends(peer, Me, "yo");
            var theirs = Shown(chat, m => m.Msg == "yo");
            Assert.Equal("yo", ChatOf(peer.Uid).LastMessageContent);
            Assert.Equal(0, ChatOf(peer.Uid).UnreadMessagesCount);

            chat.Forward(theirs, other.Uid);
            Assert.Equal("yo", Chat.Push(other, "recv_im").Value<string>("msg"));
            // Each of mine shows once, whether going or sent.
            Assert.Single(chat.Messages.ToArray(), m => m.KeyID == mine.KeyID);
        }

        [Fact]
        public void DeliveredSeenTypingAndReadReceiptsReachTheChat()
        {
            var peer = NewPeer();
            var chat = Open(peer.Uid);
            chat.SendText("receipt");
            long ts = Shown(chat, m => m.Msg == "receipt" && m.TimestampNano > 0).TimestampNano;

            Assert.True(WaitUntil(() => chat.DeliveredTs == ts));
            peer.Call("ReadChat", new JObject { ["Str0"] = Me });
            Assert.True(WaitUntil(() => chat.SeenTs == ts));
            peer.Call("SendTypingState", new JObject { ["Str0"] = Me, ["Str1"] = "typing" });
            Assert.True(WaitUntil(() => chat.Typer?.KeyID == peer.Uid));
            peer.Call("OpenChat", new JObject { ["Str0"] = Me });
            Assert.True(WaitUntil(() => chat.PeerInChat));

            // Read on my other device: the chat not open here has none unread.
            var second = NewPeer();
            Chat.PeerSends(second, Me, "unread");
            Assert.True(WaitUntil(() => ChatOf(second.Uid)?.UnreadMessagesCount == 1));
            new Peer(Core.Phone).Call("ReadChat", new JObject { ["Str0"] = second.Uid });
            Assert.True(WaitUntil(() => ChatOf(second.Uid).UnreadMessagesCount == 0));
        }

        [Fact]
        public void DeletedMessagesAndClearedHistoryLeaveTheChat()
        {
            var peer = NewPeer();
            var chat = Open(peer.Uid);
            long gone = Chat.PeerSends(peer, Me, "gone");
            var deleted = Shown(chat, m => m.Msg == "gone");
            Chat.PeerSends(peer, Me, "drop");
            var dropped = Shown(chat, m => m.Msg == "drop");

            // The peer deletes its message for everyone: the core marks its stored copy.
            peer.Call("NetActionType_ClearModelHistory", new JObject { ["Str0"] = Me, ["TimeStamp0"] = gone });
            Assert.True(WaitUntil(() => deleted.MessageDeleted));
            chat.DeleteMessage(dropped, true);
            Assert.True(WaitUntil(() => !chat.Messages.ToArray().Contains(dropped)));

            chat.ClearHistory();
            Assert.True(WaitUntil(() => chat.Messages.Count == 0 && ChatOf(peer.Uid).LastMessageContent == string.Empty));
        }

        [Fact]
        public void BlockedContactsAreListedAndUnblocked()
        {
            var peer = NewPeer();
            var blocked = BlockedContactsViewModel.Instance;
            Raised.By(ActionTypes.BlockContact, () => Market.Instance.RunTask(ActionTypes.BlockContact, new ActionParamer { Str0 = peer.Uid, BoolValue0 = true }));

            blocked.Load();
            Assert.True(WaitUntil(() => blocked.BlockedContacts.ToArray().Any(c => c.KeyID == peer.Uid)));

            blocked.Unblock(blocked.BlockedContacts.ToArray().First(c => c.KeyID == peer.Uid));
            Assert.True(WaitUntil(() => !blocked.BlockedContacts.ToArray().Any(c => c.KeyID == peer.Uid)));
            Raised.By(ActionTypes.GetBlockedBuddies, blocked.Load);
            Assert.DoesNotContain(blocked.BlockedContacts.ToArray(), c => c.KeyID == peer.Uid);
        }

        [Fact]
        public void StickersOfAPackAreSentAndEmojisFoundByKeyword()
        {
            Hub.Ensure();
            var peer = NewPeer();
            var picker = StickersPickerViewModel.Instance;
            Open(peer.Uid);

            // Setting the picker up fetches the emoji tables of the UI language (Spanish here).
            string language = ApplicationSettings.Instance.Language;
            ApplicationSettings.Instance.Language = "es";
            try
            {
                picker.LoadPacks();
            }
            finally
            {
                ApplicationSettings.Instance.Language = language;
            }
            Assert.True(WaitUntil(() => picker.Packs.ToArray().Any(p => p.PackId == "cats")));
            picker.SelectedPack = picker.Packs.ToArray().First(p => p.PackId == "cats");
            Assert.True(WaitUntil(() => picker.SelectedPack.Stickers.Count == 3));
            picker.Send(picker.SelectedPack.Stickers[0]);
            Assert.Equal("cats/cat_hello", Chat.Push(peer, "recv_im")["imdata"]["sticker"].Value<string>("sticker_id"));

            Assert.True(WaitUntil(() =>
            {
                picker.Search("feli");
                Thread.Sleep(100);
                return picker.SearchedEmojis.ToArray().Any(e => e.KeyWord == "feliz");
            }));
        }

        [Fact]
        public void AClickOnARepliesQuoteJumpsToTheQuotedMessage()
        {
            var peer = NewPeer();
            long quoted = Chat.PeerSends(peer, Me, "the quoted one");
            Chat.PeerSends(peer, Me, "the answer", new JObject
            {
                ["type"] = "reply",
                ["replyTo"] = new JObject { ["timestamp"] = quoted.ToString(), ["author"] = peer.Uid, ["message"] = "the quoted one" }
            });
            var chat = Open(peer.Uid);
            var reply = (MessageReplyMessage)Shown(chat, m => m is MessageReplyMessage);

            chat.GotoQuote(reply);
            string key = Constants.GetMessageKeyId(peer.Uid, quoted);
            Assert.True(WaitUntil(() => chat.FocusedMessageKey == key));
            Assert.Equal(key, chat.Messages.First().KeyID);
        }

        [Fact]
        public void StoriesArriveAreViewedAnsweredAndLeaveWhenDeleted()
        {
            var peer = NewPeer();
            string id = peer.Call("PostStory", new JObject { ["type"] = "photo", ["imdata"] = new JObject { ["desc"] = "beach" } }).Value<string>("object_id");
            Story story = null;
            Assert.True(WaitUntil(() => (story = List.Stories.ToArray().FirstOrDefault(s => s.ObjectId == id)) != null));
            Assert.NotNull(ChatOf(StoryModel.StoryKeyId));

            List.HandleMarkStoryAsViewed(new HandleParamer { Model = story });
            Assert.True(WaitUntil(() => story.IsViewed));
            Assert.Contains(Me, peer.Call("GetViewers", new JObject { ["Str0"] = id })["viewers"].Values<string>());
            List.HandleSendStoryReply(new HandleParamer { Str0 = "nice", Model = story, BoolValue0 = true });
            var reply = Chat.Push(peer, "recv_im", e => e.Value<string>("msg") == "nice");
            Assert.Equal(("object_reply", id), (reply["imdata"].Value<string>("type"), reply["imdata"].Value<string>("object_id")));

            peer.Call("DeleteStory", new JObject { ["Str0"] = id });
            Assert.True(WaitUntil(() => !List.Stories.ToArray().Any(s => s.ObjectId == id)));
        }

        [Fact]
        public void APinnedChatStaysFirstAndAHiddenOneComesBackWithANewMessage()
        {
            Peer pinned = NewPeer(), other = NewPeer();
            Chat.PeerSends(pinned, Me, "pin me");
            Assert.True(WaitUntil(() => ChatOf(pinned.Uid) != null));
            Market.Instance.RunTask(ActionTypes.StickyChat, new ActionParamer { Str0 = pinned.Uid, BoolValue0 = true });
            Assert.True(WaitUntil(() => ChatOf(pinned.Uid).IsTopMost));

            // Newer, yet under the pinned one: the first of the others.
            Chat.PeerSends(other, Me, "newer");
            Assert.True(WaitUntil(() => List.Chats.ToArray().FirstOrDefault(c => !c.IsTopMost)?.KeyID == other.Uid));
            var order = List.Chats.ToArray().Select(c => c.KeyID).ToList();
            Assert.True(order.IndexOf(pinned.Uid) < order.IndexOf(other.Uid));

            Market.Instance.RunTask(ActionTypes.HideChat, new ActionParamer { Str0 = other.Uid });
            Assert.True(WaitUntil(() => ChatOf(other.Uid) == null));
            Chat.PeerSends(other, Me, "back");
            Assert.True(WaitUntil(() => ChatOf(other.Uid)?.LastMessageContent == "back"));
        }

        [Fact]
        public void OpeningAnotherChatClosesTheFirstOnlyOnTheServer()
        {
            Peer first = NewPeer(), second = NewPeer();
            var left = Open(first.Uid);
            Chat.Push(first, "chat_opened", e => e.Value<string>("buid") == Me);

            Open(second.Uid);
            // The view of the first is collapsed after the second opened, as SwitchCurrentView does.
            left.CloseChat();

            Chat.Push(first, "chat_closed", e => e.Value<string>("buid") == Me);
            Chat.Push(second, "chat_opened", e => e.Value<string>("buid") == Me);
            Thread.Sleep(300);
            Assert.Empty(Chat.Pushes(second, "chat_closed"));
        }

        [Fact]
        public void TheListsSelectionFollowsTheShownConversationOrNone()
        {
            var first = Open(NewPeer().Uid);
            var second = Open(NewPeer().Uid);

            // SwitchCurrentView names the shown conversation's target, or none (a profile shown).
            MessagePlugEntry.Instance.OnHandle(HandleTypes.OpenChat, new HandleParamer { Model = first.Chater.ChatTarget });
            Assert.Same(ChatOf(first.KeyId), List.SelectedChat);
            Assert.Same(second, List.CurrentConversation);

            MessagePlugEntry.Instance.OnHandle(HandleTypes.OpenChat, new HandleParamer());
            Assert.Null(List.SelectedChat);
        }

        [Fact]
        public void WhatWasSentWhileTheConnectionWasGoneGoesWhenItIsBack()
        {
            var peer = NewPeer();
            var chat = Open(peer.Uid);
            Chat.DropSession();
            chat.SendText("lost");
            Shown(chat, m => m.Msg == "lost");

            Chat.Reconnect();

            Chat.Push(peer, "recv_im", e => e.Value<string>("msg") == "lost");
            Assert.True(List.IsConnected);
        }

        [Fact]
        public void AMessageInTheOpenChatIsUnreadWhileTheWindowIsInactiveAndReadOnActivation()
        {
            var peer = NewPeer();
            Open(peer.Uid);
            List.HandleMainWindowActivated(false);
            try
            {
                Chat.PeerSends(peer, Me, "while away");
                Assert.True(WaitUntil(() => ChatOf(peer.Uid)?.UnreadMessagesCount == 1));
                Assert.Empty(Chat.Pushes(peer, "message_seen"));
            }
            finally
            {
                List.HandleMainWindowActivated(true);
            }
            Assert.Equal(0, ChatOf(peer.Uid).UnreadMessagesCount);
            Chat.Push(peer, "message_seen", e => e.Value<string>("buid") == Me);
        }
    }
}
