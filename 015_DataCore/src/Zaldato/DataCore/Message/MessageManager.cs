/*
 * Routes messaging events, chosen by their name value, to handlers. New and unread instant
 * messages and echoed sends become MessageModel objects via MessageConvert and go to
 * ForMessagesTask.MessageReceived. Read, delivered, seen, typing and chat open or close events are
 * wrapped in a TaskResult and raised through Market, with the chat buid as AsyncKey. Group events
 * use the gid with ";" appended as that key. Last-activity updates write a chater model to the
 * database, and deleted-object lists go to ForMessagesTask.
 */
using System;
using System.Linq;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.DataCore.Internal;
using Zaldato.DataCore.Tasks;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataCore.Message
{
    internal sealed class MessageManager
    {
        private static readonly Lazy<MessageManager> lazy = new Lazy<MessageManager>(() => new MessageManager());

        internal static MessageManager Instance
        {
            get { return lazy.Value; }
        }

        private MessageManager()
        {
        }

        /// <summary>
        /// A null name returns before the switch, so only non-null unknown names reach the warning.
        /// </summary>
        internal void HandleMessage(JObject message)
        {
            String name = message.Value<String>(Constants.MSG_ATTR_NAME);
            if (name == null)
            {
                return;
            }

            switch (name)
            {
                case Constants.RESPONSE_RECV_IM:
                    HandleRecvIm(message);
                    break;
                case Constants.RESPONSE_RECV_UNREAD_MSGS:
                    HandleRecvUnreadMsgs(message);
                    break;
                case Constants.RESPONSE_MARKED_MSGS_AS_READ:
                    HandleMarkedMsgsAsRead(message);
                    break;
                case Constants.RESPONSE_TYPING:
                case Constants.RESPONSE_NOT_TYPING:
                case Constants.RESPONSE_TYPED:
                    HandleTypingState(message, name);
                    break;
                case Constants.RESPONSE_REFLECT:
                case Constants.RESPONSE_REFLECT_ASSISTANT_IM:
                    HandleReflect(message);
                    break;
                // The literal "message_acked" name is handled as a delivery confirmation.
                case "message_acked":
                    HandleMessageDelivered(message);
                    break;
                case Constants.RESPONSE_MESSAGE_SEEN:
                    HandleMessageSeen(message);
                    break;
                case Constants.RESPONSE_GROUP_MESSAGE_SEEN:
                    HandleGroupMessageSeen(message);
                    break;
                case Constants.RESPONSE_CHAT_OPENED:
                    HandleChatOpenedOrClosed(message, true);
                    break;
                case Constants.RESPONSE_CHAT_CLOSED:
                    HandleChatOpenedOrClosed(message, false);
                    break;
                case Constants.RESPONSE_GROUP_CHAT_OPENED:
                    HandleGroupChatOpenedOrClosed(message, true);
                    break;
                case Constants.RESPONSE_GROUP_CHAT_CLOSED:
                    HandleGroupChatOpenedOrClosed(message, false);
                    break;
                case Constants.RESPONSE_LAST_ACTIVITY:
                    HandleLastActivity(message);
                    break;
                case Constants.RESPONSE_OBJECTS_DELETED:
                    HandleObjectsDeleted(message);
                    break;
                default:
                    LogHelper.Warn("unknown name: " + name);
                    break;
            }
        }

        /// <summary>
        /// edata is converted with RECV origin and Usual type, then passed on with both flags
        /// false.
        /// </summary>
        private void HandleRecvIm(JObject mObj)
        {
            var edata = mObj.Value<JObject>(Constants.MSG_ATTR_EDATA);
            MessageModel newMssg = MessageConvert.CreateFromJObject(edata, MessageOrigin.RECV, MessageType.Usual, false, true);
            bool isSilent = edata.Value<bool>(Constants.MSG_ATTR_IS_SILENT);
            ForMessagesTask.Instance.MessageReceived(newMssg, false, false);
        }

        /// <summary>
        /// r_name is lowercased before comparing, so "SEND_IM" also matches. Only send_im produces
        /// a message. invitation_response and leave_group are accepted and dropped, and any other
        /// name is logged as an error.
        /// </summary>
        private void HandleReflect(JObject message)
        {
            var eObj = message.Value<JObject>(Constants.MSG_ATTR_EDATA);
            var r_name = eObj.Value<String>("r_name");
            if ("send_im".Equals(r_name.ToLower()))
            {
                // The echoed send is built with SEND origin and Sent type, then marked acked. Its
                // SentTimestamp is set equal to TimestampNano.
                MessageModel newMssg = MessageConvert.CreateFromJObject(eObj, MessageOrigin.SEND, MessageType.Sent, false, false);
                newMssg.Acked = true;
                newMssg.SentTimestamp = newMssg.TimestampNano;
                ForMessagesTask.Instance.MessageReceived(newMssg,false, true);
                return;
            }
            else if ("invitation_response".Equals(r_name.ToLower()))
            {
                return;
            }
            else if ("leave_group".Equals(r_name.ToLower()))
            {
                return;
            }
            LogHelper.Error("Unrecognized reflect name: " + r_name);
        }

        /// <summary>
        /// edata maps each buid to an object holding a msgs array. Each message is built with
        /// UNREAD origin, marked acked, and passed with the second flag true. The key selects the
        /// object; the message fields come from each array item.
        /// </summary>
        private void HandleRecvUnreadMsgs(JObject jObj)
        {
            var eObj = jObj.Value<JObject>(Constants.MSG_ATTR_EDATA);
            foreach (var item in eObj)
            {
                String buid = item.Key;
                var dObj = eObj.Value<JObject>(buid);
                var msgs = dObj.Value<JArray>(Constants.MSG_ATTR_MSGS);
                foreach (var msgItem in msgs)
                {
                    MessageModel newMssg = MessageConvert.CreateFromJObject((JObject)msgItem, MessageOrigin.UNREAD, MessageType.Usual, false, false);
                    newMssg.Acked = true;
                    ForMessagesTask.Instance.MessageReceived(newMssg, true, false);
                }
            }
        }

        /// <summary>
        /// The timestamp token is checked for both absence and JSON null, because
        /// ToObject&lt;long&gt; cannot convert a null token. Without a usable timestamp, no
        /// RemoteReadedMessages event is raised.
        /// </summary>
        private void HandleMarkedMsgsAsRead(JObject message)
        {
            String uid = message.Value<String>(Constants.MSG_ATTR_UID);
            var eObj = message.Value<JObject>(Constants.MSG_ATTR_EDATA);
            JToken tsToken = eObj[Constants.MSG_ATTR_LAST_TS_NANO];
            if (tsToken != null && tsToken.Type != JTokenType.Null)
            {
                long ts = tsToken.ToObject<long>();
                String buid = eObj.Value<String>(Constants.MSG_ATTR_BUID);
                TaskResult result = new TaskResult
                {
                    ResultType = TaskResultTypes.Success,
                    AsyncKey = buid,
                    TimeStamp = ts
                };
                Market.Instance.OnReceivedData(ActionTypes.RemoteReadedMessages, result);
            }
        }

        /// <summary>
        /// For a one-to-one chat, the typer is the chat buid itself. The `as` cast yields null when
        /// the lookup returns no model or a non-user model, and the event is still raised with that
        /// null typer.
        /// </summary>
        private void HandleTypingState(JObject jobj, String state)
        {
            var eObj = jobj.Value<JObject>(Constants.MSG_ATTR_EDATA);
            String buid = eObj.Value<String>(Constants.MSG_ATTR_BUID);
            String message = eObj.Value<String>(Constants.MSG_ATTR_MESSAGE);

            String typerBuid = buid;
            if (Utils.IsGroupBuid(buid))
            {
                String author = eObj.Value<String>(Constants.MSG_ATTR_AUTHOR);
                // In groups, buid stays the group's, but the typer comes from the author with the
                // ";zaldato" suffix removed, e.g. "abc;zaldato" gives "abc". This relies on the
                // author ending with that suffix.
                typerBuid = author.Substring(0, author.Length - ";zaldato".Length);
            }
            UserModel typer = ForChatersTask.Instance.GetHeadModelById(typerBuid, false) as UserModel;
            TypingData dt = new TypingData { Buid = buid, Typer = typer, TypingMessage = message };
            TaskResult result = new TaskResult { ResultType = TaskResultTypes.Success, Data = dt };
            Market.Instance.OnReceivedData(ActionTypes.DataTyping, result);
        }

        /// <summary>
        /// Reports delivery up to the given nanosecond timestamp for one chat, keyed by its buid.
        /// </summary>
        private void HandleMessageDelivered(JObject message)
        {
            var eObj = message.Value<JObject>(Constants.MSG_ATTR_EDATA);
            String buid = eObj.Value<String>(Constants.MSG_ATTR_BUID);
            long timestamp = eObj.Value<long>(Constants.MSG_ATTR_TIMESTAMP_NANO);

            TaskResult result = new TaskResult { ResultType = TaskResultTypes.Success, AsyncKey = buid, TimeStamp = timestamp };
            Market.Instance.OnReceivedData(ActionTypes.MessageDelivered, result);
        }

        /// <summary>
        /// In a one-to-one chat, the buid also identifies who saw the message, so it is looked up
        /// as the seener.
        /// </summary>
        private void HandleMessageSeen(JObject message)
        {
            var eObj = message.Value<JObject>(Constants.MSG_ATTR_EDATA);
            String buid = eObj.Value<String>(Constants.MSG_ATTR_BUID);
            long timestamp = eObj.Value<long>(Constants.MSG_ATTR_TIMESTAMP_NANO);

            UserModel seener = ForChatersTask.Instance.GetHeadModelById(buid, false) as UserModel;

            TaskResult result = new TaskResult { ResultType = TaskResultTypes.Success, AsyncKey = buid, TimeStamp = timestamp, Data = seener };
            Market.Instance.OnReceivedData(ActionTypes.MessageSeen, result);
        }

        /// <summary>
        /// The key is the gid plus ";", e.g. gid "g1" gives "g1;". A missing gid gives just ";".
        /// Here the buid is the member who saw the message, not the group.
        /// </summary>
        private void HandleGroupMessageSeen(JObject message)
        {
            var eObj = message.Value<JObject>(Constants.MSG_ATTR_EDATA);
            String group = eObj.Value<String>(Constants.MSG_ATTR_GID) + ";";
            String buid = eObj.Value<String>(Constants.MSG_ATTR_BUID);
            long timestamp = eObj.Value<long>(Constants.MSG_ATTR_TIMESTAMP_NANO);

            UserModel seener = ForChatersTask.Instance.GetHeadModelById(buid, false) as UserModel;

            TaskResult result = new TaskResult { ResultType = TaskResultTypes.Success, AsyncKey = group, TimeStamp = timestamp, Data = seener };
            Market.Instance.OnReceivedData(ActionTypes.GroupMessageSeen, result);
        }

        /// <summary>
        /// BoolValue0 carries whether the chat was opened (true) or closed (false). The opener is
        /// looked up from the same buid.
        /// </summary>
        private void HandleChatOpenedOrClosed(JObject message, bool isOpen)
        {
            String uid = message.Value<String>(Constants.MSG_ATTR_UID);
            var eObj = message.Value<JObject>(Constants.MSG_ATTR_EDATA);
            String buid = eObj.Value<String>(Constants.MSG_ATTR_BUID);

            UserModel opener = ForChatersTask.Instance.GetHeadModelById(buid, false) as UserModel;
            TaskResult result = new TaskResult { ResultType = TaskResultTypes.Success, AsyncKey = buid, BoolValue0 = isOpen, Data = opener };
            Market.Instance.OnReceivedData(ActionTypes.InteractingChat, result);
        }

        /// <summary>
        /// Same as the one-to-one case, but the key is the gid plus ";" and the opener is the
        /// member buid.
        /// </summary>
        private void HandleGroupChatOpenedOrClosed(JObject message, bool isOpen)
        {
            var eObj = message.Value<JObject>(Constants.MSG_ATTR_EDATA);
            String group = eObj.Value<String>(Constants.MSG_ATTR_GID) + ";";
            String memberBuid = eObj.Value<String>(Constants.MSG_ATTR_BUID);

            UserModel opener = ForChatersTask.Instance.GetHeadModelById(memberBuid, false) as UserModel;
            TaskResult result = new TaskResult { ResultType = TaskResultTypes.Success, AsyncKey = group, BoolValue0 = isOpen, Data = opener };
            Market.Instance.OnReceivedData(ActionTypes.GroupChatInteracting, result);
        }

        /// <summary>
        /// PullModel creates a pool entry for an unknown buid, and the timestamp is set and the
        /// update queued whether or not the model is new.
        /// </summary>
        private void HandleLastActivity(JObject message)
        {
            var eObj = message.Value<JObject>(Constants.MSG_ATTR_EDATA);
            long lastActivity = eObj.Value<long>("last_activity_timestamp_ms");
            ChaterModel chater = ChaterHashPool.PullModel(eObj.Value<String>(Constants.MSG_ATTR_BUID), out bool isNewModel);
            chater.LastActivity = lastActivity;
            ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Target = chater });
        }

        /// <summary>
        /// Each object id token is converted to a string, and the list is passed with the chat buid
        /// to ForMessagesTask.
        /// </summary>
        private void HandleObjectsDeleted(JObject message)
        {
            var eObj = message.Value<JObject>(Constants.MSG_ATTR_EDATA);
            var objects = eObj.Value<JArray>(Constants.MSG_ATTR_OBJECT_IDS).Select((x) => x.ToObject<string>()).ToList();
            String buid = eObj.Value<String>(Constants.MSG_ATTR_BUID);
            TaskResult result = new TaskResult { ResultType = TaskResultTypes.Success, AsyncKey = buid, Data = objects };
            ForMessagesTask.Instance.ReceiveObjectsDeleted(buid,objects);
        }
    }
}
