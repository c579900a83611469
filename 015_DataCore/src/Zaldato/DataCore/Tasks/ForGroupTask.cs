/*
 * Handles group membership actions: sync members, leave, create, invite and kick. Invite and kick
 * pass para straight to the network layer. Leave normalises the id before sending, and create
 * turns the response into a string callback. Sync runs through the base class's Async helper and
 * installs a SuccessCallback that makes the cached group's member list match the server's list. It
 * schedules every change to the group and to user models through Utils.BeginInvokeOnUI, and
 * afterwards raises the caller's ack callback.
 */
using Zaldato.CommonHelper;
using Zaldato.DataCommon;
using Zaldato.DataCore.Internal;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldato.DataCore.Tasks
{
    internal sealed class ForGroupTask : BaseTask
    {
        public ForGroupTask()
        {
        }

        protected override List<ActionTypes> RegisterTaskType()
        {
            return new List<ActionTypes>()
            {
                ActionTypes.SyncGroupMembers,
                ActionTypes.LeaveGroup,
                ActionTypes.CreateGroup,
                ActionTypes.SendInviteBuddiesToGroup,
                ActionTypes.KickGroupMember
            };
        }

        /// <summary>
        /// Unregistered action types return UndoInfo, and every handled case returns null from its
        /// helper.
        /// </summary>
        protected internal override object StartTask(ActionTypes actionType, ActionParamer para)
        {
            switch (actionType)
            {
                case ActionTypes.SyncGroupMembers:
                    return SyncGroupMembers(para);
                case ActionTypes.LeaveGroup:
                    return LeaveGroup(para);
                case ActionTypes.CreateGroup:
                    return CreateGroup(para);
                case ActionTypes.SendInviteBuddiesToGroup:
                    return SendInviteBuddiesToGroup(para);
                case ActionTypes.KickGroupMember:
                    return KickGroupMember(para);
                default:
                    break;
            }

            return UndoInfo;
        }
        
        private object KickGroupMember(ActionParamer para)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.KickGroupMember, para);
            return null;
        }

        private object SendInviteBuddiesToGroup(ActionParamer para)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.SendInviteBuddiesToGroup, para);
            return null;
        }

        private object CreateGroup(ActionParamer para)
        {
            // The caller's ActionByString receives the response token read as a string, taken to
            // be the new group's id.
            var callback = para.ActionByString;
            para.SuccessCallback = (o) =>
            {
                var resultGid = o.Value<string>();
                callback?.Invoke(resultGid);
            };
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.CreateGroup, para);

            return null;
        }

        private object LeaveGroup(ActionParamer para)
        {
            // Str0 is overwritten in place with the result of Utils.GetGid, so the caller's para
            // object holds the converted id after this call.
            string gid = para.Str0;
            para.Str0 = Utils.GetGid(gid);
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.LeaveGroup, para);
            return null;
        }

        private object SyncGroupMembers(ActionParamer para)
        {
            Async(delegate
            {
                // The ack callback is taken into a local and then cleared from para before sending
                // (see the null assignment below). It therefore runs only from this success
                // handler, after both member loops have queued their work.
                var onGetResultCallback = para.onDispatcherAckCallback;
                var buid = para.Str0;
                para.SuccessCallback = (response) =>
                {
                    var getBuidFromMemberUid = new Func<JToken, string>((jObj) =>
                    {
                        // Member uids are expected to end in ";zaldato", and the id is that uid
                        // without the suffix. A shorter or null uid throws here.
                        var uid = jObj.Value<string>("uid");
                        return uid.Substring(0, uid.Length - ";zaldato".Length);
                    });

                    var responseString = response.ToString();
                    // An empty response is treated as an empty array. In that case no member
                    // matches, so every existing member is queued for removal.
                    responseString = string.IsNullOrEmpty(responseString) ? "[]" : responseString;
                    var jArr = JArray.Parse(responseString);
                    bool groupExist;
                    var group = ContactHashPool.PullModel<GroupModel>(buid, out groupExist);

                    // Removals are only queued on the UI dispatcher, so GroupMembers is not
                    // changed while this loop reads it. For example, with cached members A and B
                    // and response uids "A;zaldato" and "C;zaldato", B is queued for removal, and
                    // A and C are refreshed or added below.
                    for (int i = 0; i < group.GroupMembers.Count; i++)
                    {
                        var oldMember = group.GroupMembers[i];
                        if (jArr.Where(x => getBuidFromMemberUid(x) == oldMember.KeyID).Count() == 0)
                        {
                            Utils.BeginInvokeOnUI(() =>
                            {
                                group.InternalRemoveGroupMember(oldMember);
                            });
                        }
                    }
                    for (int i = 0; i < jArr.Count; i++)
                    {
                        var memberObj = jArr[i];
                        // memberObj is declared inside the loop, so each queued UI action captures
                        // its own array element.
                        Utils.BeginInvokeOnUI(() =>
                        {
                            var innerBuid = getBuidFromMemberUid(memberObj);
                            bool exist;
                            var member = ContactHashPool.PullModel<UserModel>(innerBuid, out exist);
                            // The pooled UserModel is filled from the member JSON, and then KeyID
                            // is set to the id with the suffix removed. The assignment comes after
                            // the populate step, so that value is the one that remains.
                            JsonConvert.PopulateObject(memberObj.ToObject<JObject>().ToString(), member);
                            member.KeyID = innerBuid;
                            
                            group.InternalAddGroupMember(member, ZALDATO.Instance.User.Uid);
                        });
                    }
                    onGetResultCallback?.Invoke();
                };
                // Clearing the ack callback means the network layer gets para without it, and the
                // handler above stays the only place it is invoked.
                para.onDispatcherAckCallback = null;
                ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.SyncGroupMembers, para);
            });

            return null;
        }
    }
}
