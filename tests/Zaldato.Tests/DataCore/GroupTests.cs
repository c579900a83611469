using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;
using Zaldato.DataCommon;
using Zaldato.DataCore;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;

using static Zaldato.Tests.DataCore.Core;

namespace Zaldato.Tests.DataCore
{
    /// <summary>
    /// Groups through ForGroupTask and call signalling through ForGroupAVTask, against the server
    /// stand-in, with fresh peers and a fresh group per test.
    /// </summary>
    public class GroupTests
    {
        public GroupTests()
        {
            Core.Ensure();
        }

        /// <summary>Creates a group with the peers as the program does, and gives its gid.</summary>
        private static string CreateGroup(params Peer[] peers)
        {
            var done = new ManualResetEventSlim();
            string gid = null;
            Market.Instance.RunTask(ActionTypes.CreateGroup, new ActionParamer
            {
                Str0 = "group " + Guid.NewGuid().ToString("N").Substring(0, 6),
                Models = peers.Select(p => p.Uid).ToList(),
                ActionByString = id => { gid = id; done.Set(); }
            });
            Assert.True(done.Wait(5000), "no group id");
            return gid;
        }

        /// <summary>Syncs the members and gives the member ids of the pooled group model.</summary>
        private static List<string> SyncMembers(string gid)
        {
            var done = new ManualResetEventSlim();
            Market.Instance.RunTask(ActionTypes.SyncGroupMembers, new ActionParamer { Str0 = gid + ";", onDispatcherAckCallback = done.Set });
            Assert.True(done.Wait(5000), "members not synced");
            var group = (GroupModel)Market.Instance.RunTask(ActionTypes.GetHeadModelById, new ActionParamer { Str0 = gid + ";" });
            return group.GroupMembers.Select(m => m.KeyID).ToList();
        }

        private static JObject GroupPush(string name, string gid, string uid) =>
            Core.WaitFor(ActionTypes.GroupMessage, r => r.JObjectData.Value<string>("name") == name
                && r.JObjectData["edata"].Value<string>("gid") == gid && r.JObjectData["edata"].Value<string>("uid") == uid).JObjectData;

        private static JObject CallPush(string name, Func<JObject, bool> match) =>
            Core.WaitFor(ActionTypes.Callkit, r => r.JObjectData.Value<string>("name") == name && match((JObject)r.JObjectData["edata"])).JObjectData;

        [Fact]
        public void CreateGroupGivesItsIdAndEveryMemberIsTold()
        {
            var peer = NewPeer();
            string gid = CreateGroup(peer);

            Assert.False(string.IsNullOrEmpty(gid));
            var created = PeerPushes.Wait(peer, "CreateGroup", "create_group", e => e.Value<string>("gid") == gid);
            Assert.Equal(new[] { Me + ";zaldato", peer.Uid + ";zaldato" }, created["members"].Select(m => m.Value<string>("uid")));
            // Mine arrives through Market as a GroupMessage.
            Assert.Equal("CreateGroup", GroupPush("create_group", gid, Me).Value<string>("type"));
        }

        [Fact]
        public void InvitedBuddiesJoinAndSyncMembersRebuildsTheList()
        {
            Peer first = NewPeer(), second = NewPeer();
            string gid = CreateGroup(first);
            Assert.Equal(new[] { Me, first.Uid }, SyncMembers(gid));

            Core.Run(ActionTypes.SendInviteBuddiesToGroup, new ActionParamer { Str0 = gid, Models = new List<string> { second.Uid } });

            PeerPushes.Wait(second, "CreateGroup", "create_group", e => e.Value<string>("gid") == gid);
            PeerPushes.Wait(first, "GroupMember", "member_added", e => e.Value<string>("uid") == second.Uid);
            Assert.Equal(new[] { Me, first.Uid, second.Uid }, SyncMembers(gid));
        }

        [Fact]
        public void AKickedMemberIsToldAndLeavesTheMemberList()
        {
            Peer kicked = NewPeer(), staying = NewPeer();
            string gid = CreateGroup(kicked, staying);
            Assert.Equal(3, SyncMembers(gid).Count);

            // As the profile view calls it: the group's gid and the member's id.
            Core.Run(ActionTypes.KickGroupMember, new ActionParamer { Str0 = gid, Str1 = kicked.Uid });

            PeerPushes.Wait(kicked, "GroupMember", "member_kicked", e => e.Value<string>("gid") == gid && e.Value<string>("uid") == kicked.Uid);
            PeerPushes.Wait(staying, "GroupMember", "member_kicked", e => e.Value<string>("uid") == kicked.Uid);
            GroupPush("member_kicked", gid, kicked.Uid);
            Assert.Equal(new[] { Me, staying.Uid }, SyncMembers(gid));
            Assert.Throws<InvalidOperationException>(() => kicked.Call("SyncGroupMembers", new JObject { ["Str0"] = gid + ";" }));
        }

        [Fact]
        public void LeavingAGroupTellsTheOthersAndTakesMeOut()
        {
            var peer = NewPeer();
            string gid = CreateGroup(peer);

            // As CommonMethods.LeaveGroup calls it: the group's buid.
            Core.Run(ActionTypes.LeaveGroup, new ActionParamer { Str0 = gid + ";" });

            PeerPushes.Wait(peer, "GroupMember", "member_left", e => e.Value<string>("gid") == gid && e.Value<string>("uid") == Me);
            GroupPush("member_left", gid, Me);
            Assert.Equal(new[] { peer.Uid + ";zaldato" }, peer.Call("SyncGroupMembers", new JObject { ["Str0"] = gid + ";" }).Select(m => m.Value<string>("uid")));
        }

        [Fact]
        public void OneToOneCallSignalsReachTheOtherSide()
        {
            var peer = NewPeer();
            // I call: the peer rings, answers, and I hear of it.
            string conv = Core.Run(ActionTypes.AV_StartChat, new ActionParamer { Str0 = peer.Uid, BoolValue0 = true }).Value<string>("conv_id");
            var call = PeerPushes.Wait(peer, "av", "call", e => e.Value<string>("conv_id") == conv);
            Assert.Equal(Me, call.Value<string>("buid"));
            Assert.True(call.Value<bool>("video"));
            peer.Call("AVNotifyCallAnswered", new JObject { ["Str0"] = Me, ["Str1"] = conv });
            Assert.Equal("av", CallPush("answered", e => e.Value<string>("conv_id") == conv).Value<string>("type"));

            Core.Run(ActionTypes.AV_SendMessage, new ActionParamer { Str0 = peer.Uid, Str1 = conv, Str2 = "hangup" });
            Assert.Equal("hangup", PeerPushes.Wait(peer, "av", "message", e => e.Value<string>("conv_id") == conv).Value<string>("msg"));

            // The peer calls: I ring and answer through both engines' verbs.
            string back = peer.Call("AV_StartChat", new JObject { ["Str0"] = Me }).Value<string>("conv_id");
            CallPush("call", e => e.Value<string>("conv_id") == back && e.Value<string>("buid") == peer.Uid);
            Core.Run(ActionTypes.AVNotifyCallAnswered, new ActionParamer { Str0 = peer.Uid, Str1 = back });
            Core.Run(ActionTypes.AV_MacawNotifyCallAnswered, new ActionParamer { Str0 = peer.Uid, Str1 = back });
            Assert.Equal(2, PeerPushes.WaitAll(peer, "av", "answered", e => e.Value<string>("conv_id") == back, 2).Count);
        }

        [Fact]
        public void GroupCallSignalsReachTheMembers()
        {
            Peer first = NewPeer(), second = NewPeer();
            string gid = CreateGroup(first, second);
            var buid = gid + ";";

            var joined = Core.Run(ActionTypes.GroupAV_JoinGroup, new ActionParamer { Str0 = buid, BoolValue0 = true });
            Assert.Equal(new[] { Me }, joined["members"].Values<string>());
            PeerPushes.Wait(first, "groupav", "joined", e => e.Value<string>("gid") == gid && e.Value<string>("uid") == Me);

            Core.Run(ActionTypes.GroupAV_RingMembers, new ActionParamer { Str0 = buid });
            PeerPushes.Wait(second, "groupav", "ring", e => e.Value<string>("gid") == gid && e.Value<bool>("video"));

            first.Call("GroupAV_JoinGroup", new JObject { ["Str0"] = buid });
            CallPush("joined", e => e.Value<string>("gid") == gid && e.Value<string>("uid") == first.Uid);
            Assert.Equal(new[] { Me, first.Uid }, Core.Run(ActionTypes.GroupAV_AnybodyThere2, new ActionParamer { Str0 = buid })["members"].Values<string>());

            Core.Run(ActionTypes.GroupAV_SendMuteStatus, new ActionParamer { Str0 = buid, BoolValue0 = true });
            Assert.True(PeerPushes.Wait(first, "groupav", "mute", e => e.Value<string>("gid") == gid).Value<bool>("muted"));
            Core.Run(ActionTypes.GroupAV_SendCameraMuteStatus, new ActionParamer { Str0 = buid, BoolValue0 = true });
            Assert.True(PeerPushes.Wait(first, "groupav", "camera_mute", e => e.Value<string>("gid") == gid).Value<bool>("muted"));

            Core.Run(ActionTypes.GroupAV_LeaveGroupCall, new ActionParamer { Str0 = buid });
            PeerPushes.Wait(first, "groupav", "left", e => e.Value<string>("gid") == gid && e.Value<string>("uid") == Me);
            Assert.Equal(new[] { first.Uid }, Core.Run(ActionTypes.GroupAV_AnybodyThere2, new ActionParamer { Str0 = buid })["members"].Values<string>());
        }

        [Fact]
        public void ABatchInviteFailsWhenAnInviteeCannotBeInvited()
        {
            Peer member = NewPeer(), outsider = NewPeer();
            string gid = CreateGroup(member);
            Core.Run(ActionTypes.GroupAV_JoinGroup, new ActionParamer { Str0 = gid + ";" });

            // A reply with every invitee at result 0 leaves the result at None.
            Assert.Equal(TaskResultTypes.None, InviteBatch(gid, member).ResultType);
            PeerPushes.Wait(member, "groupav", "invite", e => e.Value<string>("gid") == gid && e.Value<string>("uid") == Me);

            Assert.Equal(TaskResultTypes.Fail, InviteBatch(gid, member, outsider).ResultType);
        }

        private static TaskResult InviteBatch(string gid, params Peer[] invitees)
        {
            var done = new ManualResetEventSlim();
            TaskResult result = default;
            Market.Instance.RunTask(ActionTypes.GroupAV_InviteBatchToGroup2, new ActionParamer
            {
                Str0 = gid + ";",
                Models = invitees.Select(p => p.Uid).ToList(),
                ActionByTaskResult = r => { result = r; done.Set(); }
            });
            Assert.True(done.Wait(5000), "no invite result");
            return result;
        }
    }

    /// <summary>A peer's pushes, kept across polls so a wait doesn't lose the others.</summary>
    internal static class PeerPushes
    {
        private static readonly ConditionalWeakTable<Peer, List<JObject>> seen = new ConditionalWeakTable<Peer, List<JObject>>();

        /// <summary>The edata of the first push of the type and name that matches.</summary>
        public static JObject Wait(Peer peer, string type, string name, Func<JObject, bool> match = null)
        {
            return WaitAll(peer, type, name, match, 1)[0];
        }

        public static List<JObject> WaitAll(Peer peer, string type, string name, Func<JObject, bool> match, int count)
        {
            var list = seen.GetOrCreateValue(peer);
            var until = DateTime.UtcNow.AddSeconds(5);
            while (true)
            {
                var found = list.Where(d => d.Value<string>("type") == type && d.Value<string>("name") == name
                    && (match == null || match((JObject)d["edata"]))).Select(d => (JObject)d["edata"]).ToList();
                if (found.Count >= count) return found;
                if (DateTime.UtcNow > until) throw new TimeoutException(type + " " + name + " not pushed");
                list.AddRange(peer.Poll().Select(p => p["data"] as JObject).Where(d => d != null));
            }
        }
    }
}
