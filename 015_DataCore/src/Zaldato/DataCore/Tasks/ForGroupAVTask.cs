/*
 * Routes group and one-to-one audio/video call actions to the network layer. Most actions forward
 * para unchanged to a network action of matching name. The batch invite is the exception: it
 * installs a SuccessCallback that reduces the server's per-member results to a single TaskResult
 * before sending. Every handled path yields null, and only action types missing from the switch
 * yield UndoInfo.
 */
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Zaldato.DataCore.Tasks
{
    internal class ForGroupAVTask : BaseTask
    {
        protected override List<ActionTypes> RegisterTaskType()
        {
            return new List<ActionTypes>()
            {
                ActionTypes.GroupAV_JoinGroup,
                ActionTypes.GroupAV_AnybodyThere2,
                ActionTypes.GroupAV_RingMembers,
                ActionTypes.GroupAV_SendMuteStatus,
                ActionTypes.GroupAV_SendCameraMuteStatus,
                ActionTypes.GroupAV_LeaveGroupCall,
                ActionTypes.AVNotifyCallAnswered,
                ActionTypes.AV_StartChat,
                ActionTypes.AV_MacawNotifyCallAnswered,
                ActionTypes.AV_SendMessage,
                ActionTypes.GroupAV_InviteBatchToGroup2,
            };
        }

        /// <summary>
        /// The AVNotifyCallAnswered and batch-invite cases break out to the final null, and the
        /// cases that call helpers return the helper's null. Callers therefore see the same result
        /// on every handled path.
        /// </summary>
        protected internal override object StartTask(ActionTypes actionType, ActionParamer pars)
        {
            switch (actionType)
            {
                case ActionTypes.GroupAV_JoinGroup:
                    return GroupAVJoinGroup(pars);
                case ActionTypes.GroupAV_AnybodyThere2:
                    return GroupAVAnybodyThere2(pars);
                case ActionTypes.GroupAV_RingMembers:
                    return GroupAVRingMembers(pars);
                case ActionTypes.GroupAV_SendMuteStatus:
                    return GroupAVSendMuteStatus(pars);
                case ActionTypes.GroupAV_SendCameraMuteStatus:
                    return GroupAVSendCameraMuteStatus(pars);
                case ActionTypes.GroupAV_LeaveGroupCall:
                    return GroupAVLeaveGroupCall(pars);
                case ActionTypes.AV_StartChat:
                    return AVStartChat(pars);
                case ActionTypes.AV_SendMessage:
                    return AVSendMessage(pars);
                case ActionTypes.AV_MacawNotifyCallAnswered:
                    return AVMacawNotifyCallAnswered(pars);
                case ActionTypes.AVNotifyCallAnswered:
                    ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.AVNotifyCallAnswered, pars);
                    break;
                case ActionTypes.GroupAV_InviteBatchToGroup2:
                    // The registered action GroupAV_InviteBatchToGroup2 is sent as the network
                    // action GroupAVInviteBatchToGroup3.
                    GroupAVInviteBatchToGroup3(pars);
                    break;
                default:
                    return UndoInfo;
            }

            return null;
        }


        private object GroupAVInviteBatchToGroup3(ActionParamer para)
        {
            // The result starts as None, and the code can only ever change it to Fail. If no check
            // fails, the caller receives None.
            TaskResult taskResult = new TaskResult() { ResultType = TaskResultTypes.None };

            // ActionByTaskResult is read once, before sending. A later change to that property on
            // para does not alter which delegate the response handler invokes.
            var callback = para.ActionByTaskResult;
            para.SuccessCallback = (response) =>
            {
                // There are three ways to Fail: a status other than "success", a missing "result"
                // object, or any entry inside that object that fails the check below.
                if (response.Value<string>("status") == "success")
                {
                    JObject resultObj = response.Value<JObject>("result");
                    if (resultObj != null)
                    {
                        foreach (var responseItemObj in resultObj)
                        {
                            // Each property of the result object is one entry. A null entry makes
                            // the left side null, which is not equal to 0, so it also counts as
                            // Fail. For example, {"a":{"result":0},"b":{"result":3}} gives Fail,
                            // while an empty {} leaves the result at None.
                            if (responseItemObj.Value?.Value<int>("result") != 0)
                            {
                                taskResult.ResultType = TaskResultTypes.Fail;
                            }
                        }
                    }
                    else
                    {
                        taskResult.ResultType = TaskResultTypes.Fail;
                    }
                }
                else
                {
                    taskResult.ResultType = TaskResultTypes.Fail;
                }
                // The caller's callback runs exactly once on every path through this handler,
                // whether the outcome is None or Fail.
                callback?.Invoke(taskResult);
            };

            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.GroupAVInviteBatchToGroup3, para);

            return null;
        }

        /// <summary>
        /// This helper and the ones below it forward para untouched to the network action of the
        /// same name and return null.
        /// </summary>
        private object AVMacawNotifyCallAnswered(ActionParamer pars)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.AV_MacawNotifyCallAnswered, pars);
            return null;
        }

        private object AVSendMessage(ActionParamer pars)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.AV_SendMessage, pars);
            return null;
        }

        private object AVStartChat(ActionParamer pars)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.AV_StartChat, pars);
            return null;
        }

        private object GroupAVLeaveGroupCall(ActionParamer pars)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.GroupAV_LeaveGroupCall, pars);
            return null;
        }

        private object GroupAVSendCameraMuteStatus(ActionParamer pars)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.GroupAV_SendCameraMuteStatus, pars);
            return null;
        }

        private object GroupAVSendMuteStatus(ActionParamer pars)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.GroupAV_SendMuteStatus, pars);
            return null;
        }

        private object GroupAVRingMembers(ActionParamer pars)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.GroupAV_RingMembers, pars);
            return null;
        }

        private object GroupAVAnybodyThere2(ActionParamer pars)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.GroupAV_AnybodyThere2, pars);
            return null;
        }

        private object GroupAVJoinGroup(ActionParamer pars)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.GroupAV_JoinGroup, pars);
            return null;
        }

    }
}
