// Stand-in for the messenger's message store: each chat's messages in memory, in the order of their
// server time (timestamp_nano, nanoseconds, rising), each naming the time of the one before it in
// its chat (prev_im_ts). A message sent is pushed ("ChatMessage") to the recipients' sessions
// (recv_im), to the sender's other sessions (reflect, r_name send_im), and acked to the sender as
// delivered (message_acked {buid, timestamp_nano}) when a 1:1 recipient has a session; a recipient
// with none gets it when a session of its account signs in (recv_unread_msgs {buid: {msgs}}).
//   edata, as the viewer sees it: {buid, msg, author, author_alias, alias, timestamp_nano,
//     sender_timestamp_nano, prev_im_ts, is_sent, imdata}; a message deleted for everyone has
//     imdata {type: im_deleted}.
// Send verbs take SendModel {Buid, Content, Imdata}, TimeStamp0 (the sender's time of the message,
// its key on the client) and Str0 (an uploaded object's id): a send naming an object answers
// [{prev_im_ts, timestamp_nano, object_id, type_specific_params}], any other {prev_im_ts, timestamp_nano}.
// History verbs take Str0 (the chat), Int0 (page size), TimeStamp0/TimeStamp1 and answer edata
// arrays, newest first. Receipts (ReadChat), typing and open chat take Str0, the chat.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace ZaldatoServer
{
    public class Messages
    {
        private class Message
        {
            public string Stream, Author, To, Text;
            public long Ts, SenderTs, Prev;
            public JObject Imdata;
            public bool Deleted;
            public List<string> Members;
            public readonly HashSet<string> HiddenFor = new HashSet<string>();
            public bool IsGroup => To.EndsWith(";");
        }

        /// <summary>The chat id of the file helper, whose messages stay with their author.</summary>
        private const string FileHelper = "1000000000";

        private static readonly string[] SendVerbs =
        {
            "SendImData", "SendImData_FileHelper", "SendFileMessage", "SendFileHelperMessage", "_SingleMessage_VoiceData",
            "_SingleMessage_VoiceNervUpload", "SendVideoMessage", "SendVideoMessageNerv", "MESSAGE_SEND_NERV",
            "SEND_MESSAGE_NERV_FILE_HELPER", "SendPhotoMessage", "ShareVideo", "ShareAudio", "SendMsg", "Message"
        };

        private readonly Dictionary<string, List<Message>> streams = new Dictionary<string, List<Message>>();
        /// <summary>The chat each session has open.</summary>
        private readonly Dictionary<string, string> openChats = new Dictionary<string, string>();
        /// <summary>What came for each account while it had no session, until one signs in.</summary>
        private readonly Dictionary<string, List<Message>> unread = new Dictionary<string, List<Message>>();
        private readonly object sync = new object();
        private long lastTs;
        private StandInServer server;
        private Connection connection;

        /// <summary>The member uids of a group buid ("g1;"); set by the groups' concern.</summary>
        public Func<string, IList<string>> GroupMembers { get; set; }

        /// <summary>
        /// Stores a message from the author to a chat (a user or a group buid) and pushes it to the
        /// members; gives {prev_im_ts, timestamp_nano}. Groups post their messages through this.
        /// </summary>
        public JObject Post(string author, string chat, IEnumerable<string> members, string text, JObject imdata, long senderTs = 0)
        {
            var m = Store(null, author, chat, members.ToList(), text, imdata, senderTs);
            return new JObject { ["prev_im_ts"] = m.Prev, ["timestamp_nano"] = m.Ts };
        }

        internal void Register(StandInServer server)
        {
            this.server = server;
            connection = server.Connection;
            foreach (var verb in SendVerbs)
                connection.Verb(verb, Send);
            connection.Verb("GetConversation", (session, data) =>
            {
                long from = data.Value<long>("TimeStamp0"), to = data.Value<long>("TimeStamp1");
                return Page(session, data, m => m.Ts >= from && (to <= 0 || m.Ts <= to));
            });
            connection.Verb("SyncRecentChatMessages", (session, data) => Page(session, data, m => true));
            connection.Verb("SyncChatBeforeMessages", (session, data) =>
            {
                long before = data.Value<long>("TimeStamp1");
                return Page(session, data, m => m.Ts <= before);
            });
            connection.Verb("SyncAssistantIM", (session, data) => Success(Page(session, data, m => true)));
            // The page from the target (TimeStamp0, a server or a sender time) on, oldest first.
            connection.Verb("GotoMessage", (session, data) =>
            {
                long target = data.Value<long>("TimeStamp0");
                var uid = SignedIn(session);
                return new JArray(History(uid, data.Value<string>("Str0")).Where(m => m.Ts >= target || m.SenderTs >= target)
                    .Take(Limit(data, 200)).Select(m => Edata(m, uid)));
            });
            // Photos and videos older than the cursor (TimeStamp0), newest first; next_cursor while more are left.
            connection.Verb("GetMediaMsgs", (session, data) =>
            {
                var uid = SignedIn(session);
                long cursor = data.Value<long>("TimeStamp0");
                var media = History(uid, data.Value<string>("Str0")).Where(m => !m.Deleted && (cursor <= 0 || m.Ts < cursor)
                    && Regex.IsMatch(m.Imdata.Value<string>("type") ?? "", "^(photo|video)_")).Reverse().ToList();
                var page = media.Take(Limit(data, 20)).ToList();
                var result = new JObject { ["msgs"] = new JArray(page.Select(m => Edata(m, uid))) };
                if (media.Count > page.Count) result["next_cursor"] = page.Last().Ts;
                return Success(result);
            });
            connection.Verb("ReadChat", ReadChat);
            // Str1 the state: typing (the default), not_typing or typed; Str2 the text typed.
            connection.Verb("SendTypingState", (session, data) =>
            {
                var uid = SignedIn(session);
                var chat = data.Value<string>("Str0") ?? throw new VerbException(400, "no buid");
                var edata = new JObject { ["buid"] = IsGroup(chat) ? chat : uid, ["message"] = data.Value<string>("Str2") };
                if (IsGroup(chat)) edata["author"] = uid + ";zaldato";
                foreach (var other in Others(uid, chat))
                    connection.PushToAccount(other, "ChatMessage", data.Value<string>("Str1") ?? "typing", edata);
                return Success(null);
            });
            // The chat the session opens; the one it had open is closed.
            connection.Verb("OpenChat", (session, data) =>
            {
                var uid = SignedIn(session);
                var chat = data.Value<string>("Str0");
                string left;
                lock (sync)
                {
                    openChats.TryGetValue(session.Ssid, out left);
                    openChats[session.Ssid] = chat;
                }
                if (left != null && left != chat) ChatState(uid, left, false);
                if (chat != null && left != chat) ChatState(uid, chat, true);
                return Success(null);
            });
            connection.Verb("ClearChatHistory", ClearChatHistory);
            connection.Verb("NetActionType_ClearModelHistory", DeleteForEveryone);
            connection.Verb("NetActionType_ObjectsDeleted", (session, data) =>
            {
                var uid = SignedIn(session);
                string chat = data.Value<string>("Str0"), objectId = data.Value<string>("Str1");
                var deleted = History(uid, chat).Where(m => ObjectIds(m).Contains(objectId)).ToList();
                deleted.ForEach(m => m.Deleted = true);
                foreach (var other in Others(uid, chat))
                    connection.PushToAccount(other, "ChatMessage", "objects_deleted",
                        new JObject { ["buid"] = IsGroup(chat) ? chat : uid, ["object_ids"] = new JArray(objectId) });
                return Success(null);
            });
            // {Str0 object type, Str1 uid, BoolValue0 original, obj0 the bytes} -> {object_id}.
            connection.Verb("PixelUpload", (session, data) =>
            {
                SignedIn(session);
                var bytes = data["obj0"]?.ToObject<byte[]>() ?? throw new VerbException(400, "no data");
                return new JObject { ["object_id"] = server.Files.Add(bytes) };
            });
            server.Files.Batched = Batched;
            connection.SignedIn += PushUnread;
        }

        /// <summary>A session signing in gets what its account missed: recv_unread_msgs {buid: {msgs}}.</summary>
        private void PushUnread(ServerSession session)
        {
            var uid = session.Account.Uid;
            List<Message> missed;
            lock (sync)
                if (!unread.Remove(uid, out missed)) return;
            var edata = new JObject();
            foreach (var m in missed)
            {
                var buid = BuidFor(m, uid);
                if (edata[buid] == null) edata[buid] = new JObject { ["msgs"] = new JArray() };
                ((JArray)edata[buid]["msgs"]).Add(Edata(m, uid));
            }
            connection.Push(session, "ChatMessage", "recv_unread_msgs", edata);
        }

        private JToken Send(ServerSession session, JObject data)
        {
            var uid = SignedIn(session);
            var model = data["SendModel"] as JObject ?? throw new VerbException(400, "no message");
            var to = model.Value<string>("Buid") ?? throw new VerbException(400, "no buid");
            var imdata = model["Imdata"] as JObject ?? new JObject { ["type"] = "im" };
            var objectId = data.Value<string>("Str0");
            var first = (imdata["objects"] as JArray)?.FirstOrDefault() as JObject;
            if (objectId != null)
            {
                if (first == null) imdata["objects"] = new JArray(first = new JObject());
                first["object_id"] = objectId;
            }
            var m = Store(session, uid, to, MembersOf(uid, to), model.Value<string>("Content"), imdata, data.Value<long>("TimeStamp0"));
            var reply = new JObject { ["prev_im_ts"] = m.Prev, ["timestamp_nano"] = m.Ts };
            if (objectId == null) return reply;
            reply["object_id"] = objectId;
            reply["type_specific_params"] = first["type_specific_params"]?.DeepClone() ?? new JObject();
            return new JArray(reply);
        }

        private Message Store(ServerSession from, string author, string to, List<string> members, string text, JObject imdata, long senderTs)
        {
            Message m;
            lock (sync)
            {
                var stream = StreamOf(author, to);
                var list = streams.TryGetValue(stream, out var found) ? found : streams[stream] = new List<Message>();
                lastTs = Math.Max(lastTs + 1, (DateTime.UtcNow - DateTime.UnixEpoch).Ticks * 100);
                m = new Message
                {
                    Stream = stream, Author = author, To = to, Text = text ?? "", Imdata = (JObject)imdata.DeepClone(),
                    Ts = lastTs, SenderTs = senderTs > 0 ? senderTs : lastTs, Prev = list.Count > 0 ? list[list.Count - 1].Ts : 0,
                    Members = members.Distinct().ToList()
                };
                list.Add(m);
            }
            foreach (var member in m.Members)
            {
                server.Chats.Touch(member, BuidFor(m, member), Edata(m, member));
                if (member == author) continue;
                if (!SessionsOf(member).Any())
                    lock (sync) (unread.TryGetValue(member, out var list) ? list : unread[member] = new List<Message>()).Add(m);
                connection.PushToAccount(member, "ChatMessage", "recv_im", Edata(m, member));
                if (!m.IsGroup && SessionsOf(member).Any())
                    connection.PushToAccount(author, "ChatMessage", "message_acked", new JObject { ["buid"] = member, ["timestamp_nano"] = m.Ts });
            }
            var reflect = Edata(m, author);
            reflect["r_name"] = "send_im";
            foreach (var session in SessionsOf(author).Where(s => s != from))
                connection.Push(session, "ChatMessage", "reflect", reflect);
            return m;
        }

        /// <summary>
        /// A Nerv batch upload is a message of its own: its object goes to the chat named by the
        /// batch's stream id, and the reply's object_data gets the message's times.
        /// </summary>
        private void Batched(JObject batch, JObject objectData)
        {
            // ext_info holds the upload's record (ssid, uid, stream_id, imdata) as JSON text.
            var record = (batch["ext_info"] as JObject)?.PropertyValues().FirstOrDefault();
            var info = record?.Type == JTokenType.String ? JObject.Parse((string)record) : record as JObject;
            string uid = info?.Value<string>("uid"), stream = info?.Value<string>("stream_id");
            if (uid == null || stream == null) return;
            // A group's stream id is its gid; a one-to-one stream joins the two uids with '_'.
            string to = !stream.Contains('_') ? stream + ";" : stream.Split('_').FirstOrDefault(p => p != uid) ?? uid;
            var imdata = info["imdata"] as JObject ?? new JObject();
            string url = batch["files"]?.Value<string>("object_url");
            imdata["zensalio_url"] = url;
            var first = (imdata["objects"] as JArray)?.FirstOrDefault() as JObject;
            if (first == null) imdata["objects"] = new JArray(first = new JObject());
            first["object_id"] = objectData.Value<string>("object_id");
            first["zensalio_url"] = url;
            var m = Store(connection.Find(info.Value<string>("ssid")), uid, to, MembersOf(uid, to), "", imdata, 0);
            objectData["prev_im_ts"] = m.Prev;
            objectData["timestamp_nano"] = m.Ts;
        }

        /// <summary>Str0 the chat read, TimeStamp0 the last message read (the newest when 0).</summary>
        private JToken ReadChat(ServerSession session, JObject data)
        {
            var uid = SignedIn(session);
            var chat = data.Value<string>("Str0") ?? throw new VerbException(400, "no buid");
            long ts = data.Value<long>("TimeStamp0");
            if (ts <= 0)
                ts = History(uid, chat).Select(m => m.Ts).DefaultIfEmpty(0).Max();
            foreach (var other in Others(uid, chat))
            {
                if (IsGroup(chat))
                    connection.PushToAccount(other, "ChatMessage", "group_message_seen",
                        new JObject { ["gid"] = chat.TrimEnd(';'), ["buid"] = uid, ["timestamp_nano"] = ts });
                else
                    connection.PushToAccount(other, "ChatMessage", "message_seen", new JObject { ["buid"] = uid, ["timestamp_nano"] = ts });
            }
            foreach (var other in SessionsOf(uid).Where(s => s != session))
                connection.Push(other, "ChatMessage", "marked_msgs_as_read", new JObject { ["buid"] = chat, ["last_ts_nano"] = ts });
            return Success(null);
        }

        /// <summary>
        /// Hides messages from the caller alone: Str0's from TimeStamp0 to TimeStamp1, the whole chat
        /// when both are 0 or -1, every chat without Str0.
        /// </summary>
        private JToken ClearChatHistory(ServerSession session, JObject data)
        {
            var uid = SignedIn(session);
            var chat = data.Value<string>("Str0");
            long from = data.Value<long>("TimeStamp0"), to = data.Value<long>("TimeStamp1");
            bool all = from <= 0 && to <= 0;
            lock (sync)
            {
                var messages = chat != null ? History(uid, chat) : streams.Values.SelectMany(l => l).Where(m => Visible(m, uid));
                foreach (var m in messages.Where(m => all || m.Ts >= from && m.Ts <= to).ToList())
                    m.HiddenFor.Add(uid);
            }
            return Success(null);
        }

        /// <summary>
        /// The author deletes its message (Str0 the chat, TimeStamp0 its time) for everyone: the
        /// others get a delete_im notice naming the message by its author and sender time.
        /// </summary>
        private JToken DeleteForEveryone(ServerSession session, JObject data)
        {
            var uid = SignedIn(session);
            long ts = data.Value<long>("TimeStamp0");
            Message m;
            m = History(uid, data.Value<string>("Str0")).FirstOrDefault(x => x.Ts == ts);
            if (m == null) throw new VerbException(404, "no such message");
            if (m.Author != uid) throw new VerbException(403, "not the author");
            m.Deleted = true;
            long noticeTs;
            lock (sync) noticeTs = lastTs = Math.Max(lastTs + 1, (DateTime.UtcNow - DateTime.UnixEpoch).Ticks * 100);
            foreach (var member in m.Members)
            {
                var notice = new JObject
                {
                    ["buid"] = BuidFor(m, member), ["msg"] = "", ["author"] = m.Author, ["timestamp_nano"] = noticeTs,
                    ["is_sent"] = member == m.Author, ["imdata"] = new JObject { ["type"] = "delete_im", ["delete_im_ts"] = m.SenderTs, ["delete_type"] = 1 }
                };
                foreach (var other in SessionsOf(member).Where(s => s != session))
                    connection.Push(other, "ChatMessage", "recv_im", notice);
            }
            return Success(null);
        }

        private JArray Page(ServerSession session, JObject data, Func<Message, bool> match)
        {
            var uid = SignedIn(session);
            return new JArray(History(uid, data.Value<string>("Str0")).Where(match).Reverse().Take(Limit(data, 20)).Select(m => Edata(m, uid)));
        }

        /// <summary>The chat's messages the viewer may see, oldest first.</summary>
        private IEnumerable<Message> History(string uid, string chat)
        {
            if (chat == null) throw new VerbException(400, "no buid");
            lock (sync) return streams.TryGetValue(StreamOf(uid, chat), out var list) ? list.Where(m => Visible(m, uid)).ToList() : new List<Message>();
        }

        private JObject Edata(Message m, string viewer)
        {
            var buid = BuidFor(m, viewer);
            var edata = new JObject
            {
                ["buid"] = buid,
                ["msg"] = m.Deleted ? "" : m.Text,
                ["author"] = m.Author,
                ["author_alias"] = server.Contacts.Find(m.Author)?.Name,
                ["timestamp_nano"] = m.Ts,
                ["sender_timestamp_nano"] = m.SenderTs,
                ["prev_im_ts"] = m.Prev,
                ["is_sent"] = viewer == m.Author,
                ["imdata"] = m.Deleted ? new JObject { ["type"] = "im_deleted" } : m.Imdata.DeepClone()
            };
            if (!m.IsGroup) edata["alias"] = server.Contacts.Find(buid)?.Name;
            return edata;
        }

        private void ChatState(string uid, string chat, bool open)
        {
            var edata = IsGroup(chat) ? new JObject { ["gid"] = chat.TrimEnd(';'), ["buid"] = uid } : new JObject { ["buid"] = uid };
            var name = (IsGroup(chat) ? "group_chat_" : "chat_") + (open ? "opened" : "closed");
            foreach (var other in Others(uid, chat))
                connection.PushToAccount(other, "ChatMessage", name, edata);
        }

        private List<string> MembersOf(string uid, string chat)
        {
            if (!IsGroup(chat)) return new List<string> { uid, chat };
            var members = GroupMembers?.Invoke(chat)?.ToList();
            if (members == null || !members.Contains(uid)) throw new VerbException(403, "not a member of " + chat);
            return members;
        }

        private IEnumerable<string> Others(string uid, string chat)
        {
            return chat == FileHelper ? new string[0] : MembersOf(uid, chat).Where(u => u != uid);
        }

        private IEnumerable<ServerSession> SessionsOf(string uid)
        {
            return connection.Sessions.Where(s => s.Account?.Uid == uid);
        }

        private static IEnumerable<string> ObjectIds(Message m)
        {
            return (m.Imdata["objects"] as JArray ?? new JArray()).OfType<JObject>().Select(o => o.Value<string>("object_id")).Where(id => id != null);
        }

        private static bool Visible(Message m, string uid) => m.Members.Contains(uid) && !m.HiddenFor.Contains(uid);

        private static string BuidFor(Message m, string viewer) => m.IsGroup || viewer == m.Author ? m.To : m.Author;

        private static bool IsGroup(string buid) => buid.EndsWith(";");

        private static string StreamOf(string uid, string chat)
        {
            return IsGroup(chat) ? chat : string.CompareOrdinal(uid, chat) <= 0 ? uid + "_" + chat : chat + "_" + uid;
        }

        private static int Limit(JObject data, int fallback)
        {
            int limit = data.Value<int>("Int0");
            return limit > 0 ? limit : fallback;
        }

        private static string SignedIn(ServerSession session)
        {
            return (session.Account ?? throw new VerbException(403, "not signed in")).Uid;
        }

        private static JObject Success(JToken result)
        {
            var reply = new JObject { ["status"] = "success" };
            if (result != null) reply["result"] = result;
            return reply;
        }
    }
}
