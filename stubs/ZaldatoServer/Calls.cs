// Stand-in for call signalling: keeps who is in each call and relays each signal to the other
// side's sessions as a push, type "av" (1:1, edata {conv_id, buid: the sender, ...}) or "groupav"
// (edata {gid, buid, conv_id, uid: the sender, ...}). The media itself never passes here.
//   AV_StartChat {Str0 callee, BoolValue0 video} -> {conv_id}; the callee gets "call"
//   AV_SendMessage {Str0 buid, Str1 conv_id, Str2 msg}; the buid gets "message"
//   AVNotifyCallAnswered | AV_MacawNotifyCallAnswered {Str0 caller, Str1 conv_id}; the caller and
//     the answerer's other sessions get "answered"
//   GroupAV_JoinGroup {Str0 gid|buid, BoolValue0 video} -> {conv_id, members}; the group gets "joined"
//   GroupAV_AnybodyThere2 {Str0} -> {conv_id, members} (members empty when no call)
//   GroupAV_RingMembers {Str0} -> {rung}; the members not in the call get "ring"
//   GroupAV_SendMuteStatus / GroupAV_SendCameraMuteStatus {Str0, BoolValue0 muted}; "mute" / "camera_mute"
//   GroupAV_LeaveGroupCall {Str0}; the group gets "left"
//   GroupAVInviteBatchToGroup3 {Str0, Models [uid]} -> {status, result:{uid:{result}}} (0 invited,
//     1 not a member of the group); each invitee gets "invite"
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ZaldatoServer
{
    public class Calls
    {
        private class Call
        {
            public string ConvId = Guid.NewGuid().ToString("N");
            public bool Video;
            public readonly List<string> Members = new List<string>();
        }

        /// <summary>Group calls by gid; 1:1 calls by conv_id.</summary>
        private readonly Dictionary<string, Call> groupCalls = new Dictionary<string, Call>();
        private readonly Dictionary<string, Call> chats = new Dictionary<string, Call>();
        private Connection connection;
        private Groups groups;

        /// <summary>The group members in the group's call, empty when there is none.</summary>
        public List<string> InCall(string gid)
        {
            gid = (gid ?? "").TrimEnd(';');
            lock (groupCalls) return groupCalls.GetValueOrDefault(gid)?.Members.Intersect(groups.Members(gid)).ToList() ?? new List<string>();
        }

        internal void Register(StandInServer server)
        {
            connection = server.Connection;
            groups = server.Groups;
            connection.Verb("AV_StartChat", (session, data) =>
            {
                var call = new Call { Video = data.Value<bool>("BoolValue0") };
                call.Members.Add(Groups.SignedIn(session));
                call.Members.Add(data.Value<string>("Str0") ?? throw new VerbException(400, "no callee"));
                lock (chats) chats[call.ConvId] = call;
                connection.PushToAccount(call.Members[1], "av", "call", new JObject { ["conv_id"] = call.ConvId, ["buid"] = call.Members[0], ["video"] = call.Video });
                return new JObject { ["conv_id"] = call.ConvId };
            });
            connection.Verb("AV_SendMessage", (session, data) =>
            {
                var uid = Groups.SignedIn(session);
                var other = Other(data, uid);
                connection.PushToAccount(other, "av", "message", new JObject { ["conv_id"] = data.Value<string>("Str1"), ["buid"] = uid, ["msg"] = data["Str2"] });
                return Groups.Success();
            });
            Func<ServerSession, JObject, JToken> answered = (session, data) =>
            {
                var uid = Groups.SignedIn(session);
                var edata = new JObject { ["conv_id"] = data.Value<string>("Str1"), ["buid"] = uid };
                connection.PushToAccount(Other(data, uid), "av", "answered", edata);
                // The answerer's other sessions stop ringing.
                foreach (var other in connection.Sessions.Where(s => s.Account?.Uid == uid && s != session))
                    connection.Push(other, "av", "answered", edata);
                return Groups.Success();
            };
            connection.Verb("AVNotifyCallAnswered", answered);
            connection.Verb("AV_MacawNotifyCallAnswered", answered);

            connection.Verb("GroupAV_JoinGroup", (session, data) =>
            {
                var (uid, group) = Member(session, data);
                Call call;
                lock (groupCalls)
                {
                    if (!groupCalls.TryGetValue(group.Gid, out call))
                        groupCalls[group.Gid] = call = new Call { Video = data.Value<bool>("BoolValue0") };
                    if (!call.Members.Contains(uid)) call.Members.Add(uid);
                }
                Tell(group, uid, "joined", call, new JObject { ["video"] = call.Video });
                return State(group.Gid);
            });
            connection.Verb("GroupAV_AnybodyThere2", (session, data) => State(Member(session, data).group.Gid));
            connection.Verb("GroupAV_RingMembers", (session, data) =>
            {
                var (uid, group) = Member(session, data);
                var call = InCallOf(group, uid);
                var rung = groups.Members(group.Gid).Except(InCall(group.Gid)).ToList();
                foreach (var member in rung)
                    connection.PushToAccount(member, "groupav", "ring", Edata(group, uid, call, new JObject { ["video"] = call.Video }));
                return new JObject { ["rung"] = new JArray(rung) };
            });
            connection.Verb("GroupAV_SendMuteStatus", (session, data) => Mute(session, data, "mute"));
            connection.Verb("GroupAV_SendCameraMuteStatus", (session, data) => Mute(session, data, "camera_mute"));
            connection.Verb("GroupAV_LeaveGroupCall", (session, data) =>
            {
                var (uid, group) = Member(session, data);
                var call = InCallOf(group, uid);
                lock (groupCalls)
                {
                    call.Members.Remove(uid);
                    if (call.Members.Count == 0) groupCalls.Remove(group.Gid);
                }
                Tell(group, uid, "left", call, new JObject());
                return Groups.Success();
            });
            connection.Verb("GroupAVInviteBatchToGroup3", (session, data) =>
            {
                var (uid, group) = Member(session, data);
                var call = InCallOf(group, uid);
                var result = new JObject();
                foreach (var invitee in (data["Models"] as JArray ?? new JArray()).Values<string>().Distinct())
                {
                    bool member = groups.Members(group.Gid).Contains(invitee);
                    if (member)
                        connection.PushToAccount(invitee, "groupav", "invite", Edata(group, uid, call, new JObject { ["video"] = call.Video }));
                    result[invitee] = new JObject { ["result"] = member ? 0 : 1 };
                }
                return new JObject { ["status"] = "success", ["result"] = result };
            });
        }

        private JToken Mute(ServerSession session, JObject data, string name)
        {
            var (uid, group) = Member(session, data);
            var call = InCallOf(group, uid);
            foreach (var member in InCall(group.Gid).Where(m => m != uid))
                connection.PushToAccount(member, "groupav", name, Edata(group, uid, call, new JObject { ["muted"] = data.Value<bool>("BoolValue0") }));
            return Groups.Success();
        }

        /// <summary>Every other member of the group hears of a join or a leave.</summary>
        private void Tell(Group group, string uid, string name, Call call, JObject extra)
        {
            foreach (var member in groups.Members(group.Gid).Where(m => m != uid))
                connection.PushToAccount(member, "groupav", name, Edata(group, uid, call, extra));
        }

        private JObject Edata(Group group, string uid, Call call, JObject extra)
        {
            extra["gid"] = group.Gid;
            extra["buid"] = group.Gid + ";";
            extra["conv_id"] = call.ConvId;
            extra["uid"] = uid;
            extra["members"] = new JArray(InCall(group.Gid));
            return extra;
        }

        private JObject State(string gid)
        {
            lock (groupCalls)
            {
                var call = groupCalls.GetValueOrDefault(gid);
                return new JObject { ["conv_id"] = call?.ConvId, ["video"] = call?.Video ?? false, ["members"] = new JArray(InCall(gid)) };
            }
        }

        private (string uid, Group group) Member(ServerSession session, JObject data)
        {
            var uid = Groups.SignedIn(session);
            var group = groups.Find(data.Value<string>("Str0")) ?? throw new VerbException(404, "unknown group");
            if (!groups.Members(group.Gid).Contains(uid)) throw new VerbException(403, "not a member");
            return (uid, group);
        }

        private Call InCallOf(Group group, string uid)
        {
            lock (groupCalls)
            {
                var call = groupCalls.GetValueOrDefault(group.Gid);
                return call != null && call.Members.Contains(uid) ? call : throw new VerbException(404, "not in the call");
            }
        }

        /// <summary>The other side of the caller's 1:1 call {Str0 buid, Str1 conv_id}.</summary>
        private string Other(JObject data, string uid)
        {
            var buid = data.Value<string>("Str0");
            lock (chats)
            {
                if (!chats.TryGetValue(data.Value<string>("Str1") ?? "", out var call) || !call.Members.Contains(uid) || !call.Members.Contains(buid) || buid == uid)
                    throw new VerbException(404, "no such call");
                return buid;
            }
        }
    }
}
