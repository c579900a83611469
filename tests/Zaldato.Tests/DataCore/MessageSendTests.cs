using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;
using Zaldato.ChannelNetwork;
using Zaldato.CommonHelper;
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
    /// Sending through ForMessagesTask (jobs 13-16): user A sends to a fresh peer, who reads the
    /// pushes the server stand-in queued for it.
    /// </summary>
    public class MessageSendTests
    {
        private readonly string dir = Path.Combine(TestEnvironment.AppData, "send-" + Guid.NewGuid().ToString("N"));

        public MessageSendTests()
        {
            Core.Ensure();
            Directory.CreateDirectory(dir);
        }

        private string NewFile(string name, byte[] data = null)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, data ?? Guid.NewGuid().ToByteArray());
            return path;
        }

        /// <summary>
        /// Sends a file to a fresh peer that is gone before its upload; gives the message, shown
        /// through the action named, once it is stored as failed (-2).
        /// </summary>
        private T SendGone<T>(MessageContentType type, string name, ActionTypes shown, double duration = 0) where T : MessageModel
        {
            var other = Core.NewPeer();
            var gone = Media(other.Uid, type, NewFile(name, Chat.Png), duration);
            File.Delete(gone.FileInfo.FullPath);
            Market.Instance.RunTask(ActionTypes.MessageReceived, new ActionParamer { SendModel = gone });
            var failed = (T)Core.WaitFor(shown, r => r.Data is T m && m.ConvBuid == other.Uid).Data;
            Assert.True(Core.WaitUntil(() => Chat.Stored(failed.KeyID)?.TimestampNano == -2));
            return failed;
        }

        private static MsgSendModel Media(string buid, MessageContentType type, string path, double duration = 0)
        {
            return new MsgSendModel
            {
                Buid = buid,
                SendMessageType = type,
                FileInfo = new AppendFileInfo { FullPath = path, FileSize = new FileInfo(path).Length, Duration = duration, Amps = new[] { 1, 5, 2 } }
            };
        }

        [Fact]
        public void ATextIsStoredWithTheServerTimeAndPushedToThePeer()
        {
            var peer = Core.NewPeer();
            var msg = Chat.SendText(peer.Uid, "hello there");
            long ts = Core.WaitFor(ActionTypes.ImData, r => r.Data == msg && r.TimeStamp > 0).TimeStamp;

            var edata = Chat.Push(peer, "recv_im", e => e.Value<long>("timestamp_nano") == ts);
            Assert.Equal("hello there", edata.Value<string>("msg"));
            Assert.Equal(Core.Me, edata.Value<string>("buid"));
            Assert.Equal(msg.SentTimestamp, edata.Value<long>("sender_timestamp_nano"));
            Assert.True(Core.WaitUntil(() => Chat.Stored(msg.KeyID)?.TimestampNano == ts));
            Assert.True(Chat.Stored(msg.KeyID).Acked);
        }

        [Fact]
        public void APhotoGoesUpAsAPixelObjectTheSendNames()
        {
            ABSettingData.ZaldatoWindowUploadPhotoUseNerv = false;
            var peer = Core.NewPeer();
            string path = NewFile("photo.png", Chat.Png);
            Market.Instance.RunTask(ActionTypes.MessageReceived, new ActionParamer { SendModel = Media(peer.Uid, MessageContentType.Photo, path) });

            var sent = (PhotoMessage)Core.WaitFor(ActionTypes.ImData, r => r.Data is PhotoMessage p && p.ConvBuid == peer.Uid && r.TimeStamp > 0).Data;
            var edata = Chat.Push(peer, "recv_im");
            string objectId = edata["imdata"]["objects"][0].Value<string>("object_id");
            Assert.Equal(sent.ObjectId, objectId);
            Assert.Equal(Chat.Png, Chat.Download("nerv/file?id=" + objectId));

            // a photo whose upload fails is marked failed and stored so
            Assert.True(SendGone<PhotoMessage>(MessageContentType.Photo, "gone.png", ActionTypes.ImData).SendFailed);
        }

        [Fact]
        public void AnOwnPhotoPulledBackInHistoryIsStoredOnceUnderItsLocalKey()
        {
            ABSettingData.ZaldatoWindowUploadPhotoUseNerv = false;
            var peer = Core.NewPeer();
            Market.Instance.RunTask(ActionTypes.MessageReceived, new ActionParamer { SendModel = Media(peer.Uid, MessageContentType.Photo, NewFile("own.png", Chat.Png)) });
            var sent = Core.WaitFor(ActionTypes.ImData, r => r.Data is PhotoMessage p && p.ConvBuid == peer.Uid && r.TimeStamp > 0);
            var msg = (PhotoMessage)sent.Data;

            Raised.By(ActionTypes.GetConversation, () => Market.Instance.RunTask(ActionTypes.GetConversation,
                new ActionParamer { Str0 = peer.Uid, TimeStamp1 = long.MaxValue, Int0 = 20 }), r => r.AsyncKey == peer.Uid && r.PullValid);

            var stored = (List<MessageModel>)DBMarket.Instance.Execute(ActionTypes.GetConversation, new ActionParamer { Str0 = peer.Uid, TimeStamp1 = long.MaxValue, Int0 = 20 }).Data;
            Assert.Equal(msg.KeyID, Assert.Single(stored).KeyID);
            Assert.Equal(sent.TimeStamp, stored[0].TimestampNano);
        }

        [Fact]
        public void ALargePhotoGoesInANervBatchThatIsTheMessage()
        {
            ABSettingData.ZaldatoWindowUploadPhotoUseNerv = true;
            ABSettingData.PhotoUseNervSizeThreshold = 0;
            try
            {
                var peer = Core.NewPeer();
                Market.Instance.RunTask(ActionTypes.MessageReceived, new ActionParamer { SendModel = Media(peer.Uid, MessageContentType.Photo, NewFile("big.png", Chat.Png)) });

                var sent = Core.WaitFor(ActionTypes.MessageSending, r => r.Data is PhotoMessage p && p.ConvBuid == peer.Uid && r.TimeStamp > 0, 10000);
                var msg = (PhotoMessage)sent.Data;
                Assert.False(msg.SendFailed);
                var edata = Chat.Push(peer, "recv_im", e => e.Value<long>("timestamp_nano") == sent.TimeStamp);
                Assert.Equal(msg.ZensalioUrl, edata["imdata"].Value<string>("zensalio_url"));
                Assert.Equal(Chat.Png, Chat.Download(msg.ZensalioUrl));
            }
            finally
            {
                ABSettingData.ZaldatoWindowUploadPhotoUseNerv = false;
                ABSettingData.PhotoUseNervSizeThreshold = 115;
            }
        }

        [Fact]
        public void AVoiceMessageReachesThePeerWithItsAudioObject()
        {
            var peer = Core.NewPeer();
            Market.Instance.RunTask(ActionTypes.MessageReceived, new ActionParamer { SendModel = Media(peer.Uid, MessageContentType.Audio, NewFile("voice.aac"), 3) });

            var msg = (AudioMessage)Core.WaitFor(ActionTypes.MessageSending, r => r.Data is AudioMessage a && a.ConvBuid == peer.Uid && r.TimeStamp > 0).Data;
            var edata = Chat.Push(peer, "recv_im");
            Assert.Equal("audio_uploaded", edata["imdata"].Value<string>("type"));
            Assert.Equal(msg.ObjectId, edata["imdata"]["objects"][0].Value<string>("object_id"));

            // a voice whose upload fails is marked failed and stored so
            Assert.True(SendGone<AudioMessage>(MessageContentType.Audio, "gone.aac", ActionTypes.MessageSending, 3).SendFailed);
        }

        [Fact]
        public void AVideoReachesThePeerWithItsVideoObject()
        {
            ABSettingData.ZaldatoWindowUploadVideoUseNerv = false;
            var peer = Core.NewPeer();
            Market.Instance.RunTask(ActionTypes.MessageReceived, new ActionParamer { SendModel = Media(peer.Uid, MessageContentType.Video, NewFile("clip.mp4"), 2) });

            var msg = (VideoMessage)Core.WaitFor(ActionTypes.RefreshUI, r => r.Data is VideoMessage v && v.ConvBuid == peer.Uid && r.TimeStamp > 0).Data;
            var edata = Chat.Push(peer, "recv_im");
            Assert.Equal("video_uploaded", edata["imdata"].Value<string>("type"));
            Assert.Equal(msg.ObjectId, edata["imdata"]["objects"][0].Value<string>("object_id"));

            // a video whose upload fails is marked failed and stored so
            Assert.True(SendGone<VideoMessage>(MessageContentType.Video, "gone.mp4", ActionTypes.RefreshUI, 2).SendFailed);
        }

        [Fact]
        public void AFileGoesUpThroughNervAndThePeerCanFetchIt()
        {
            var peer = Core.NewPeer();
            byte[] data = Guid.NewGuid().ToByteArray().Concat(Guid.NewGuid().ToByteArray()).ToArray();
            Market.Instance.RunTask(ActionTypes.MessageReceived, new ActionParamer { SendModel = Media(peer.Uid, MessageContentType.File, NewFile("notes.pdf", data)) });

            var msg = (FileMessage)Core.WaitFor(ActionTypes.MESSAGE_INSERT_SENT, r => r.Data is FileMessage f && f.ConvBuid == peer.Uid && r.TimeStamp > 0, 10000).Data;
            var edata = Chat.Push(peer, "recv_im");
            Assert.Equal("notes.pdf", edata["imdata"].Value<string>("file_name"));
            Assert.Equal(data, Chat.Download(edata["imdata"].Value<string>("url")));
            Assert.Equal(FileStatusEnum.UploadSuccessed, msg.FileStatus);
        }

        [Fact]
        public void AGifIsSentByItsUrls()
        {
            var peer = Core.NewPeer();
            var gif = new GifModel { KeyID = "gif-1", TinyGifUrl = "https://gifs.example/tiny.gif", NanoGifUrl = "https://gifs.example/nano.gif", TinyGifWidth = 80, TinyGifHeight = 60 };
            Market.Instance.RunTask(ActionTypes.MessageReceived, new ActionParamer { SendModel = new MsgSendModel { Buid = peer.Uid, SendMessageType = MessageContentType.Gif, Model = gif } });

            Core.WaitFor(ActionTypes.MakeMySendedMessage, r => r.Data is GifMessage g && g.ConvBuid == peer.Uid && r.TimeStamp > 0);
            var obj = Chat.Push(peer, "recv_im")["imdata"]["objects"][0];
            Assert.Equal("https://gifs.example/tiny.gif", obj.Value<string>("http_url"));
            Assert.Equal("gif-1", obj.Value<string>("gif_id"));
        }

        [Fact]
        public void AReceivedPhotoIsForwardedByItsObjectId()
        {
            var from = Core.NewPeer();
            var to = Core.NewPeer();
            string objectId = Core.Server.Files.Add(Chat.Png);
            long ts = Chat.PeerSends(from, Core.Me, "", new JObject
            {
                ["type"] = "photo_uploaded",
                ["objects"] = new JArray(new JObject { ["object_id"] = objectId, ["type_specific_params"] = new JObject { ["original_width"] = 1, ["original_height"] = 1 } })
            });
            var photo = (PhotoMessage)Core.WaitFor(ActionTypes.MessageReceived, r => r.Data is PhotoMessage p && p.TimestampNano == ts).Data;

            Market.Instance.RunTask(ActionTypes.ShareMessage, new ActionParamer { Str0 = to.Uid, Target = photo });

            Core.WaitFor(ActionTypes.MakeMySendedMessage, r => r.Data is PhotoMessage p && p.ConvBuid == to.Uid && r.TimeStamp > 0);
            var edata = Chat.Push(to, "recv_im");
            Assert.Equal(objectId, edata["imdata"]["objects"][0].Value<string>("object_id"));
            Assert.Equal(Core.Me, edata.Value<string>("author"));
        }

        /// <summary>
        /// A send the server never took (its session was dropped) stays unacked; after the
        /// reconnect, ResendUnackedMessages sends it again and its ack callback runs.
        /// </summary>
        [Fact]
        public void AnUnackedMessageIsResentAfterTheConnectionComesBack()
        {
            var peer = Core.NewPeer();
            string text = "lost " + Guid.NewGuid().ToString("N");
            var acked = new ManualResetEventSlim();
            Chat.DropSession();
            var msg = (MessageModel)Market.Instance.RunTask(ActionTypes.MessageReceived, new ActionParamer
            {
                SendModel = new MsgSendModel { Buid = peer.Uid, Content = text, SendMessageType = MessageContentType.Text },
                onDispatcherAckCallback = acked.Set
            });
            Assert.False(acked.Wait(1000));
            Chat.Reconnect();
            Assert.DoesNotContain(Chat.Pushes(peer, "recv_im"), e => e.Value<string>("msg") == text);

            Market.Instance.RunTask(ActionTypes.ResendUnackedMessages, new ActionParamer());

            Assert.True(acked.Wait(5000));
            Assert.Equal(text, Chat.Push(peer, "recv_im").Value<string>("msg"));
            Assert.Null(Chat.Stored(msg.KeyID));
        }

        /// <summary>
        /// A file whose upload failed is kept with TimestampNano -2; history pages merge it in
        /// (GetFailedMessage), and ReSendFile uploads it again and sends it.
        /// </summary>
        [Fact]
        public void AFailedFileShowsInHistoryAndIsResent()
        {
            var peer = Core.NewPeer();
            long before = Chat.PeerSends(peer, Core.Me, "before");
            Core.WaitFor(ActionTypes.MessageReceived, r => (r.Data as MessageModel)?.TimestampNano == before);
            byte[] data = Guid.NewGuid().ToByteArray();
            string path = NewFile("failed.txt", data);
            var failed = new FileMessage(MessageOrigin.SendTextMessage);
            failed.PopulateFromEdata(new JObject { ["buid"] = peer.Uid, ["msg"] = "file", ["is_sent"] = true,
                ["imdata"] = new JObject { ["type"] = "zensalio_uploaded", ["file_name"] = "failed.txt", ["local_path"] = path } }, ZALDATO.Instance.User);
            failed.SentTimestamp = TimeHelper.GetSentTimeStampNano();
            failed.TimestampNano = -2;
            failed.FileStatus = FileStatusEnum.UploadFailed;
            DBMarket.Instance.Execute(DBActionTypes.Add, new ActionParamer { Target = failed });

            Market.Instance.RunTask(ActionTypes.GetRecentMessages, new ActionParamer { Str0 = peer.Uid });
            var page = (List<MessageModel>)Core.WaitFor(ActionTypes.GetRecentMessages, r => r.AsyncKey == peer.Uid && r.PullValid).Data;
            Assert.Equal(new[] { before, -2L }, page.Select(m => m.TimestampNano));

            Market.Instance.RunTask(ActionTypes.ReSendFile, new ActionParamer
            {
                Target = failed,
                SendModel = new MsgSendModel { Buid = peer.Uid, SendMessageType = MessageContentType.File, FileInfo = new AppendFileInfo { FullPath = path, FileSize = data.Length } }
            });
            var edata = Chat.Push(peer, "recv_im", e => e["imdata"].Value<string>("file_name") == "failed.txt", 10000);
            Assert.Equal(data, Chat.Download(edata["imdata"].Value<string>("url")));
            // the resent file is a new message; the failed copy is gone from the store
            Assert.Null(Chat.Stored(failed.KeyID));
        }
    }

    /// <summary>What the message tests share: peers, their pushes and the client's stored rows.</summary>
    internal static class Chat
    {
        private static readonly HttpClient http = new HttpClient();
        private static readonly ConditionalWeakTable<Peer, List<JObject>> unread = new ConditionalWeakTable<Peer, List<JObject>>();
        /// <summary>A 1x1 PNG.</summary>
        internal static readonly byte[] Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

        internal static MessageModel SendText(string buid, string text)
        {
            return (MessageModel)Market.Instance.RunTask(ActionTypes.MessageReceived, new ActionParamer
            {
                SendModel = new MsgSendModel { Buid = buid, Content = text, SendMessageType = MessageContentType.Text }
            });
        }

        /// <summary>The peer sends a message as its own client would; gives the server's time of it.</summary>
        internal static long PeerSends(Peer peer, string buid, string text, JObject imdata = null, long senderTs = 0)
        {
            var data = new JObject { ["SendModel"] = new JObject { ["Buid"] = buid, ["Content"] = text, ["Imdata"] = imdata ?? new JObject { ["type"] = "im" } } };
            if (senderTs > 0) data["TimeStamp0"] = senderTs;
            return peer.Call("SendImData", data).Value<long>("timestamp_nano");
        }

        /// <summary>The edata of the first push of that name (and match) the peer gets; it is taken.</summary>
        internal static JObject Push(Peer peer, string name, Func<JObject, bool> match = null, int timeoutMs = 5000)
        {
            var list = unread.GetOrCreateValue(peer);
            JObject found = null;
            Core.WaitUntil(() =>
            {
                Pushes(peer, name);
                lock (list) found = list.FirstOrDefault(d => d.Value<string>("name") == name && (match == null || match((JObject)d["edata"])));
                return found != null;
            }, timeoutMs);
            Assert.True(found != null, name + " not pushed to the peer");
            lock (list) list.Remove(found);
            return (JObject)found["edata"];
        }

        /// <summary>The edata of the pushes of that name the peer has got and not taken.</summary>
        internal static List<JObject> Pushes(Peer peer, string name)
        {
            var list = unread.GetOrCreateValue(peer);
            lock (list)
            {
                list.AddRange(peer.Poll(0).Select(p => p["data"] as JObject).Where(d => d != null));
                return list.Where(d => d.Value<string>("name") == name).Select(d => (JObject)d["edata"]).ToList();
            }
        }

        internal static MessageModel Stored(string keyId)
        {
            return DBMarket.Instance.Execute(DBActionTypes.GetByKeyID, new ActionParamer { Str0 = typeof(MessageModel).ToString(), Str1 = keyId }).Data as MessageModel;
        }

        internal static byte[] Download(string url)
        {
            return http.GetByteArrayAsync(url.StartsWith("http") ? url : Core.Server.BaseUrl + url).Result;
        }

        /// <summary>The server forgets the client's session (or the one named), as a restarted front would.</summary>
        internal static void DropSession(string ssid = null)
        {
            var body = new StringContent(new JObject { ["ssid"] = ssid ?? Market.Instance.SSID }.ToString());
            http.PostAsync(Core.Server.BaseUrl + "disconnect", body).Wait();
        }

        internal static void Reconnect()
        {
            NetMarket.Instance.Reconnect(true, "test", false, true);
            Assert.True(Core.WaitUntil(() => Core.Server.Connection.Find(Market.Instance.SSID)?.Account?.Uid == Core.Me));
        }
    }
}
