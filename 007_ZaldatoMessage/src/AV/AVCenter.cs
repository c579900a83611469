using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.Message.AV.Enums;
using Zaldato.Message.AV.Views;
using Zaldato.ZalteLio.Modules;

namespace Zaldato.Message.AV
{
    /// <summary>
    /// The calls' state machine: starts, answers, joins and ends calls through the core's AV tasks,
    /// and follows the other side through the call pushes (Callkit). The state lives in AVSession;
    /// the controller and its window exist only in the program, which has a UI thread.
    /// 1:1 signals travel as AV_SendMessage texts: ack (it rings), busy, reject, hangup.
    /// </summary>
    public class AVCenter
    {
        public static AVCenter Instance { get; } = new AVCenter();

        private readonly object gate = new object();

        private AVSession Session => AVSession.Instance;

        /// <summary>
        /// The current call's controller, bound by its window; null without UI.
        /// </summary>
        public CallController CallController { get; private set; }

        /// <summary>
        /// Windows, dialogs and sounds need the program's UI thread (Utils.UIContext); the core
        /// alone has none and keeps to the signalling.
        /// </summary>
        private static bool HasUI => Utils.UIContext != null;

        private static string Me => ZALDATO.Instance.User.Uid;

        public void StartAudioCall(string buid, AvCallModuleBase.CallFromEnum from)
        {
            StartCall(buid, false, from);
        }

        public void StartVideoCall(string buid, AvCallModuleBase.CallFromEnum from)
        {
            StartCall(buid, true, from);
        }

        private void StartCall(string buid, bool isVideo, AvCallModuleBase.CallFromEnum from)
        {
            // A group's buid starts its group call and rings the members.
            if (Utils.IsGroupBuid(buid))
            {
                JoinGroupCall(buid, isVideo, from, true, true);
                return;
            }
            lock (gate)
            {
                if (Session.State != AVStateEnum.NONE || string.IsNullOrEmpty(buid))
                {
                    return;
                }
                Session.Begin(buid, false, isVideo, true, AVStateEnum.CALLING);
            }
            if (!CheckDevices(isVideo ? CheckDeviceAccessType.Both : CheckDeviceAccessType.Mic))
            {
                RemoveCallController();
                return;
            }
            LogHelper.Info("[AV] call " + buid + " video:" + isVideo + " from:" + from);
            SetState(AVStateEnum.CALLING);
            ShowCall();
            Run(ActionTypes.AV_StartChat, new ActionParamer
            {
                Str0 = buid,
                BoolValue0 = isVideo,
                SuccessCallback = reply =>
                {
                    var convId = reply?.Value<string>("conv_id");
                    lock (gate)
                    {
                        if (convId != null && Session.Buid == buid && Session.State != AVStateEnum.NONE)
                        {
                            Session.ConvId = convId;
                            Session.BaseCameraLinkActionModel.ConvId = convId;
                            return;
                        }
                    }
                    if (convId == null)
                    {
                        LogHelper.Warn("[AV] AV_StartChat failed for " + buid);
                        EndIfCurrent(buid);
                    }
                    else
                    {
                        // Ended before the server answered: the buddy still rings.
                        SendChatMessage(buid, convId, "hangup");
                    }
                }
            });
        }

        /// <summary>
        /// Answers the ringing 1:1 call.
        /// </summary>
        public void AcceptCall()
        {
            string buid, convId;
            lock (gate)
            {
                if (Session.IsGroup || Session.State != AVStateEnum.RECEIVING)
                {
                    return;
                }
                buid = Session.Buid;
                convId = Session.ConvId;
            }
            SetState(AVStateEnum.Connected);
            Run(ActionTypes.AVNotifyCallAnswered, new ActionParamer { Str0 = buid, Str1 = convId });
        }

        /// <summary>
        /// Joins (or, with isInitiator, starts) the group's call; needInviteAll rings the members
        /// who are not in it. A join from ringing was checked by the controller already.
        /// </summary>
        public void JoinGroupCall(string buid, bool isVideo, AvCallModuleBase.CallFromEnum from, bool isInitiator = false, bool needInviteAll = false)
        {
            if (!Utils.IsGroupBuid(buid))
            {
                return;
            }
            bool fromRinging;
            lock (gate)
            {
                fromRinging = Session.IsGroup && Session.Buid == buid && Session.State == AVStateEnum.Ringing;
                if (Session.State != AVStateEnum.NONE && !fromRinging)
                {
                    return;
                }
                if (!fromRinging)
                {
                    Session.Begin(buid, true, isVideo, isInitiator, AVStateEnum.Linking);
                }
            }
            if (from != AvCallModuleBase.CallFromEnum.Ringing && !CheckDevices(isVideo ? CheckDeviceAccessType.Both : CheckDeviceAccessType.Mic))
            {
                RemoveCallController();
                return;
            }
            LogHelper.Info("[AV] join group call " + buid + " video:" + isVideo + " from:" + from);
            // A ringing call stays Ringing until the server answers: the controller notes that it
            // was joined from ringing.
            if (!fromRinging)
            {
                SetState(AVStateEnum.Linking);
                ShowCall();
            }
            Run(ActionTypes.GroupAV_JoinGroup, new ActionParamer
            {
                Str0 = buid,
                BoolValue0 = isVideo,
                SuccessCallback = reply => OnGroupJoined(buid, isVideo, reply, needInviteAll)
            });
        }

        private void OnGroupJoined(string buid, bool isVideo, JToken reply, bool needInviteAll)
        {
            var convId = reply?.Value<string>("conv_id");
            lock (gate)
            {
                if (convId == null || Session.Buid != buid || Session.State == AVStateEnum.NONE)
                {
                    convId = null;
                }
                else
                {
                    Session.ConvId = convId;
                    Session.BaseCameraLinkActionModel.ConvId = convId;
                }
            }
            if (convId == null)
            {
                if (reply == null)
                {
                    LogHelper.Warn("[AV] GroupAV_JoinGroup failed for " + buid);
                    EndIfCurrent(buid);
                }
                else
                {
                    // Ended while joining: leave again.
                    LeaveGroupCall(buid);
                }
                return;
            }
            var members = (reply["members"] as JArray)?.Values<string>().ToList() ?? new List<string>();
            UpdateCallMembers(buid, members);
            var controller = CallController as GroupCallController;
            if (controller != null)
            {
                // The media stand-in needs no keys or pipes; the stream id is my place in the call.
                ushort streamId = (ushort)(members.IndexOf(Me) + 1);
                Utils.InvokeOnUI(() => controller.SetupGroupCallWithConvId(Utils.GetGid(buid), convId, reply["pipes"] as JArray ?? new JArray(), new byte[0], new byte[0], streamId, members.Count,
                    new int[] { 64 }, isVideo, new byte[0], new double[0], new int[0], new int[0], false, new double[0], new double[0], new double[0], new double[0][]));
            }
            SetState(AVStateEnum.Connected);
            if (needInviteAll)
            {
                Run(ActionTypes.GroupAV_RingMembers, new ActionParamer { Str0 = buid });
            }
        }

        public void SendMuteStatus(string buid, bool muted)
        {
            Run(ActionTypes.GroupAV_SendMuteStatus, new ActionParamer { Str0 = buid, BoolValue0 = muted });
        }

        public void SendCameraMuteStatus(string buid, bool muted)
        {
            Run(ActionTypes.GroupAV_SendCameraMuteStatus, new ActionParamer { Str0 = buid, BoolValue0 = muted });
        }

        public void LeaveGroupCall(string buid)
        {
            Run(ActionTypes.GroupAV_LeaveGroupCall, new ActionParamer { Str0 = buid });
        }

        /// <summary>
        /// Invites the contacts into the current group call.
        /// </summary>
        public void InviteMembers(List<HeadModel> contacts)
        {
            var buid = Session.IsGroup ? Session.Buid : null;
            if (buid == null || contacts == null || contacts.Count == 0)
            {
                return;
            }
            Run(ActionTypes.GroupAV_InviteBatchToGroup2, new ActionParamer
            {
                Str0 = buid,
                Models = contacts.Select(c => c.KeyID).ToList(),
                ActionByTaskResult = result =>
                {
                    if (result.ResultType == TaskResultTypes.Fail)
                    {
                        LogHelper.Warn("[AV] not every invitee could be invited to " + buid);
                    }
                }
            });
        }

        /// <summary>
        /// Ends the current call, telling the other side: a ringing call is rejected, any other
        /// 1:1 call hung up, a joined group call left.
        /// </summary>
        public void EndCallWithReason(string reason)
        {
            string buid, convId;
            bool isGroup;
            AVStateEnum state;
            lock (gate)
            {
                buid = Session.Buid;
                convId = Session.ConvId;
                isGroup = Session.IsGroup;
                state = Session.State;
            }
            if (state == AVStateEnum.NONE)
            {
                return;
            }
            LogHelper.Info("[AV] end call " + buid + " reason:" + reason);
            if (isGroup)
            {
                if (state != AVStateEnum.Ringing && convId != null)
                {
                    LeaveGroupCall(buid);
                }
            }
            else if (convId != null)
            {
                SendChatMessage(buid, convId, state == AVStateEnum.RECEIVING ? "reject" : "hangup");
            }
            RemoveCallController();
        }

        /// <summary>
        /// Drops the current call here without telling anyone, and closes its controller.
        /// </summary>
        public void RemoveCallController()
        {
            CallController controller;
            lock (gate)
            {
                controller = CallController;
                CallController = null;
                Session.Clear();
            }
            ApplicationProperties.Instance.AVIsInCall = false;
            if (controller != null)
            {
                Utils.InvokeOnUI(controller.Close);
            }
        }

        /// <summary>
        /// Asks who is in the current group call and refreshes its members.
        /// </summary>
        public void AnybodyThere()
        {
            var buid = Session.IsGroup ? Session.Buid : null;
            if (buid == null)
            {
                return;
            }
            Run(ActionTypes.GroupAV_AnybodyThere2, new ActionParamer
            {
                Str0 = buid,
                SuccessCallback = reply =>
                {
                    if (reply?["members"] is JArray members)
                    {
                        UpdateCallMembers(buid, members.Values<string>().ToList());
                    }
                }
            });
        }

        /// <summary>
        /// A call push {type, name, edata}: "av"/"avconv" for 1:1 calls, "groupav" for groups.
        /// </summary>
        public void HandleMessage(JObject data, ZALDATOStreamsInfoSource source)
        {
            var edata = data?["edata"] as JObject;
            if (edata == null)
            {
                return;
            }
            var name = data.Value<string>("name");
            if (data.Value<string>("type") == "groupav")
            {
                HandleGroupMessage(name, edata);
            }
            else
            {
                HandleChatMessage(name, edata);
            }
        }

        private void HandleChatMessage(string name, JObject edata)
        {
            var buid = edata.Value<string>("buid");
            var convId = edata.Value<string>("conv_id");
            if (name == "call")
            {
                bool busy;
                lock (gate)
                {
                    busy = Session.State != AVStateEnum.NONE;
                    if (!busy)
                    {
                        Session.Begin(buid, false, edata.Value<bool>("video"), false, AVStateEnum.RECEIVING, convId);
                    }
                }
                if (busy)
                {
                    SendChatMessage(buid, convId, "busy");
                    return;
                }
                LogHelper.Info("[AV] incoming call from " + buid);
                SetState(AVStateEnum.RECEIVING);
                ShowCall();
                CallController?.SetupSendAck();
                SendChatMessage(buid, convId, "ack");
                return;
            }

            lock (gate)
            {
                // Only the current call's signals count; a caller learns the conv id from its
                // reply, which may come after the first signal.
                if (Session.IsGroup || Session.State == AVStateEnum.NONE || (Session.ConvId != null && Session.ConvId != convId))
                {
                    return;
                }
                if (Session.ConvId == null)
                {
                    if (Session.Buid != buid)
                    {
                        return;
                    }
                    Session.ConvId = convId;
                }
            }
            var controller = CallController;
            if (name == "answered")
            {
                if (buid == Me)
                {
                    // Answered on another device of mine.
                    if (controller != null) controller.SelfAcceptedElsewhere();
                    else RemoveCallController();
                    return;
                }
                SetState(AVStateEnum.Connected);
                controller?.BuddyAcceptedCall();
                return;
            }
            if (name != "message" || buid != Session.Buid)
            {
                return;
            }
            switch (edata.Value<string>("msg"))
            {
                case "ack":
                    if (Session.State == AVStateEnum.CALLING)
                    {
                        SetState(AVStateEnum.Ringing);
                    }
                    break;
                case "busy":
                    controller?.BuddyBusy();
                    RemoveCallController();
                    break;
                case "reject":
                case "hangup":
                    RemoveCallController();
                    break;
            }
        }

        private void HandleGroupMessage(string name, JObject edata)
        {
            var buid = edata.Value<string>("buid");
            var members = (edata["members"] as JArray)?.Values<string>().ToList() ?? new List<string>();
            UpdateCallMembers(buid, members);
            switch (name)
            {
                case "ring":
                case "invite":
                    lock (gate)
                    {
                        if (Session.State != AVStateEnum.NONE)
                        {
                            return;
                        }
                        Session.Begin(buid, true, edata.Value<bool>("video"), false, AVStateEnum.Ringing, edata.Value<string>("conv_id"));
                    }
                    LogHelper.Info("[AV] group call rings from " + buid);
                    SetState(AVStateEnum.Ringing);
                    ShowCall();
                    break;
                case "mute":
                case "camera_mute":
                    var user = Run(ActionTypes.GetHeadModelById, new ActionParamer { Str0 = edata.Value<string>("uid") }) as UserModel;
                    if (user == null)
                    {
                        break;
                    }
                    if (name == "mute") user.IsMicMuted = edata.Value<bool>("muted");
                    else user.IsCameraMuted = edata.Value<bool>("muted");
                    var controller = CallController as GroupCallController;
                    if (controller != null && controller.Buid == buid)
                    {
                        Utils.InvokeOnUI(() => controller.SyncSlot(user));
                    }
                    break;
                case "left":
                    lock (gate)
                    {
                        // A ringing call that everyone has left is over.
                        if (!(Session.IsGroup && Session.Buid == buid && Session.State == AVStateEnum.Ringing && members.Count == 0))
                        {
                            return;
                        }
                    }
                    RemoveCallController();
                    break;
            }
        }

        /// <summary>
        /// The group's GroupCallMembers become the pooled models of the uids in its call.
        /// </summary>
        private void UpdateCallMembers(string buid, List<string> uids)
        {
            var group = string.IsNullOrEmpty(buid) ? null : Run(ActionTypes.GetHeadModelById, new ActionParamer { Str0 = buid }) as GroupModel;
            if (group == null)
            {
                return;
            }
            var users = uids.Select(uid => Run(ActionTypes.GetHeadModelById, new ActionParamer { Str0 = uid }) as UserModel).Where(u => u != null).ToList();
            Utils.InvokeOnUI(() => group.GroupCallMembers = users);
        }

        /// <summary>
        /// The module the device checks report through, filled from the current call.
        /// </summary>
        public AVButtonFunctionModule GetDevicePopModule()
        {
            return new AVButtonFunctionModule
            {
                Buid = Session.Buid,
                ConvId = Session.ConvId,
                IsGroup = Session.IsGroup ? "1" : "0",
                CallType = Session.IsVideo ? AVButtonFunctionModule.CallTypeEnum.VideoChat : AVButtonFunctionModule.CallTypeEnum.AudioChat,
                IsInitiator = Session.IsInitiator ? 1 : 0,
                OnThePhone = CallController != null ? 1 : 0,
                Location = AVButtonFunctionModule.LOCATION_CHAT
            };
        }

        private bool CheckDevices(CheckDeviceAccessType checkType)
        {
            return !HasUI
                || (WindowsPrivacySettingsHelper.CheckDeviceAccessIfNeed(checkType, GetDevicePopModule())
                    && DeviceAvailableHelper.CheckDeviceAvailableIfNeed(checkType, GetDevicePopModule()));
        }

        private void SetState(AVStateEnum state)
        {
            lock (gate)
            {
                // A call dropped meanwhile stays dropped.
                if (Session.Buid == null)
                {
                    return;
                }
                Session.State = state;
            }
            ApplicationProperties.Instance.AVIsInCall = state != AVStateEnum.NONE;
            var controller = CallController;
            if (controller != null)
            {
                Utils.InvokeOnUI(() => controller.CallState = state);
            }
        }

        private void EndIfCurrent(string buid)
        {
            if (Session.Buid == buid)
            {
                RemoveCallController();
            }
        }

        private static void SendChatMessage(string buid, string convId, string msg)
        {
            Run(ActionTypes.AV_SendMessage, new ActionParamer { Str0 = buid, Str1 = convId, Str2 = msg });
        }

        private static object Run(ActionTypes actionType, ActionParamer para)
        {
            return MessagePlugEntry.Instance.StartAction(actionType, para);
        }

        /// <summary>
        /// Creates the controller of the current call and shows its window, on the UI thread.
        /// </summary>
        private void ShowCall()
        {
            if (HasUI)
            {
                Utils.InvokeOnUI(OpenCallWindow);
            }
        }

        private void OpenCallWindow()
        {
            CallController controller;
            lock (gate)
            {
                if (Session.State == AVStateEnum.NONE || CallController != null)
                {
                    return;
                }
                controller = Session.IsGroup
                    ? new GroupCallController(Session.Buid, Session.IsVideo)
                    : new CallController(Session.Buid, Session.IsVideo ? CallChatEnum.VideoChat : CallChatEnum.AudioChat);
                controller.IsInitiator = Session.IsInitiator;
                controller.CallState = Session.State;
                CallController = controller;
            }
            CallWindow window = controller is GroupCallController ? new GroupCallWindow() : new VideoCallWindow(controller);
            window.Show();
        }
    }
}
