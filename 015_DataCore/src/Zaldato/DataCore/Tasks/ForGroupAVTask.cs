using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Zaldato.DataCore.Tasks
{
    /// <summary>
    /// Most actions are forwarded unchanged to the network layer. Only the batch invite rewrites
    /// the callbacks on the parameter object before sending.
    /// </summary>
    internal class ForGroupAVTask : BaseTask
    {
        protected override List<ActionTypes> RegisterTaskType()
        {
            return new List<ActionTypes>()
            {
                ActionTypes.GroupAVJoinGroup,
                ActionTypes.GroupAVAnybodyThere2,
                ActionTypes.GroupAVRingMembers,
                ActionTypes.GroupAVSendMuteStatus,
                ActionTypes.GroupAVSendCameraMuteStatus,
                ActionTypes.GroupAVLeaveGroupCall,
                ActionTypes.AVNotifyCallAnswered,
                ActionTypes.AVStartChat,
                ActionTypes.AVMacawNotifyCallAnswered,
                ActionTypes.AVSendMessage,
                ActionTypes.GroupAVInviteBatchToGroup,
            };
        }

        protected internal override object StartTask(ActionTypes actionType, ActionParamer pars)
        {
            switch (actionType)
            {
                case ActionTypes.GroupAVJoinGroup:
                    return GroupAVJoinGroup(pars);
                case ActionTypes.GroupAVAnybodyThere2:
                    return GroupAVAnybodyThere2(pars);
                case ActionTypes.GroupAVRingMembers:
                    return GroupAVRingMembers(pars);
                case ActionTypes.GroupAVSendMuteStatus:
                    return GroupAVSendMuteStatus(pars);
                case ActionTypes.GroupAVSendCameraMuteStatus:
                    return GroupAVSendCameraMuteStatus(pars);
                case ActionTypes.GroupAVLeaveGroupCall:
                    return GroupAVLeaveGroupCall(pars);
                case ActionTypes.AVStartChat:
                    return AVStartChat(pars);
                case ActionTypes.AVSendMessage:
                    return AVSendMessage(pars);
                case ActionTypes.AVMacawNotifyCallAnswered:
                    return AVMacawNotifyCallAnswered(pars);
                case ActionTypes.AVNotifyCallAnswered:
                    // This case and the batch invite break out of the switch rather than
                    // returning, so both reach the shared null return.
                    ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.AVNotifyCallAnswered, pars);
                    break;
                case ActionTypes.GroupAVInviteBatchToGroup:
                    GroupAVInviteBatchToGroup3(pars);
                    break;
                default:
                    return UndoInfo;
            }

            return null;
        }


        /// <summary>
        /// The caller's task-result callback is captured before SuccessCallback is replaced, and it
        /// is invoked only from that success path.
        /// </summary>
        private object GroupAVInviteBatchToGroup3(ActionParamer para)
        {
            // The result starts as None and is only ever moved to Error, so a fully successful
            // reply reports None.
            TaskResult taskResult = new TaskResult() { ResultType = TaskResultTypes.None };

            var callback = para.ActionByTaskResult;
            para.SuccessCallback = (response) =>
            {
                // Any status other than "success", including a missing one, counts as an error.
                if (response.Value<string>("status") == "success")
                {
                    JObject resultObj = response.Value<JObject>("result");
                    if (resultObj != null)
                    {
                        foreach (var responseItemObj in resultObj)
                        {
                            // Each invitee entry must carry result 0. A null entry makes the
                            // comparison null != 0, which is true, so it also marks the batch as
                            // an error.
                            if (responseItemObj.Value?.Value<int>("result") != 0)
                            {
                                taskResult.ResultType = TaskResultTypes.Error;
                            }
                        }
                    }
                    else
                    {
                        // A success status without a result object is still treated as a failure.
                        taskResult.ResultType = TaskResultTypes.Error;
                    }
                }
                else
                {
                    taskResult.ResultType = TaskResultTypes.Error;
                }
                callback?.Invoke(taskResult);
            };

            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.GroupAVInviteBatchToGroup3, para);

            return null;
        }

        private object AVMacawNotifyCallAnswered(ActionParamer pars)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.AVMacawNotifyCallAnswered, pars);
            return null;
        }

        private object AVSendMessage(ActionParamer pars)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.AVSendMessage, pars);
            return null;
        }

        private object AVStartChat(ActionParamer pars)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.AVStartChat, pars);
            return null;
        }

        private object GroupAVLeaveGroupCall(ActionParamer pars)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.GroupAVLeaveGroupCall, pars);
            return null;
        }

        private object GroupAVSendCameraMuteStatus(ActionParamer pars)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.GroupAVSendCameraMuteStatus, pars);
            return null;
        }

        private object GroupAVSendMuteStatus(ActionParamer pars)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.GroupAVSendMuteStatus, pars);
            return null;
        }

        private object GroupAVRingMembers(ActionParamer pars)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.GroupAVRingMembers, pars);
            return null;
        }

        private object GroupAVAnybodyThere2(ActionParamer pars)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.GroupAVAnybodyThere2, pars);
            return null;
        }

        private object GroupAVJoinGroup(ActionParamer pars)
        {
            ChannelNetwork.NetMarket.Instance.Work(NetActionTypes.GroupAVJoinGroup, pars);
            return null;
        }

    }
}
