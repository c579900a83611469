using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using Xunit;
using Zaldato.DataCommon;
using Zaldato.DataCore;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.Message;
using Zaldato.Message.AV;
using Zaldato.Message.AV.Enums;
using Zaldato.Tests.DataCore;
using static Zaldato.Tests.DataCore.Core;
using static Zaldato.ZalteLio.Modules.AvCallModuleBase;

namespace Zaldato.Tests.Message
{
    /// <summary>
    /// Call signalling through AVCenter as the chats plug joins it (its tasks run through the plug,
    /// the call pushes reach AVCenter.HandleMessage), against the server stand-in; the other side
    /// is a Peer. Without a UI thread no controller or window is made.
    /// </summary>
    public class CallTests : IDisposable
    {
        private static readonly Lazy<bool> joined = new Lazy<bool>(() =>
        {
            Core.Ensure();
            if (MessagePlugEntry.Instance == null)
            {
                // The plug without its views (they are WPF): AVCenter runs its tasks through it.
                typeof(MessagePlugEntry).GetProperty(nameof(MessagePlugEntry.Instance))
                    .SetValue(null, RuntimeHelpers.GetUninitializedObject(typeof(MessagePlugEntry)));
            }
            // As MessagePlugEntry.OnAction routes them (its body names WPF views, so it can't be
            // compiled here).
            Market.Instance.ReceivedData += (type, e) =>
            {
                if (type == ActionTypes.Callkit)
                    AVCenter.Instance.HandleMessage(e.JObjectData, ZALDATOStreamsInfoSource.ZALDATOStreamsInfoSource_Dispatch);
            };
            return true;
        });

        private static AVSession Session => AVSession.Instance;

        public CallTests()
        {
            _ = joined.Value;
        }

        public void Dispose()
        {
            AVCenter.Instance.RemoveCallController();
        }

        private static void Signal(Peer peer, string conv, string msg) =>
            peer.Call("AV_SendMessage", new JObject { ["Str0"] = Me, ["Str1"] = conv, ["Str2"] = msg });

        private static JObject Said(Peer peer, string conv, string msg) =>
            PeerPushes.Wait(peer, "av", "message", e => e.Value<string>("conv_id") == conv && e.Value<string>("msg") == msg);

        [Fact]
        public void ACallIsRungAnsweredAndEndedOnBothSides()
        {
            var peer = NewPeer();

            // I call: the peer rings, answers; I hang up.
            AVCenter.Instance.StartAudioCall(peer.Uid, CallFromEnum.Chat);
            var call = PeerPushes.Wait(peer, "av", "call", e => e.Value<string>("buid") == Me);
            string conv = call.Value<string>("conv_id");
            Assert.False(call.Value<bool>("video"));
            Signal(peer, conv, "ack");
            Assert.True(WaitUntil(() => Session.State == AVStateEnum.Ringing && Session.ConvId == conv));
            peer.Call("AVNotifyCallAnswered", new JObject { ["Str0"] = Me, ["Str1"] = conv });
            Assert.True(WaitUntil(() => Session.State == AVStateEnum.Connected));
            Assert.True(ApplicationProperties.Instance.AVIsInCall);
            AVCenter.Instance.EndCallWithReason("hangup");
            Said(peer, conv, "hangup");
            Assert.Equal(AVStateEnum.NONE, Session.State);
            Assert.False(ApplicationProperties.Instance.AVIsInCall);

            // The peer calls: it hears my phone ring and my answer; it hangs up.
            string back = peer.Call("AV_StartChat", new JObject { ["Str0"] = Me, ["BoolValue0"] = true }).Value<string>("conv_id");
            Said(peer, back, "ack");
            Assert.Equal((peer.Uid, back, true, AVStateEnum.RECEIVING), (Session.Buid, Session.ConvId, Session.IsVideo, Session.State));
            AVCenter.Instance.AcceptCall();
            PeerPushes.Wait(peer, "av", "answered", e => e.Value<string>("conv_id") == back && e.Value<string>("buid") == Me);
            Assert.Equal(AVStateEnum.Connected, Session.State);
            Signal(peer, back, "hangup");
            Assert.True(WaitUntil(() => Session.State == AVStateEnum.NONE));
        }

        [Fact]
        public void ACallWhileInACallIsAnsweredBusyAndABusyBuddyEndsMyCall()
        {
            Peer buddy = NewPeer(), other = NewPeer();
            AVCenter.Instance.StartVideoCall(buddy.Uid, CallFromEnum.Contacts);
            string conv = PeerPushes.Wait(buddy, "av", "call", e => e.Value<string>("buid") == Me).Value<string>("conv_id");

            string second = other.Call("AV_StartChat", new JObject { ["Str0"] = Me }).Value<string>("conv_id");
            Said(other, second, "busy");
            Assert.Equal(buddy.Uid, Session.Buid);

            Signal(buddy, conv, "busy");
            Assert.True(WaitUntil(() => Session.State == AVStateEnum.NONE));
        }

        [Fact]
        public void DecliningARingingCallRejectsIt()
        {
            var peer = NewPeer();
            string conv = peer.Call("AV_StartChat", new JObject { ["Str0"] = Me }).Value<string>("conv_id");
            Said(peer, conv, "ack");

            AVCenter.Instance.EndCallWithReason("decline");

            Said(peer, conv, "reject");
            Assert.Equal(AVStateEnum.NONE, Session.State);
        }

        [Fact]
        public void ACallAnsweredOnAnotherDeviceOfMineStopsRingingHere()
        {
            Peer caller = NewPeer(), myOtherDevice = new Peer(Phone);
            string conv = caller.Call("AV_StartChat", new JObject { ["Str0"] = Me }).Value<string>("conv_id");
            Said(caller, conv, "ack");

            myOtherDevice.Call("AVNotifyCallAnswered", new JObject { ["Str0"] = caller.Uid, ["Str1"] = conv });

            Assert.True(WaitUntil(() => Session.State == AVStateEnum.NONE));
        }

        [Fact]
        public void AGroupCallIsJoinedRungMutedAndLeftOnBothSides()
        {
            Peer first = NewPeer(), second = NewPeer();
            string gid = CreateGroup(first, second);
            string buid = gid + ";";
            var group = (GroupModel)Market.Instance.RunTask(ActionTypes.GetHeadModelById, new ActionParamer { Str0 = buid });

            // I start it: the members hear I joined, and those not in it ring.
            AVCenter.Instance.StartVideoCall(buid, CallFromEnum.Chat);
            PeerPushes.Wait(first, "groupav", "joined", e => e.Value<string>("gid") == gid && e.Value<string>("uid") == Me);
            PeerPushes.Wait(second, "groupav", "ring", e => e.Value<string>("gid") == gid && e.Value<bool>("video"));
            Assert.True(WaitUntil(() => Session.State == AVStateEnum.Connected && Session.ConvId != null));

            // A member joins and mutes: I see it in the group's call members.
            first.Call("GroupAV_JoinGroup", new JObject { ["Str0"] = buid });
            Assert.True(WaitUntil(() => group.GroupCallMembers?.Select(m => m.KeyID).SequenceEqual(new[] { Me, first.Uid }) == true));
            first.Call("GroupAV_SendMuteStatus", new JObject { ["Str0"] = buid, ["BoolValue0"] = true });
            Assert.True(WaitUntil(() => group.GroupCallMembers.Single(m => m.KeyID == first.Uid).IsMicMuted));

            // I mute, invite and leave: the members see each.
            AVCenter.Instance.SendMuteStatus(buid, true);
            Assert.True(PeerPushes.Wait(first, "groupav", "mute", e => e.Value<string>("uid") == Me).Value<bool>("muted"));
            AVCenter.Instance.InviteMembers(new System.Collections.Generic.List<HeadModel> { (HeadModel)Market.Instance.RunTask(ActionTypes.GetHeadModelById, new ActionParamer { Str0 = second.Uid }) });
            PeerPushes.Wait(second, "groupav", "invite", e => e.Value<string>("uid") == Me);
            AVCenter.Instance.EndCallWithReason("hangup");
            PeerPushes.Wait(first, "groupav", "left", e => e.Value<string>("uid") == Me);
            Assert.Equal(AVStateEnum.NONE, Session.State);
        }

        [Fact]
        public void ARingingGroupCallEndsWhenEveryoneHasLeft()
        {
            var peer = NewPeer();
            string gid = CreateGroup(peer);
            string buid = gid + ";";
            peer.Call("GroupAV_JoinGroup", new JObject { ["Str0"] = buid });
            peer.Call("GroupAV_RingMembers", new JObject { ["Str0"] = buid });
            Assert.True(WaitUntil(() => Session.State == AVStateEnum.Ringing && Session.Buid == buid));

            peer.Call("GroupAV_LeaveGroupCall", new JObject { ["Str0"] = buid });

            Assert.True(WaitUntil(() => Session.State == AVStateEnum.NONE));
        }

        private static string CreateGroup(params Peer[] peers)
        {
            string gid = null;
            Market.Instance.RunTask(ActionTypes.CreateGroup, new ActionParamer
            {
                Str0 = "call group",
                Models = peers.Select(p => p.Uid).ToList(),
                ActionByString = id => gid = id
            });
            Assert.True(WaitUntil(() => gid != null), "no group id");
            return gid;
        }
    }
}
