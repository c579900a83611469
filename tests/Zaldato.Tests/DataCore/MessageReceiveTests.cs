using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using Zaldato.CommonHelper;
using Zaldato.DataCore;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using Zaldato.DB;

namespace Zaldato.Tests.DataCore
{
    /// <summary>
    /// History, read state, deletion and receiving through ForMessagesTask and MessageManager (jobs
    /// 17-20): a fresh peer talks to user A over the server stand-in.
    /// </summary>
    public class MessageReceiveTests
    {
        public MessageReceiveTests()
        {
            Core.Ensure();
        }

        /// <summary>The peer sends; gives the server time once user A's client has stored it.</summary>
        private static long Received(Peer peer, string text, JObject imdata = null)
        {
            long ts = Chat.PeerSends(peer, Core.Me, text, imdata);
            Assert.True(Core.WaitUntil(() => Chat.Stored(Constants.GetMessageKeyId(peer.Uid, ts)) != null));
            return ts;
        }

        /// <summary>Wipes user A's local copy of the chat (rows and chain), as a new install has none.</summary>
        private static void ForgetLocally(string chat)
        {
            DBMarket.Instance.Execute(ActionTypes.ActionType_ClearChatHistory, new ActionParamer { Str0 = chat });
        }

        private static List<MessageModel> History(ActionTypes type, ActionParamer para)
        {
            return (List<MessageModel>)Raised.By(type, () => Market.Instance.RunTask(type, para), r => r.AsyncKey == para.Str0 && r.PullValid).Data;
        }

        private static bool Chained(string chat, long from, long to)
        {
            return DBMarket.Instance.Execute(ActionTypes.GetCenterMessageLib, new ActionParamer { Str0 = chat, TimeStamp0 = from, TimeStamp1 = to }).ResultType == TaskResultTypes.Success;
        }

        [Fact]
        public void HistoryComesFromTheServerOldestFirstWithOwnMessagesUnderTheirLocalKey()
        {
            var peer = Core.NewPeer();
            long first = Received(peer, "one");
            var mine = Chat.SendText(peer.Uid, "two");
            long mineTs = Core.WaitFor(ActionTypes.ImData, r => r.Data == mine && r.TimeStamp > 0).TimeStamp;
            ForgetLocally(peer.Uid);

            var page = History(ActionTypes.GetConversation, new ActionParamer { Str0 = peer.Uid, TimeStamp1 = long.MaxValue, Int0 = 20 });

            Assert.Equal(new[] { "one", "two" }, page.Select(m => m.Msg));
            Assert.Equal(new[] { false, true }, page.Select(m => m.IsMyMessage));
            Assert.Equal(mine.KeyID, page[1].KeyID);
            Assert.Equal(mineTs, Chat.Stored(mine.KeyID).TimestampNano);
            Assert.True(Chained(peer.Uid, first, mineTs));
        }

        [Fact]
        public void RecentMessagesAreTheNewestOnTheServer()
        {
            var peer = Core.NewPeer();
            for (int i = 0; i < 12; i++) Chat.PeerSends(peer, Core.Me, "m" + i);
            long last = Received(peer, "m12");
            ForgetLocally(peer.Uid);

            var page = History(ActionTypes.GetRecentMessages, new ActionParamer { Str0 = peer.Uid });

            Assert.Equal(Enumerable.Range(3, 10).Select(i => "m" + i), page.Select(m => m.Msg));
            Assert.Equal(last, Chat.Stored(page.Last().KeyID).TimestampNano);
        }

        [Fact]
        public void JumpingToAnOldMessageFetchesItAndTheMessagesAfterIt()
        {
            var peer = Core.NewPeer();
            Received(peer, "before");
            long target = Received(peer, "target");
            Received(peer, "after");
            ForgetLocally(peer.Uid);

            var result = Raised.By(ActionTypes.GotoMessage, () => Market.Instance.RunTask(ActionTypes.GotoMessage,
                new ActionParamer { Str0 = peer.Uid, Str1 = peer.Uid, TimeStamp0 = target, TimeStamp1 = long.MaxValue }), r => r.AsyncKey == peer.Uid);

            Assert.Equal(TaskResultTypes.Success, result.ResultType);
            Assert.Equal(new[] { "target", "after" }, ((List<MessageModel>)result.Data).Select(m => m.Msg));
            Assert.Equal("target", Chat.Stored(Constants.GetMessageKeyId(peer.Uid, target)).Msg);
        }

        [Fact]
        public void MediaListsHoldTheChatsPhotosAndItsStoredFiles()
        {
            var peer = Core.NewPeer();
            Received(peer, "text");
            long photo = Received(peer, "", new JObject { ["type"] = "photo_uploaded", ["objects"] = new JArray(new JObject { ["object_id"] = "p1" }) });
            long file = Received(peer, "", new JObject { ["type"] = "zensalio_uploaded", ["file_name"] = "a.pdf", ["url"] = "http://127.0.0.1/a" });

            TaskResult? media = null;
            Market.Instance.RunTask(ActionTypes.GetMediaMsgs, new ActionParamer { Str0 = peer.Uid, Int0 = 10, ActionByTaskResult = r => media = r });
            Assert.True(Core.WaitUntil(() => media != null));
            Assert.Equal(new[] { photo }, media.Value.Models.Cast<MessageModel>().Select(m => m.TimestampNano));
            Assert.Equal(-1, media.Value.TimeStamp);

            object files = null;
            Market.Instance.RunTask(ActionTypes.GetLocalFileMessages, new ActionParamer { Str0 = peer.Uid, ActionByObject = o => files = o });
            Assert.True(Core.WaitUntil(() => files != null));
            Assert.Equal(new[] { file }, ((List<MessageModel>)files).Select(m => m.TimestampNano));
        }

        [Fact]
        public void ReadingTypingAndOpeningAChatReachThePeer()
        {
            var peer = Core.NewPeer();
            var other = Core.NewPeer();
            long ts = Received(peer, "read me");

            Market.Instance.RunTask(ActionTypes.MarkMessagesAsRead, new ActionParamer { Str0 = peer.Uid, TimeStamp0 = ts });
            Market.Instance.RunTask(ActionTypes.SendTypingState, new ActionParamer { Str0 = peer.Uid, Str1 = "typing", Str2 = "hel" });
            Market.Instance.RunTask(ActionTypes.OpenChat, new ActionParamer { Str0 = peer.Uid });

            Assert.Equal(ts, Chat.Push(peer, "message_seen", e => e.Value<string>("buid") == Core.Me).Value<long>("timestamp_nano"));
            Assert.Equal("hel", Chat.Push(peer, "typing", e => e.Value<string>("buid") == Core.Me).Value<string>("message"));
            Chat.Push(peer, "chat_opened", e => e.Value<string>("buid") == Core.Me);
            Market.Instance.RunTask(ActionTypes.OpenChat, new ActionParamer { Str0 = other.Uid });
            Chat.Push(peer, "chat_closed", e => e.Value<string>("buid") == Core.Me);
            Chat.Push(other, "chat_opened", e => e.Value<string>("buid") == Core.Me);
        }

        [Fact]
        public void AnOwnMessageDeletedForEveryoneIsGoneOnBothSides()
        {
            var peer = Core.NewPeer();
            var mine = Chat.SendText(peer.Uid, "oops");
            Core.WaitFor(ActionTypes.ImData, r => r.Data == mine && r.TimeStamp > 0);

            Raised.By(ActionTypes.MessageDeleted, () => Market.Instance.RunTask(ActionTypes.DeleteChatHistory,
                new ActionParamer { Str0 = peer.Uid, Target = mine }), r => r.Data == mine);

            Assert.True(Chat.Stored(mine.KeyID).MessageDeleted);
            var notice = Chat.Push(peer, "recv_im", e => e["imdata"].Value<string>("type") == "delete_im");
            Assert.Equal(mine.SentTimestamp, notice["imdata"].Value<long>("delete_im_ts"));
            var history = (JArray)peer.Call("GetConversation", new JObject { ["Str0"] = Core.Me });
            Assert.Equal("im_deleted", history[0]["imdata"].Value<string>("type"));
        }

        [Fact]
        public void AMessageDeletedForMeAloneAndAClearedChatLeaveTheServerHistory()
        {
            var peer = Core.NewPeer();
            Received(peer, "keep");
            long drop = Received(peer, "drop");
            var msg = Chat.Stored(Constants.GetMessageKeyId(peer.Uid, drop));

            Raised.By(ActionTypes.DeleteChatHistory, () => Market.Instance.RunTask(ActionTypes.DeleteChatHistory,
                new ActionParamer { Str0 = peer.Uid, Target = msg, BoolValue0 = true }), r => r.Model == msg);

            Assert.Null(Chat.Stored(msg.KeyID));
            ForgetLocally(peer.Uid);
            Assert.Equal(new[] { "keep" }, History(ActionTypes.GetConversation, new ActionParamer { Str0 = peer.Uid, TimeStamp1 = long.MaxValue, Int0 = 20 }).Select(m => m.Msg));

            Raised.By(ActionTypes.DeleteChatHistory, () => Market.Instance.RunTask(ActionTypes.DeleteChatHistory, new ActionParamer { Str0 = peer.Uid }), r => r.AsyncKey == peer.Uid);
            ForgetLocally(peer.Uid);
            Assert.Empty(History(ActionTypes.GetConversation, new ActionParamer { Str0 = peer.Uid, TimeStamp1 = long.MaxValue, Int0 = 20 }));
        }

        [Fact]
        public void ClearingHistoryEmptiesEveryChatHereAndOnTheServer()
        {
            var peer = Core.NewPeer();
            var other = Core.NewPeer();
            Received(peer, "gone");
            Received(other, "gone too");

            Raised.By(ActionTypes.ClearHistory, () => Market.Instance.RunTask(ActionTypes.ClearHistory, new ActionParamer()));

            Assert.True(Core.WaitUntil(() => DBMarket.Instance.Execute(Zaldato.DB.Common.DBActionTypes.GetFirst, new ActionParamer { Str0 = typeof(MessageModel).ToString() }).Data == null));
            Assert.Empty((JArray)new Peer(Core.Phone).Call("GetConversation", new JObject { ["Str0"] = other.Uid }));
            Assert.Single((JArray)peer.Call("GetConversation", new JObject { ["Str0"] = Core.Me }));
        }

        [Fact]
        public void AMessageFromThePeerIsStoredAndRaised()
        {
            var peer = Core.NewPeer();
            long ts = Chat.PeerSends(peer, Core.Me, "hi A", null, 12345);

            var msg = (MessageModel)Core.WaitFor(ActionTypes.MessageReceived, r => (r.Data as MessageModel)?.TimestampNano == ts).Data;

            Assert.Equal(peer.Uid, msg.ConvBuid);
            Assert.False(msg.IsMyMessage);
            Assert.Equal(Constants.GetMessageKeyId(peer.Uid, 12345), msg.KeyID);
            Assert.True(Core.WaitUntil(() => Chat.Stored(msg.KeyID) != null));
            Assert.Equal("hi A", Chat.Stored(msg.KeyID).Msg);
        }

        [Fact]
        public void ReceiptsFromThePeerAndFromAsOtherSessionAreRaised()
        {
            var peer = Core.NewPeer();
            var mine = Chat.SendText(peer.Uid, "receipt");
            long ts = Core.WaitFor(ActionTypes.ImData, r => r.Data == mine && r.TimeStamp > 0).TimeStamp;
            Core.WaitFor(ActionTypes.MessageDelivered, r => r.AsyncKey == peer.Uid && r.TimeStamp == ts);

            peer.Call("SendTypingState", new JObject { ["Str0"] = Core.Me, ["Str1"] = "typing" });
            Core.WaitFor(ActionTypes.DataTyping, r => r.Data is TypingData typing && typing.Buid == peer.Uid);
            peer.Call("ReadChat", new JObject { ["Str0"] = Core.Me });
            Core.WaitFor(ActionTypes.MessageSeen, r => r.AsyncKey == peer.Uid && r.TimeStamp == ts);

            // User A on another device reads the chat and writes in it.
            var otherDevice = new Peer(Core.Phone);
            otherDevice.Call("ReadChat", new JObject { ["Str0"] = peer.Uid });
            Core.WaitFor(ActionTypes.RemoteReadedMessages, r => r.AsyncKey == peer.Uid && r.TimeStamp == ts);
            long reflected = Chat.PeerSends(otherDevice, peer.Uid, "from my phone");
            var copy = (MessageModel)Core.WaitFor(ActionTypes.MessageReceived, r => (r.Data as MessageModel)?.TimestampNano == reflected).Data;
            Assert.True(copy.IsMyMessage);
            Assert.True(copy.Acked);
        }

        /// <summary>
        /// Messages another device of user A took while this client's session was gone leave a hole;
        /// leaving the chat runs the gap check (A/B setting CHECK_MSG_IS_CONTINUOUS_CONFIG), which
        /// fetches and chains them.
        /// </summary>
        [Fact]
        public void LeavingAChatFillsTheGapOfMessagesMissedWhileOffline()
        {
            var peer = Core.NewPeer();
            long first = Received(peer, "first");
            Chat.DropSession();
            new Peer(Core.Phone);
            var missed = Enumerable.Range(0, 3).Select(i => Chat.PeerSends(peer, Core.Me, "missed " + i)).ToList();
            Chat.Reconnect();
            long last = Received(peer, "last");
            ABSettingData.MessageGapContinuousConfig = JsonConvert.DeserializeObject<CheckMsgIsContinuousConfig>(
                "{\"is_enable\":true,\"message_gap_enable\":true,\"conversation_check_interval\":0,\"limit\":100,\"filter_none_server_ts\":true,\"max_ts_remain\":0}");
            try
            {
                Assert.False(Chained(peer.Uid, first, last));
                Market.Instance.RunTask(ActionTypes.OpenChat, new ActionParamer { Str0 = peer.Uid });
                Market.Instance.RunTask(ActionTypes.OpenChat, new ActionParamer { Str0 = Core.NewPeer().Uid });

                Assert.True(Core.WaitUntil(() => missed.All(ts => Chat.Stored(Constants.GetMessageKeyId(peer.Uid, ts)) != null)));
                Assert.True(Core.WaitUntil(() => Chained(peer.Uid, first, last)));
            }
            finally
            {
                ABSettingData.MessageGapContinuousConfig = CheckMsgIsContinuousConfig.Default;
            }
        }

        [Fact]
        public void WhatCameWhileSignedOutArrivesOnceWhenTheCookieSignsInAgain()
        {
            var peer = Core.NewPeer();
            var ssid = Market.Instance.SSID;
            try
            {
                // User A's other devices from other tests go too: A has no session at all.
                foreach (var other in Core.Server.Connection.Sessions.Where(s => s.Account?.Uid == Core.Me && s.Ssid != ssid))
                    Chat.DropSession(other.Ssid);
                Market.Instance.RunTask(ActionTypes.Disconnected, new ActionParamer());
                Assert.True(Core.WaitUntil(() => Core.Server.Connection.Find(ssid) == null));
                long ts = Chat.PeerSends(peer, Core.Me, "while away");
                Chat.Reconnect();
                // The chat list loads from the server as after a start; that drains the unread queue.
                Market.Instance.RunTask(ActionTypes.GetChaters, new ActionParamer { BoolValue0 = true });

                Core.WaitFor(ActionTypes.MessageReceived, r => (r.Data as MessageModel)?.TimestampNano == ts);
                // Listeners hear of the message just before it is stored.
                List<MessageModel> stored = null;
                Assert.True(Core.WaitUntil(() => (stored = (List<MessageModel>)DBMarket.Instance.Execute(ActionTypes.GetConversation, new ActionParamer { Str0 = peer.Uid, TimeStamp1 = long.MaxValue, Int0 = 20 }).Data).Count > 0));
                Assert.Equal(Constants.GetMessageKeyId(peer.Uid, ts), Assert.Single(stored).KeyID);
                Assert.Single(Core.Received, r => r.type == ActionTypes.MessageReceived && (r.result.Data as MessageModel)?.TimestampNano == ts);
            }
            finally
            {
                if (Core.Server.Connection.Find(Market.Instance.SSID)?.Account?.Uid != Core.Me) Chat.Reconnect();
            }
        }

        [Fact]
        public void HistoryPagesJoinIntoOneChain()
        {
            var peer = Core.NewPeer();
            var ts = Enumerable.Range(0, 6).Select(i => Received(peer, "p" + i)).ToList();
            ForgetLocally(peer.Uid);

            var newer = History(ActionTypes.GetConversation, new ActionParamer { Str0 = peer.Uid, TimeStamp1 = long.MaxValue, Int0 = 3 });
            var older = History(ActionTypes.GetConversation, new ActionParamer { Str0 = peer.Uid, TimeStamp1 = newer[0].TimestampNano, Int0 = 3 });

            Assert.Equal(new[] { "p3", "p4", "p5" }, newer.Select(m => m.Msg));
            Assert.Equal(new[] { "p1", "p2", "p3" }, older.Select(m => m.Msg));
            Assert.True(Chained(peer.Uid, ts[1], ts[5]));
            Assert.False(Chained(peer.Uid, ts[0], ts[5]));
        }

        [Fact]
        public void TheSamePushTwiceIsStoredOnceAndDeliveredAndSeenGoToTheirOwnChat()
        {
            var peer = Core.NewPeer();
            var second = Core.NewPeer();
            long ts = Received(peer, "once");
            var edata = (JObject)new Peer(Core.Phone).Call("GetConversation", new JObject { ["Str0"] = peer.Uid })[0];
            Core.Server.Connection.Push(Market.Instance.SSID, "ChatMessage", "recv_im", edata);
            Assert.True(Core.WaitUntil(() => Core.Received.Count(r => r.type == ActionTypes.MessageReceived && (r.result.Data as MessageModel)?.TimestampNano == ts) == 2));
            var stored = (List<MessageModel>)DBMarket.Instance.Execute(ActionTypes.GetConversation, new ActionParamer { Str0 = peer.Uid, TimeStamp1 = long.MaxValue, Int0 = 20 }).Data;
            Assert.Equal(ts, Assert.Single(stored).TimestampNano);

            var one = Chat.SendText(peer.Uid, "to one");
            var two = Chat.SendText(second.Uid, "to two");
            long oneTs = Core.WaitFor(ActionTypes.MessageDelivered, r => r.AsyncKey == peer.Uid).TimeStamp;
            long twoTs = Core.WaitFor(ActionTypes.MessageDelivered, r => r.AsyncKey == second.Uid).TimeStamp;
            Assert.Equal(oneTs, Core.WaitFor(ActionTypes.ImData, r => r.Data == one && r.TimeStamp > 0).TimeStamp);
            Assert.Equal(twoTs, Core.WaitFor(ActionTypes.ImData, r => r.Data == two && r.TimeStamp > 0).TimeStamp);
            second.Call("ReadChat", new JObject { ["Str0"] = Core.Me });
            Assert.Equal(twoTs, Core.WaitFor(ActionTypes.MessageSeen, r => r.AsyncKey == second.Uid).TimeStamp);
            Assert.DoesNotContain(Core.Received, r => r.type == ActionTypes.MessageSeen && r.result.AsyncKey == peer.Uid);
        }
    }
}
