// Stand-in for the messenger's chat lists: each account's chats with their last message, hidden
// (deleted) state and pins, in memory. Each change stamps the chat with a new change_ts (nanoseconds,
// rising); the client asks for the changes after the largest one it holds (its chats version).
// Pin and delete changes are pushed to the account's sessions ("ContactUpdate": chat_topped
// {topped_chats:[{buid, ts}]}, chat_untopped {buid}, chat_deleted {buid}).
// Other concerns put chats in the lists through Touch (a message sent or received).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ZaldatoServer
{
    public class Chats
    {
        private class Chat
        {
            public JObject LastMessage;
            public JObject Info;
            public long ChangeTs;
            public bool Deleted;
        }

        private readonly Dictionary<string, Dictionary<string, Chat>> lists = new Dictionary<string, Dictionary<string, Chat>>();
        /// <summary>Pin time (ms) by chat, per account.</summary>
        private readonly Dictionary<string, Dictionary<string, long>> pins = new Dictionary<string, Dictionary<string, long>>();
        private long lastTs;

        /// <summary>
        /// Puts the chat at the top of the account's list (shown again if it was deleted) with its
        /// last message, in the edata form the account's history gives (is_sent from its side).
        /// buddyInfo describes a chat that is no account (a group); a user's comes from Contacts.
        /// </summary>
        public void Touch(string uid, string chatBuid, JObject lastMessage, JObject buddyInfo = null)
        {
            lock (lists)
            {
                var chat = ListOf(uid).TryGetValue(chatBuid, out var found) ? found : ListOf(uid)[chatBuid] = new Chat();
                chat.LastMessage = lastMessage ?? chat.LastMessage;
                chat.Info = buddyInfo ?? chat.Info;
                chat.Deleted = false;
                chat.ChangeTs = NextTs();
            }
        }

        internal void Register(StandInServer server)
        {
            var connection = server.Connection;
            // TimeStamp0 is the client's chats version: only chats changed after it come back.
            connection.Verb("RefreshChatList", (session, data) =>
            {
                var uid = SignedIn(session);
                long since = data.Value<long?>("TimeStamp0") ?? 0;
                List<KeyValuePair<string, Chat>> changed;
                lock (lists) changed = ListOf(uid).Where(c => c.Value.ChangeTs > since).OrderBy(c => c.Value.ChangeTs).ToList();
                return Success(new JArray(changed.Select(c => c.Value.Deleted
                    ? new JObject { ["type"] = "delete", ["buid"] = c.Key, ["change_ts"] = c.Value.ChangeTs }
                    : new JObject
                    {
                        ["type"] = "update",
                        ["buid"] = c.Key,
                        ["change_ts"] = c.Value.ChangeTs,
                        ["buddy_info"] = server.Contacts.Info(uid, c.Key) ?? c.Value.Info,
                        ["last_message"] = c.Value.LastMessage?.DeepClone()
                    })));
            });
            connection.Verb("GetAllStickyChat", (session, data) =>
            {
                var uid = SignedIn(session);
                lock (lists) return Success(new JArray(PinsOf(uid).Select(p => new JObject { ["buid"] = p.Key, ["ts"] = p.Value })));
            });
            // Str0 the chat, BoolValue0 pinned or not.
            connection.Verb("SaveStickyInfo", (session, data) =>
            {
                var uid = SignedIn(session);
                var buid = data.Value<string>("Str0") ?? throw new VerbException(400, "no buid");
                if (data.Value<bool>("BoolValue0"))
                {
                    long ts = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    lock (lists) PinsOf(uid)[buid] = ts;
                    connection.PushToAccount(uid, "ContactUpdate", "chat_topped",
                        new JObject { ["topped_chats"] = new JArray(new JObject { ["buid"] = buid, ["ts"] = ts }) });
                }
                else
                {
                    lock (lists) PinsOf(uid).Remove(buid);
                    connection.PushToAccount(uid, "ContactUpdate", "chat_untopped", new JObject { ["buid"] = buid });
                }
                return Success(null);
            });
            connection.Verb("DelChat", (session, data) =>
            {
                var uid = SignedIn(session);
                var buid = data.Value<string>("Str0") ?? throw new VerbException(400, "no buid");
                lock (lists)
                {
                    var chat = ListOf(uid).TryGetValue(buid, out var found) ? found : ListOf(uid)[buid] = new Chat();
                    chat.Deleted = true;
                    chat.ChangeTs = NextTs();
                }
                connection.PushToAccount(uid, "ContactUpdate", "chat_deleted", new JObject { ["buid"] = buid });
                return Success(null);
            });
        }

        /// <summary>Now in nanoseconds, always above the last one given.</summary>
        private long NextTs()
        {
            lastTs = Math.Max(lastTs + 1, (DateTime.UtcNow - DateTime.UnixEpoch).Ticks * 100);
            return lastTs;
        }

        private Dictionary<string, Chat> ListOf(string uid)
        {
            if (!lists.TryGetValue(uid, out var list)) lists[uid] = list = new Dictionary<string, Chat>();
            return list;
        }

        private Dictionary<string, long> PinsOf(string uid)
        {
            if (!pins.TryGetValue(uid, out var list)) pins[uid] = list = new Dictionary<string, long>();
            return list;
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
