// Stand-in for the group service: groups and their members in memory. Members learn of changes by
// pushes of type CreateGroup / GroupMember, edata {gid, buid, name, uid, by, members:[{uid}]}.
//   CreateGroup              {Str0 name, Models [uid]}  -> the new gid
//   SendInviteBuddiesToGroup {Str0 gid|buid, Models [uid]}
//   KickGroupMember          {Str0 gid|buid, Str1 uid}  (the creator only)
//   LeaveGroup               {Str0 gid}
//   SyncGroupMembers         {Str0 buid}                -> [{uid: "<uid>;zaldato"}]
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ZaldatoServer
{
    public class Group
    {
        public string Gid { get; set; }
        public string Name { get; set; }
        public string Creator { get; set; }
        public List<string> Members { get; } = new List<string>();
    }

    public class Groups
    {
        private const string MemberSuffix = ";zaldato";
        private readonly Dictionary<string, Group> groups = new Dictionary<string, Group>();
        private Connection connection;

        /// <summary>The group of a gid or a group buid ("gid;"); null when unknown.</summary>
        public Group Find(string gid)
        {
            lock (groups) return groups.GetValueOrDefault((gid ?? "").TrimEnd(';'));
        }

        /// <summary>A copy of the member uids; empty for an unknown group.</summary>
        public List<string> Members(string gid)
        {
            var group = Find(gid);
            if (group == null) return new List<string>();
            lock (groups) return group.Members.ToList();
        }

        public List<Group> GroupsOf(string uid)
        {
            lock (groups) return groups.Values.Where(g => g.Members.Contains(uid)).ToList();
        }

        internal void Register(StandInServer server)
        {
            connection = server.Connection;
            server.Messages.GroupMembers = buid => Members(buid);
            connection.Verb("CreateGroup", (session, data) =>
            {
                var uid = SignedIn(session);
                var group = new Group { Gid = Guid.NewGuid().ToString("N").Substring(0, 12), Name = data.Value<string>("Str0"), Creator = uid };
                group.Members.Add(uid);
                group.Members.AddRange(Uids(data).Where(u => u != uid).Distinct());
                lock (groups) groups[group.Gid] = group;
                foreach (var member in group.Members)
                    connection.PushToAccount(member, "CreateGroup", "create_group", Edata(group, uid, uid));
                return group.Gid;
            });
            connection.Verb("SendInviteBuddiesToGroup", (session, data) =>
            {
                var uid = SignedIn(session);
                var group = MemberOf(data.Value<string>("Str0"), uid);
                List<string> added;
                lock (groups)
                {
                    added = Uids(data).Distinct().Where(u => !group.Members.Contains(u)).ToList();
                    group.Members.AddRange(added);
                }
                foreach (var member in added)
                    connection.PushToAccount(member, "CreateGroup", "create_group", Edata(group, member, uid));
                foreach (var member in Members(group.Gid).Except(added))
                    foreach (var invited in added)
                        connection.PushToAccount(member, "GroupMember", "member_added", Edata(group, invited, uid));
                return Success();
            });
            connection.Verb("KickGroupMember", (session, data) =>
            {
                var uid = SignedIn(session);
                var group = MemberOf(data.Value<string>("Str0"), uid);
                if (group.Creator != uid) throw new VerbException(403, "only the creator removes members");
                var kicked = data.Value<string>("Str1");
                Remove(group, kicked, "member_kicked", uid);
                return Success();
            });
            connection.Verb("LeaveGroup", (session, data) =>
            {
                var uid = SignedIn(session);
                Remove(MemberOf(data.Value<string>("Str0"), uid), uid, "member_left", uid);
                return Success();
            });
            connection.Verb("SyncGroupMembers", (session, data) =>
            {
                var group = MemberOf(data.Value<string>("Str0"), SignedIn(session));
                return new JArray(Members(group.Gid).Select(m => new JObject { ["uid"] = m + MemberSuffix }));
            });
        }

        /// <summary>Takes uid out of the group; it and the members left get the push.</summary>
        private void Remove(Group group, string uid, string name, string by)
        {
            List<string> told;
            lock (groups)
            {
                if (!group.Members.Remove(uid)) throw new VerbException(404, "not a member");
                told = group.Members.Append(uid).ToList();
                if (group.Members.Count == 0) groups.Remove(group.Gid);
                else if (group.Creator == uid) group.Creator = group.Members[0];
            }
            foreach (var member in told)
                connection.PushToAccount(member, "GroupMember", name, Edata(group, uid, by));
        }

        private JObject Edata(Group group, string uid, string by)
        {
            return new JObject
            {
                ["gid"] = group.Gid,
                ["buid"] = group.Gid + ";",
                ["name"] = group.Name,
                ["uid"] = uid,
                ["by"] = by,
                ["members"] = new JArray(Members(group.Gid).Select(m => new JObject { ["uid"] = m + MemberSuffix }))
            };
        }

        private Group MemberOf(string gid, string uid)
        {
            var group = Find(gid) ?? throw new VerbException(404, "unknown group");
            lock (groups) return group.Members.Contains(uid) ? group : throw new VerbException(403, "not a member");
        }

        private static IEnumerable<string> Uids(JObject data)
        {
            return (data["Models"] as JArray ?? new JArray()).Values<string>().Where(u => !string.IsNullOrEmpty(u));
        }

        internal static string SignedIn(ServerSession session)
        {
            return session.Account?.Uid ?? throw new VerbException(403, "not signed in");
        }

        internal static JObject Success()
        {
            return new JObject { ["status"] = "success" };
        }
    }
}
