// Stand-in for the messenger's contact service: each account's buddies, blocked, muted and favourite
// contacts and remark names, in memory. Adding someone makes each the other's buddy; deleting is
// one-sided. Changes are pushed to the accounts they touch: "Contacts" buddy_added [info...] /
// buddy_removed {buid}, "ContactUpdate" contact_note_updated {contact_notes:{buid: note}}.
// Contact info uses the client's model property names ({buid, Alias, IsMuted, IsFavorite}), since
// the client fills its models from it by name.
// Verbs read the client's request data: Str0 buid (or hash), Str1 remark, BoolValue0 on/off,
// Models buids, TimeStamp0 the contacts version the client holds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ZaldatoServer
{
    public class Contacts
    {
        private class Book
        {
            public readonly HashSet<string> Buddies = new HashSet<string>();
            public readonly HashSet<string> Blocked = new HashSet<string>();
            public readonly HashSet<string> Muted = new HashSet<string>();
            public readonly HashSet<string> Favorites = new HashSet<string>();
            /// <summary>Remark by buid, with the contacts version it was set at.</summary>
            public readonly Dictionary<string, (string note, long version)> Notes = new Dictionary<string, (string, long)>();
        }

        private readonly Dictionary<string, Book> books = new Dictionary<string, Book>();
        /// <summary>Accounts seen on a session, so a buid is known after its session ends.</summary>
        private readonly Dictionary<string, Account> known = new Dictionary<string, Account>();
        private long version;
        private Connection connection;

        /// <summary>The account signed in with this uid, or null.</summary>
        public Account Find(string uid)
        {
            var account = connection.Sessions.Select(s => s.Account).FirstOrDefault(a => a != null && a.Uid == uid);
            lock (known)
            {
                if (account != null) known[uid] = account;
                else known.TryGetValue(uid ?? "", out account);
            }
            return account;
        }

        /// <summary>The contact as the viewer sees it; null for a buid that is no account.</summary>
        public JObject Info(string viewerUid, string buid)
        {
            var account = Find(buid);
            if (account == null) return null;
            lock (books)
            {
                var book = BookOf(viewerUid);
                return new JObject
                {
                    ["buid"] = buid,
                    ["Alias"] = account.Name,
                    ["IsMuted"] = book.Muted.Contains(buid),
                    ["IsFavorite"] = book.Favorites.Contains(buid)
                };
            }
        }

        internal void Register(StandInServer server)
        {
            connection = server.Connection;
            // Str0 is the members hash the client holds: the same hash gets only the buddies'
            // primitives, in buid order; any other gets the full list and its hash.
            connection.Verb("RefreshBuddyList", (session, data) =>
            {
                var uid = SignedIn(session);
                List<string> buddies;
                lock (books) buddies = BookOf(uid).Buddies.OrderBy(b => b, StringComparer.Ordinal).ToList();
                var members = new JArray(buddies.Select(b => Info(uid, b)).Where(i => i != null));
                var hash = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(members.ToString()))).ToLowerInvariant();
                if (data.Value<string>("Str0") == hash)
                    return new JObject { ["primitives"] = new JArray(buddies.Select(b => connection.Sessions.Any(s => s.Account?.Uid == b) ? "available" : "offline")) };
                return new JObject { ["members_hash"] = hash, ["members"] = members };
            });
            // The remarks set after the version the client holds, oldest first.
            connection.Verb("SyncBuddyList", (session, data) =>
            {
                var uid = SignedIn(session);
                long since = data.Value<long?>("TimeStamp0") ?? 0;
                lock (books)
                {
                    var changes = BookOf(uid).Notes.Where(n => n.Value.version > since).OrderBy(n => n.Value.version)
                        .Select(n => new JObject { ["type"] = "update", ["id"] = n.Key, ["info"] = new JObject { ["note"] = n.Value.note }, ["version"] = n.Value.version });
                    return Success(new JObject { ["buddy"] = new JArray(changes) });
                }
            });
            connection.Verb("AddBuddy", (session, data) =>
            {
                var uid = SignedIn(session);
                foreach (var buid in data["Models"]?.Values<string>() ?? Enumerable.Empty<string>())
                {
                    if (buid == uid || Find(buid) == null) throw new VerbException(404, "unknown account " + buid);
                    bool mutual;
                    lock (books)
                    {
                        BookOf(uid).Buddies.Add(buid);
                        var other = BookOf(buid);
                        mutual = !other.Blocked.Contains(uid) && other.Buddies.Add(uid);
                    }
                    connection.PushToAccount(uid, "Contacts", "buddy_added", new JArray(Info(uid, buid)));
                    if (mutual)
                        connection.PushToAccount(buid, "Contacts", "buddy_added", new JArray(Info(buid, uid)));
                }
                return Success(null);
            });
            connection.Verb("DeleteBuddy", (session, data) =>
            {
                var uid = SignedIn(session);
                var buid = data.Value<string>("Str0");
                lock (books)
                {
                    var book = BookOf(uid);
                    book.Buddies.Remove(buid);
                    if (book.Notes.ContainsKey(buid)) book.Notes[buid] = ("", ++version);
                }
                connection.PushToAccount(uid, "Contacts", "buddy_removed", new JObject { ["buid"] = buid });
                return Success(null);
            });
            connection.Verb("BlockContact", (session, data) => Flag(session, data, b => b.Blocked));
            connection.Verb("Muted", (session, data) => Flag(session, data, b => b.Muted));
            connection.Verb("Favorite", (session, data) => Flag(session, data, b => b.Favorites));
            // A bare array: the client reads the reply itself as the list.
            connection.Verb("GetBlockedBuddies", (session, data) =>
            {
                var uid = SignedIn(session);
                List<string> blocked;
                lock (books) blocked = BookOf(uid).Blocked.ToList();
                return new JArray(blocked.Select(b => Info(uid, b) ?? new JObject { ["buid"] = b }));
            });
            connection.Verb("SaveRemarkName", (session, data) =>
            {
                var uid = SignedIn(session);
                var buid = data.Value<string>("Str0");
                var note = data.Value<string>("Str1") ?? "";
                lock (books) BookOf(uid).Notes[buid] = (note, ++version);
                connection.PushToAccount(uid, "ContactUpdate", "contact_note_updated", new JObject { ["contact_notes"] = new JObject { [buid] = note } });
                return Success(null);
            });
            connection.Verb("ExportProfile", (session, data) =>
                Success(new JObject { ["url"] = server.BaseUrl + "profile/" + (data.Value<string>("Str0") ?? SignedIn(session)) }));
        }

        /// <summary>Sets (BoolValue0) or clears Str0 in one of the caller's sets.</summary>
        private JToken Flag(ServerSession session, JObject data, Func<Book, HashSet<string>> set)
        {
            var uid = SignedIn(session);
            var buid = data.Value<string>("Str0") ?? throw new VerbException(400, "no buid");
            lock (books)
            {
                if (data.Value<bool>("BoolValue0")) set(BookOf(uid)).Add(buid);
                else set(BookOf(uid)).Remove(buid);
            }
            return Success(null);
        }

        private Book BookOf(string uid)
        {
            if (!books.TryGetValue(uid, out var book)) books[uid] = book = new Book();
            return book;
        }

        private string SignedIn(ServerSession session)
        {
            var account = session.Account ?? throw new VerbException(403, "not signed in");
            lock (known) known[account.Uid] = account;
            return account.Uid;
        }

        private static JObject Success(JToken result)
        {
            var reply = new JObject { ["status"] = "success" };
            if (result != null) reply["result"] = result;
            return reply;
        }
    }
}
