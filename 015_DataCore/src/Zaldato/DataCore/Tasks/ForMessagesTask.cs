/*
 * Handles message-related actions for chats: the task registers a set of action types, and
 * StartTask sends each one to its own handler. Most handlers shown here return null at once and
 * deliver the result later. They run on a background thread through Async or in network success
 * callbacks, read local data through DBMarket and fetch server data through NetMarket. Results
 * reach the caller either through Market.Instance.OnReceivedData, keyed by an async key, or
 * through callbacks carried on the ActionParamer. A 30-second timer, started once by
 * StartImMonitor, removes entries older than 60 seconds from zensalioModules and reports each one
 * as not ready.
 */
using Zaldato.DataModel.Enums;
using Zaldato.ChannelNetwork;
using Zaldato.DataModel.Structs;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Timers;
using Zaldato.Language.Properties;
using Zaldato.DB;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using System.Linq;
using Newtonsoft.Json;
using Zaldato.DataCore.Internal;
using Zaldato.DB.Common;
using Zaldato.ZalteLio.Modules;
using BDS = Zaldato.ZalteLio;

// ReSharper disable PossibleNullReferenceException
namespace Zaldato.DataCore.Tasks {
    internal sealed partial class ForMessagesTask : BaseTask {
        /// <summary>
        /// Thread-safe queue of messages; a BlockingCollection lets a consumer block on Take until
        /// an item is added.
        /// </summary>
        private BlockingCollection<MessageModel> unreadMsgs = new BlockingCollection<MessageModel>();
        /// <summary>
        /// Concurrent map from a message to an Action, so entries can be added and removed from
        /// different threads without extra locking.
        /// </summary>
        private ConcurrentDictionary<MessageModel, Action> unackedMessages;
        /// <summary>
        /// The timer removes entries by each module's TraceId, so keys must equal that TraceId for
        /// an expired entry to be found and removed.
        /// </summary>
        private ConcurrentDictionary<string, SendMessageModule> zensalioModules;
        /// <summary>
        /// Set by the constructor, so Instance refers to the most recently constructed task.
        /// </summary>
        private static ForMessagesTask _instance;
        internal static ForMessagesTask Instance { get { return _instance; } }

        public ForMessagesTask() {
            _instance = this;
            unackedMessages = new ConcurrentDictionary<MessageModel, Action>();
            zensalioModules = new ConcurrentDictionary<string, SendMessageModule>();
        }

        /// <summary>
        /// Each action type listed here has a matching case in StartTask; a type added here without
        /// a case falls through and returns UndoInfo.
        /// </summary>
        protected override List<ActionTypes> RegisterTaskType() {
            return new List<ActionTypes>(){ActionTypes.MessageReceived, ActionTypes.OpenChat, ActionTypes.GetConversation,
                                           ActionTypes.GetRecentMessages, ActionTypes.MarkMessagesAsRead, ActionTypes.ResendUnackedMessages,
                                           ActionTypes.SendTypingState, ActionTypes.DeleteChatHistory, ActionTypes.ShareMessage,
                                           ActionTypes.ObjectsDeleted, ActionTypes.ClearHistory, ActionTypes.ReSendFile,
                                           ActionTypes.GetLocalFileMessages,ActionTypes.SyncAssistantIM,ActionTypes.GetMediaMsgs,
                                           ActionTypes.GroupAVStart,ActionTypes.GotoMessage};
        }

        /// <summary>
        /// Only routes the action to its handler; MessageReceived goes to MessageSend. Handlers
        /// that return null deliver their result later through Market or through a callback on
        /// para.
        /// </summary>
        protected internal override object StartTask(ActionTypes actionType, ActionParamer para) {
            switch(actionType) {
                case ActionTypes.MessageReceived:
                    return MessageSend(actionType, para);
                case ActionTypes.OpenChat:
                    return OpenChat(actionType, para);
                case ActionTypes.GetConversation:
                    return GetConversation(actionType, para);
                case ActionTypes.GetRecentMessages:
                    return GetRecentMessags(actionType, para);
                case ActionTypes.MarkMessagesAsRead:
                    return MarkMessagesAsRead(actionType, para);
                case ActionTypes.ResendUnackedMessages:
                    return ReSendUnackedMessages(actionType, para);
                case ActionTypes.SendTypingState:
                    return SendTypingState(actionType, para);
                case ActionTypes.DeleteChatHistory:
                    return DeleteChatHistory(actionType, para);
                case ActionTypes.ShareMessage:
                    return ShareMessage(actionType, para);
                case ActionTypes.ObjectsDeleted:
                    return ObjectsDeleted(actionType, para);
                case ActionTypes.ClearHistory:
                    return ClearHistory(actionType, para);
                case ActionTypes.ReSendFile:
                    return ReSendFile(para);
                case ActionTypes.GetLocalFileMessages:
                    return GetLocalFileMessages(actionType, para);
                case ActionTypes.SyncAssistantIM:
                    return SyncAssistantIM(actionType, para);
                case ActionTypes.GetMediaMsgs:
                    return GetMediaMsgs(actionType, para);
                case ActionTypes.GroupAVStart:
                    return GroupAVStart(para);
                case ActionTypes.GotoMessage:
                    return GotoMessage(actionType, para);
            }
            // Returned for any action type that has no case above.
            return UndoInfo;
        }

        /// <summary>
        /// Age limit in seconds, compared against TimeSpan.TotalSeconds in the timer handler.
        /// </summary>
        private const double MESSAGE_OVER_TIME = 60d;
        private Timer imTimer;
        private bool hasStarMonitor;

        /// <summary>
        /// Once hasStarMonitor is set, later calls return without touching the timer. The flag is
        /// set before the timer is created, and the timer is built only if it does not exist yet.
        /// </summary>
        private void StartImMonitor(){
            if (!hasStarMonitor){
             hasStarMonitor=true;
                if (imTimer == null) {
                    // A System.Timers.Timer with a 30000 ms interval repeats by default, and
                    // Elapsed runs on a thread-pool thread.
                    imTimer = new Timer(30000d);
                    imTimer.Elapsed += ImTimer_Elapsed;
                }
                imTimer.Start();
            }
        }

        /// <summary>
        /// Runs only while modules are pending and the user state is Online. Each entry's age is
        /// measured from TsTraceStart, which is parsed as a timestamp. Example: an entry started at
        /// 10:00:30 is 35 s old at a 10:01:05 tick and stays; at the next tick it is 65 s old and
        /// is removed. An entry can therefore wait up to about 90 s before it is reported.
        /// </summary>
        private void ImTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (zensalioModules.Count > 0 && ZALDATO.Instance.User.State == (int)UserState.Online)
                {
                    // Iterates over a copy, so modules added or removed by other threads during
                    // the scan do not affect the loop.
                    KeyValuePair<string, SendMessageModule>[] snapshot = zensalioModules.ToArray();
                    if (snapshot.Count() > 0)
                    {
                        DateTime now = DateTime.Now;
                        foreach (var item in snapshot)
                        {
                            TimeSpan span = now - TimeHelper.TimestampToDateTime(long.Parse(item.Value.TsTraceStart));
                            if (span.TotalSeconds >= MESSAGE_OVER_TIME)
                            {
                                // TryRemove succeeds for only one remover, so an entry taken out
                                // elsewhere first is not reported again here.
                                if (zensalioModules.TryRemove(item.Value.TraceId, out SendMessageModule model))
                                {
                                    // Only modules removed here are reported, and the false
                                    // argument marks them as expired.
                                    BDS.ZalteLioManager.Instance.ReadyReport(model, false);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Locates a target message and returns the messages from it onward. The local store is
        /// tried first: a target stored as deleted is reported with Flag 1. If a 200-message local
        /// page contains the target and CheckDBMsgChain accepts its timestamp range, that page is
        /// returned. Otherwise the page is fetched from the server, stored, and filtered.
        /// </summary>
        private object GotoMessage(ActionTypes actionType, ActionParamer para)
        {
            Async(() =>
            {
                string srcMsgId = para.Str1;
                long targetMsgTs = para.TimeStamp0;
                // Starts as Fail, so every early report below is a failure unless ResultType is
                // changed; AsyncKey lets the receiver match the reply to its request.
                TaskResult item = new TaskResult
                {
                    ResultType = TaskResultTypes.Fail,
                    AsyncKey = para.Str0,
                    TimeStamp = para.LongPara
                };
                try
                {
                    bool networkFetch = true;
                    int firstCount = 200;
                    // The key combines the source message id and the target timestamp; it is used
                    // both for the database lookup and for matching the target in results.
                    string targetMsgKeyID = Constants.GetMessageKeyId(srcMsgId, targetMsgTs);
                    // Key and timestamp travel with every reply, including failures, so the
                    // receiver knows which target the answer is about.
                    item.Info = targetMsgKeyID;
                    item.TimeStamp1 = targetMsgTs;
                    //是否是已经删除的消息
                    TaskResult deletedResult = DBMarket.Instance.Execute(DBActionTypes.GetByKeyID, new ActionParamer
                    {
                        Str0 = typeof(MessageModel).ToString(),
                        Str1 = targetMsgKeyID
                    });
                    // A failed lookup or a non-message result skips the local path and goes to the
                    // server.
                    if (deletedResult.ResultType == TaskResultTypes.Success)
                    {
                        if (deletedResult.Data is MessageModel msgModel && msgModel != null)
                        {
                            if (msgModel.MessageDeleted)
                            {
                                // Flag 1 tells the receiver that the target was deleted;
                                // ResultType is still Fail.
                                item.Flag = 1;
                                Market.Instance.OnReceivedData(actionType, item);
                                return;
                            }
                            // Page size for the local query; the same 200 is used for the network
                            // request below.
                            para.Int0 = firstCount;
                            TaskResult res = DBMarket.Instance.Execute(actionType, para);
                            if (res.ResultType == TaskResultTypes.Success)
                            {
                                List<MessageModel> dbMessages = res.Data as List<MessageModel>;
                                if (dbMessages != null)
                                {
                                    MessageModel tarModel = dbMessages.FirstOrDefault(v => v.KeyID.Equals(targetMsgKeyID));
                                    if (tarModel != null)
                                    {
                                        // The page's oldest and newest SentTimestamp go to
                                        // CheckDBMsgChain; the local page is used only when that
                                        // check returns true.
                                        long min = dbMessages.Min(x => x.SentTimestamp);
                                        long max = dbMessages.Max(x => x.SentTimestamp);
                                        if (CheckDBMsgChain(para, min, max))
                                        {
                                            networkFetch = false;
                                            item.Data = ConvertFromDB(dbMessages);
                                            item.ResultType = TaskResultTypes.Success;
                                            Market.Instance.OnReceivedData(actionType, item);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Reaching this point means the local path did not return a result.
                    if (networkFetch)
                    {
                        // Runs when the server replies. Messages flagged SysDeleteMessage are
                        // dropped, and the rest are marked acked and given owner and local data.
                        // Every exit path reports item, so the caller always gets a reply.
                        Action<JToken> successCallback = (response) =>
                        {
                            try
                            {
                                JArray results = response as JArray;
                                if (results != null)
                                {
                                    List<MessageModel> allMsgs = new List<MessageModel>();
                                    for (int i = 0; i < results.Count; i++)
                                    {
                                        JObject obj = results[i] as JObject;
                                        // The is_sent field chooses Sent or Received; a non-object
                                        // entry or a missing field throws and is handled by the
                                        // catch below.
                                        MessageModel model = MessageConvert.CreateFromJObject(obj, MessageOrigin.NetworkIn, obj["is_sent"].Value<bool>() ? MessageType.Sent : MessageType.Received);
                                        if (!model.SysDeleteMessage)
                                        {
                                            model.Acked = true;
                                            SetOwner(model);
                                            SetLocalData(model);
                                            allMsgs.Add(model);
                                        }
                                    }
                                    // Matches by key or by exact SentTimestamp, so a server copy
                                    // whose id differs from the local one is still found.
                                    MessageModel tarModel = allMsgs.FirstOrDefault(v => v.KeyID.Equals(targetMsgKeyID) || v.SentTimestamp == targetMsgTs);
                                    if (tarModel != null)
                                    {
                                        if (tarModel.MessageDeleted)
                                        {
                                            item.Flag = 1;
                                            item.ResultType = TaskResultTypes.Fail;
                                            Market.Instance.OnReceivedData(actionType, item);
                                            return;
                                        }
                                        item.ResultType = TaskResultTypes.Success;
                                        long min = -1, max = para.TimeStamp1;
                                        if (allMsgs.Count > 0)
                                        {
                                            // Stores the fetched page and records its time range
                                            // with WriteDBMsgChain, so a later call may be served
                                            // from the local store.
                                            ForDBTask.Instance.DBAddOrReplace(new ActionParamer { Models = allMsgs });
                                            min = allMsgs.Min(v => v.SentTimestamp);
                                            max = allMsgs.Max(v => v.SentTimestamp);
                                            MsgTime msgTime = GetMsgTime(allMsgs);
                                            WriteDBMsgChain(para, msgTime, allMsgs);
                                        }
                                        // Merges failed messages of the chat within the fetched
                                        // range, then keeps them in ascending time order from the
                                        // target on. Example: with fetched times 100, 200 and 300
                                        // and a target at 200, the result holds 200 and 300 plus
                                        // any merged failed messages at 200 or later.
                                        List<MessageModel> temp = CombineFailedMessags(para.Str0, allMsgs, min, max);
                                        temp = temp.OrderBy(v => v.SentTimestamp).Where(v => v.SentTimestamp >= targetMsgTs).ToList();
                                        item.Data = temp;
                                        Market.Instance.OnReceivedData(actionType, item);
                                    }
                                    else
                                    {
                                        // The target is not in the server page, so item is
                                        // reported unchanged as Fail.
                                        Market.Instance.OnReceivedData(actionType, item);
                                    }
                                }
                                else
                                {
                                    Market.Instance.OnReceivedData(actionType, item);
                                }
                            }
                            catch (Exception ex)
                            {
                                // The callback runs outside the outer try, so its errors are
                                // caught here and still answered with a failure.
                                LogHelper.Error("GotoMessage error:", ex);
                                Market.Instance.OnReceivedData(actionType, item);
                            }
                        };
                        // The caller's para is modified and reused as the network request,
                        // carrying the page size, the flag and the callback.
                        para.Int0 = firstCount;
                        para.BoolValue0 = true;
                        para.SuccessCallback = successCallback;
                        NetMarket.Instance.Work(NetActionTypes.GotoMessage, para);
                    }
                }
                catch (Exception)
                {
                    item.ResultType = TaskResultTypes.Fail;
                    Market.Instance.OnReceivedData(actionType, item);
                }
            });
            // Returns at once; the result arrives through OnReceivedData.
            return null;
        }

        /// <summary>
        /// Runs synchronously. It builds a local system message announcing that a group call has
        /// started, using icon, alias and timestamp_nano from Dic0, and formats the text from
        /// Resources.StartGroupCall with Str1. The message is passed to MessageReceived before it
        /// is added to the database.
        /// </summary>
        private object GroupAVStart(ActionParamer para)
        {
            JObject metadata = new JObject { { "type", "Start_group_call" } };
            // The same timestamp_nano value fills both the message and sender timestamps; buid
            // falls back to an empty string when Str0 is null.
            JObject modelContent = new JObject {{"icon",para.Dic0["icon"]?.ToString()},
                                                {"alias",para.Dic0["alias"]?.ToString()},
                                                {"sent",true},
                                                {"buddy_alias","Group chat"},
                                                {"timestamp_nano",(double)para.Dic0["timestamp_nano"]},
                                                {"sender_timestamp_nano",(double)para.Dic0["timestamp_nano"]},
                                                {"buid",para.Str0??""},
                                                {"msg",string.Format(Resources.StartGroupCall,para.Str1)},
                                                {"metadata",metadata},
                                                { "message_type", "received" }};
            SystemMessage model = new SystemMessage(MessageOrigin.Local);
            model.PopulateFromEdata(modelContent, ZALDATO.Instance.User, false);
            // Marked acked because the message is created locally rather than sent to the server.
            model.Acked = true;
            Instance.MessageReceived(model, true, false);
            DBMarket.Instance.Execute(DBActionTypes.Add, new ActionParamer { Target = model });
            return null;
        }

        /// <summary>
        /// Reads file messages from the local store on a background thread and passes the converted
        /// list to para.ActionByObject. When the query fails or returns no list, no callback is
        /// invoked.
        /// </summary>
        private object GetLocalFileMessages(ActionTypes actionType,ActionParamer para)
        {
            Async(() =>
            {
                LogHelper.Info(string.Format("[GetLocalFileMessages request]chat-{0},timestamp-{1}", para.Str0, para.TimeStamp0), "GetLocalFileMessages");
                TaskResult item = new TaskResult();
                item.ResultType = TaskResultTypes.Fail;
                item.AsyncKey = para.AsyncKey;
                TaskResult res = DBMarket.Instance.Execute(actionType, para);
                if (res.ResultType == TaskResultTypes.Success)
                {
                    List<MessageModel> dbMessages = res.Data as List<MessageModel>;
                    if (dbMessages != null)
                    {
                        LogHelper.Info(string.Format("[GetLocalFileMessages response]message count:{0}", dbMessages.Count), "GetLocalFileMessages");
                        List<MessageModel> allMsgs = ConvertFromDB(dbMessages);
                        para.ActionByObject?.Invoke(allMsgs);
                    }
                }
            });
            return null;
        }

        /// <summary>
        /// Sends the request directly, without Async. The reply must be an object whose status is
        /// "success" and that holds result.msgs. Messages are converted without filtering deleted
        /// ones and sorted newest first by TimestampNano. Every path invokes ActionByTaskResult,
        /// with Fail unless a msgs array was found.
        /// </summary>
        private object GetMediaMsgs(ActionTypes actionType, ActionParamer para)
        {
            TaskResult item = new TaskResult {ResultType = TaskResultTypes.Fail};
            var resultCallback = para.ActionByTaskResult;
            Action<JToken> success = (response) =>
            {
                JObject obj = response as JObject;
                if (obj != null && obj.Value<string>("status") == "success")
                {
                    JObject result = obj.Value<JObject>("result");
                    if (result != null)
                    {
                        // Stays -1 when the reply has no next_cursor; the value is returned to the
                        // caller in item.TimeStamp.
                        long nextCursor = -1;
                        if (result.TryGetValue("next_cursor",out JToken nextIdToken)) {
                            nextCursor = nextIdToken.Value<long>();
                        }
                        JArray msgs = result.Value<JArray>("msgs");
                        if (msgs != null)
                        {
                            List <MessageModel> allMsgs = new List<MessageModel>();
                            foreach (JObject msgObj in msgs.Children<JObject>())
                            {
                                MessageModel model = MessageConvert.CreateFromJObject(msgObj, MessageOrigin.NetworkIn, msgObj["is_sent"].Value<bool>() ? MessageType.Sent : MessageType.Received);
                                SetOwner(model);
                                SetLocalData(model);
                                allMsgs.Add(model);
                            }
                            allMsgs = allMsgs.OrderByDescending(v => v.TimestampNano).ToList();
                            item.ResultType = TaskResultTypes.Success;
                            item.Models = allMsgs;
                            item.TimeStamp = nextCursor;
                            resultCallback?.Invoke(item);
                            return;
                        }
                    }
                }
                resultCallback?.Invoke(item);
            };
            para.SuccessCallback = success;
            NetMarket.Instance.Work(NetActionTypes.GetMediaMsgs,para);
            return null;
        }

        /// <summary>
        /// Fetches a chat's messages from the server on a background thread. When BoolValue0 is
        /// set, the messages are stored, merged with failed messages and reported through Market.
        /// Otherwise the chat's LastMsg is only updated, and nothing is reported.
        /// </summary>
        private object SyncAssistantIM(ActionTypes actionType, ActionParamer para)
        {
            Async(() =>
            {
                TaskResult res = new TaskResult();
                res.ResultType = TaskResultTypes.Fail;
                res.AsyncKey = para.Str0;
                Action<JToken> successCallback = (response) =>
                {
                    List<MessageModel> allMsgs = new List<MessageModel>();
                    JObject obj = response as JObject;
                    if (obj != null)
                    {
                        if (obj.Value<string>("status") == "success")
                        {
                            // Success is set by the status field alone, even when the result array
                            // is missing and the list stays empty.
                            res.ResultType = TaskResultTypes.Success;
                            JArray results = obj.Value<JArray>("result");
                            if (results != null)
                            {
                                for (int i = 0; i < results.Count; i++)
                                {
                                    JObject tmp = results[i] as JObject;
                                    MessageModel model = MessageConvert.CreateFromJObject(tmp, MessageOrigin.NetworkIn, tmp["is_sent"].Value<bool>() ? MessageType.Sent : MessageType.Received);
                                    if (!model.SysDeleteMessage)
                                    {
                                        model.Acked = true;
                                        SetOwner(model);
                                        SetLocalData(model);
                                        allMsgs.Add(model);
                                    }
                                }
                            }
                            else
                            {
                                LogHelper.Info(String.Format("[SyncAssistantIM success]{0}", response), "SyncAssistantIM");
                            }
                        }
                        else
                        {
                            LogHelper.Error(String.Format("[SyncAssistantIM error]{0}", response));
                        }
                    }
                    else
                    {
                        LogHelper.Error(String.Format("[SyncAssistantIM error]{0}",response));
                    }
                    if (para.BoolValue0)
                    {
                        // The upper bound long.MaxValue lets CombineFailedMessags include every
                        // failed message from the earliest fetched one onward; with no messages
                        // the lower bound is -1.
                        long min = -1, max = long.MaxValue;
                        if (allMsgs.Count > 0)
                        {
                            ForDBTask.Instance.DBAddOrReplace(new ActionParamer { Models = allMsgs });
                            min = allMsgs.Min(v => v.SentTimestamp);
                            MsgTime msgTime = GetMsgTime(allMsgs);
                            WriteDBMsgChain(para, msgTime, allMsgs);
                        }
                        else
                        {
                            // An empty reply clears the cached last message of the chat in
                            // ChaterHashPool.
                            ChaterModel model = ChaterHashPool.GetModel(para.Str0);
                            if (model != null)
                            {
                                model.LastMsg = null;
                            }
                        }
                        List<MessageModel> temp = CombineFailedMessags(para.Str0,allMsgs,min,max);
                        res.Data = temp;
                        res.PullValid = true;
                        if (temp.Count == 0)
                        {
                            // BoolValue0 on the result tells the receiver that the merged list is
                            // empty.
                            res.BoolValue0 = true;
                        }
                        Market.Instance.OnReceivedData(actionType, res);
                    }
                    else
                    {
                        if (allMsgs.Count > 0)
                        {
                            // The newest message by TimestampNano becomes the chat's LastMsg; in
                            // this branch the messages are not stored in the database.
                            MessageModel model = allMsgs.OrderByDescending(v => v.TimestampNano).FirstOrDefault();
                            ChaterModel chaterModel = ChaterHashPool.GetModel(para.Str0);
                            if (chaterModel != null)
                            {
                                chaterModel.LastMsg = model;
                            } 
                        }
                        else if(para.TimeStamp0 <=0 && !ApplicationSettings.Instance.HasCreateFileTransfer)
                        {
                            FileHelperWelcome();
                            // Set after FileHelperWelcome returns, so an exception there leaves
                            // the flag false and the step can run again.
                            ApplicationSettings.Instance.HasCreateFileTransfer = true;
                        }
                    }
                };
                para.SuccessCallback = successCallback;
                NetMarket.Instance.Work(NetActionTypes.SyncAssistantIM, para);
            });
            return null;
        }

        /// <summary>
        /// Clears the history on the server first; local rows are deleted only in the success
        /// callback, so a failed request leaves local data in place. The empty result is reported
        /// before the MessageModel table is cleared, and Str0 is overwritten with the table's type
        /// name for that delete.
        /// </summary>
        private object ClearHistory(ActionTypes actionType, ActionParamer para)
        {
            Action<JToken> successCallback = o => {
                Market.Instance.OnReceivedData(ActionTypes.ClearHistory, new TaskResult { });
                para.Str0 = typeof(MessageModel).ToString();
                DBMarket.Instance.Execute(DBActionTypes.DeleteTableData, para);
            };
            para.SuccessCallback = successCallback;
            NetMarket.Instance.Work(NetActionTypes.ClearChatHistory, para);
            return null;
        }
    }
}
