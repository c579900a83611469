/*
 * Implements message actions: deleting, sharing, sending, resending and loading conversation
 * history. Most actions either pass the ActionParamer straight to NetMarket, or first attach a
 * SuccessCallback and then call NetMarket, so database writes through DBMarket and notifications
 * through Market.Instance.OnReceivedData happen only after the network call succeeds. The loading
 * actions run inside Async. They read the local database first and pull from the network only when
 * the user is online and the local data is not judged valid. Shared state includes the
 * unackedMessages map, which pairs unsent messages with their ack actions, and ChaterHashPool.
 */
using Zaldato.ChannelNetwork;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.DataCore;
using Zaldato.DataCore.Internal;
using Zaldato.DataModel;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Zaldato.DB.Common;
using Zaldato.Language;
using Zaldato.Language.Properties;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;

namespace Zaldato.DataCore.Tasks
{
    /// <summary>
    /// 消息相关任务
    /// </summary>
    internal sealed partial class ForMessagesTask : BaseTask
    {
        #region Action

        /// <summary>
        /// Runs the network ObjectsDeleted request and does all local work in its success callback.
        /// The method itself returns null at once, so callers get no result from it.
        /// </summary>
        private object ObjectsDeleted(ActionTypes actionType, ActionParamer para)
        {
            Action<JToken> callback = o =>
            {
                // The dispatcher ack is invoked first, before the database lookup, so it fires
                // even when the lookup later fails or returns nothing.
                para.onDispatcherAckCallback?.Invoke();
                // Str1 is wrapped in single quotes before it reaches the list query, so a Str1 of
                // abc is passed on as 'abc'. Str0 is passed through unchanged.
                var res = DBMarket.Instance.Execute(ActionTypes.ActionType_MessagesGetListWithQuery, new ActionParamer { Str0 = para.Str0, Str1 = "'" + para.Str1 + "'" });
                if (res.ResultType == TaskResultTypes.Success)
                {
                    List<MessageModel> m = res.Data as List<MessageModel>;

                    if (m != null)
                    {
                        // The matched messages are split by IsMyMessage. Each side is then handled
                        // differently, and an empty side is skipped.
                        List<MessageModel> mine = m.Where(v => v.IsMyMessage).ToList();
                        List<MessageModel> notMine = m.Where(v => !v.IsMyMessage).ToList();
                        if (mine.Count > 0)
                        {
                            // Each own message is flagged MessageDeleted. A ClearModelHistory
                            // network call is issued for it with its conversation, its nanosecond
                            // timestamp and the NoSupportTip text.
                            foreach (var item in mine)
                            {
                                item.MessageDeleted = true;
                                NetMarket.Instance.Work(NetActionTypes.NetActionType_ClearModelHistory,
                                    new ActionParamer { Str0 = item.ConvBuid, Str1 = Resources.NoSupportTip, TimeStamp0 = item.TimestampNano, Target = item });
                            }

                            // One MessageDeleted notification carries the whole list of own
                            // messages, and one batch Update then persists the flag for all of
                            // them.
                            Market.Instance.OnReceivedData(ActionTypes.MessageDeleted, new TaskResult { Data = mine });

                            DBMarket.Instance.Execute(DBActionTypes.Update, new ActionParamer { Models = mine });
                        }

                        if (notMine.Count > 0)
                        {
                            // Other people's messages go through DeleteChatHistory. BoolValue0 is
                            // left false on the new parameter, so each one takes the branch that
                            // marks it deleted and notifies. A photo or video message that has an
                            // ObjectId also triggers a further ObjectsDeleted network call.
                            foreach (var item in notMine)
                            {
                                DeleteChatHistory(ActionTypes.ActionType_ClearChatHistory, new ActionParamer { Str0 = item.ConvBuid, Target = item });
                            }
                        }
                    }
                }
            };
            para.SuccessCallback = callback;
            NetMarket.Instance.Work(NetActionTypes.NetActionType_ObjectsDeleted, para);
            return null;
        }

        /// <summary>
        /// Str0 is the share destination and Target must be a MessageModel. Any other Target, or a
        /// content type not listed below, does nothing. The method returns null either way.
        /// </summary>
        private object ShareMessage(ActionTypes actionType, ActionParamer para)
        {
            MessageModel msg = para.Target as MessageModel;
            if (msg != null)
            {
                switch (msg.MessageContentType)
                {
                    // Text and MessageReply messages both share only their plain Msg text.
                    case MessageContentType.Text:
                    case MessageContentType.MessageReply:
                        ShareText(para.Str0, msg.Msg);
                        break;
                    case MessageContentType.Sticker:
                        // Each remaining case casts with as, so a model whose runtime type does
                        // not match its MessageContentType reaches the share helper as null.
                        ShareSticker(para.Str0, msg as StickerMessage);
                        break;
                    case MessageContentType.Video:
                        ShareVideo(para.Str0, msg as VideoMessage);
                        break;
                    case MessageContentType.Photo:
                        SharePhoto(para.Str0, msg as PhotoMessage);
                        break;
                    case MessageContentType.File:
                        ShareFile(para.Str0, msg as FileMessage);
                        break;
                    case MessageContentType.ObjectReply:
                        ShareObjectReply(para.Str0, msg as ObjectReplyMessage);
                        break;
                    case MessageContentType.Audio:
                        ShareAudio(para.Str0, msg as AudioMessage);
                        break;
                    case MessageContentType.Gif:
                        ShareGif(para.Str0, msg as GifMessage);
                        break;
                    case MessageContentType.NewSticker:
                        ShareNewSticker(para.Str0, msg as NewStikcerMessage);
                        break;
                }
            }
            return null;
        }

        /// <summary>
        /// Deletes a single message when Target is a MessageModel; otherwise it clears the whole
        /// conversation named by Str0. The result starts as Fail with AsyncKey Str0, and no path
        /// here changes ResultType. Every completion is reported to Market using the incoming
        /// actionType, except the non-onlyme path, which reports MessageDeleted.
        /// </summary>
        private object DeleteChatHistory(ActionTypes actionType, ActionParamer para)
        {
            bool onlyme = para.BoolValue0;
            TaskResult re = new TaskResult { AsyncKey = para.Str0, ResultType = TaskResultTypes.Fail };
            BaseModel m = para.Target;
            MessageModel msg = m as MessageModel;
            if (msg != null)
            {
                re.Model = msg;
                // A negative TimestampNano takes a purely local path. The row is deleted and the
                // result reported, with no network call.
                if (msg.TimestampNano < 0)
                {
                    DBMarket.Instance.Execute(DBActionTypes.Delete, new ActionParamer { Target = msg });
                    Market.Instance.OnReceivedData(actionType, re);
                    return null;
                }
                else
                {
                    // When BoolValue0 is false, the message is kept but flagged MessageDeleted and
                    // updated in the database. Listeners get MessageDeleted with the message as
                    // Data, and the server is asked to clear the model history at that timestamp.
                    if (!onlyme)
                    {
                        msg.MessageDeleted = true;
                        re.Data = msg;
                        DBMarket.Instance.Execute(DBActionTypes.Update, new ActionParamer { Target = msg });
                        Market.Instance.OnReceivedData(ActionTypes.MessageDeleted, re);
                        NetMarket.Instance.Work(NetActionTypes.NetActionType_ClearModelHistory, new ActionParamer { Str0 = msg.ConvBuid, Str1 = Resources.NoSupportTip, TimeStamp0 = msg.TimestampNano, Target = msg });
                        // Only photo and video messages that have a non-empty ObjectId also send a
                        // network ObjectsDeleted request for that object.
                        if ((msg.MessageContentType == MessageContentType.Photo || msg.MessageContentType == MessageContentType.Video) && !String.IsNullOrEmpty(msg.ObjectId))
                        {
                            NetMarket.Instance.Work(NetActionTypes.NetActionType_ObjectsDeleted, new ActionParamer { Str0 = msg.ConvBuid , Str1 = msg.ObjectId});
                        }
                    }
                    else
                    {
                        // When BoolValue0 is true, the local delete waits for the network
                        // ClearChatHistory call to succeed. Every branch inside the callback ends
                        // with the same database Delete and report.
                        Action<JToken> callback = result =>
                        {
                            if (msg.MessageContentType == MessageContentType.File)
                            {
                                DBMarket.Instance.Execute(DBActionTypes.Delete, new ActionParamer { Target = msg });
                                Market.Instance.OnReceivedData(actionType, re);
                                return;
                            }   
                            string objectId = string.Empty;
                            if (msg.MessageContentType == MessageContentType.Photo ||
                                            msg.MessageContentType == MessageContentType.Video ||
                                            msg.MessageContentType == MessageContentType.Audio)
                            {
                                objectId = msg.ObjectId;
                            }     
                            if (String.IsNullOrEmpty(objectId))
                            {
                                DBMarket.Instance.Execute(DBActionTypes.Delete, new ActionParamer { Target = msg });
                                Market.Instance.OnReceivedData(actionType, re);      
                                return;
                            }
                            DBMarket.Instance.Execute(DBActionTypes.Delete, new ActionParamer { Target = msg });
                            Market.Instance.OnReceivedData(actionType, re);
                        };
                        para.SuccessCallback = callback;
                        // Both range bounds are set to the message's own timestamp, which limits
                        // the clear to that one point in time. BoolValue1 is set to true only on
                        // this single-message request.
                        para.TimeStamp0 = para.TimeStamp1 = msg.TimestampNano;
                        para.BoolValue1 = true;
                        NetMarket.Instance.Work(NetActionTypes.ClearChatHistory, para);
                    }
                }
            }
            else
            {
                // The conversation-wide clear reports first and then resets the chat summary
                // through ClearHistoryCallback, both only after the network call succeeds.
                Action<JToken> callback = result =>
                {
                    Market.Instance.OnReceivedData(actionType, re);
                    ClearHistoryCallback(para.Str0);
                };
                para.SuccessCallback = callback;
                // The range bounds are -1 here, whereas the single-message path uses the message
                // timestamp for both bounds.
                para.TimeStamp0 = para.TimeStamp1 = -1;
                NetMarket.Instance.Work(NetActionTypes.ClearChatHistory, para);
            }
            return null;
        }

        /// <summary>
        /// Resets the cached chat entry's unread count and last-message fields, clears its stored
        /// history, and saves the updated entry. If the key is not in ChaterHashPool, nothing
        /// happens, including the history clear.
        /// </summary>
        private void ClearHistoryCallback(string chaterKeyId)
        {
            ChaterModel chaterM = ChaterHashPool.GetModel(chaterKeyId);
            if (chaterM != null)
            {
                chaterM.UnreadMessagesCount = 0;
                chaterM.LastMessageContent = string.Empty;
                chaterM.LastMessageShowIconType = string.Empty;
                chaterM.LastMsg = null;
                DBMarket.Instance.Execute(ActionTypes.ActionType_ClearChatHistory, new ActionParamer { Str0 = chaterKeyId });
                ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Target = chaterM });
            }
        }

        /// <summary>
        /// Pure pass-through: the parameter goes unchanged to the network layer and nothing is
        /// reported back.
        /// </summary>
        private object SendTypingState(ActionTypes actionType, ActionParamer para)
        {
            NetMarket.Instance.Work(NetActionTypes.SendTypingState, para);
            return null;
        }

        /// <summary>
        /// Resends every message still waiting for an ack. Each message is removed from the
        /// database and from unackedMessages, reported as ActionType_SendMessage, and then sent
        /// again with its original ack action.
        /// </summary>
        private object ReSendUnackedMessages(ActionTypes actionType, ActionParamer para)
        {
            // The keys are copied into a list first, so entries can be removed with TryRemove
            // inside the loop without changing what is being iterated.
            List<MessageModel> unacked = unackedMessages.Keys.ToList<MessageModel>();
            for (int i = 0; i < unacked.Count; i++)
            {
                MessageModel m = unacked[i];
                Action action = unackedMessages[m];
                DBMarket.Instance.Execute(DBActionTypes.Delete, new ActionParamer { Target = m });
                Market.Instance.OnReceivedData(ActionTypes.ActionType_SendMessage, new TaskResult { Data = m });
                Action removed;
                unackedMessages.TryRemove(m, out removed);

                // The resend is rebuilt from Edata's msg and imdata values and is always typed
                // Text, whatever the original message was. A message whose Edata is null would
                // throw here.
                JObject edata = m.Edata;
                MsgSendModel model = new MsgSendModel
                {
                    Content = edata.Value<string>("msg"),
                    Imdata = edata.Value<JObject>("imdata"),
                    Buid = m.ConvBuid,
                    SendMessageType = MessageContentType.Text
                };

                // The stored ack action becomes onDispatcherAckCallback of the new send, so the
                // original waiter is still notified by the resend.
                ActionParamer p = new ActionParamer { SendModel = model, onDispatcherAckCallback = action};

                SendNormalMessage(p, false,true);
            }
            return null;
        }

        /// <summary>
        /// Routes a send by SendModel.SendMessageType. Types not matched below are sent as normal
        /// text.
        /// </summary>
        private object MessageSend(ActionTypes actionType, ActionParamer para)
        {
            switch (para.SendModel.SendMessageType)
            {
                case MessageContentType.Text:
                    return SendNormalMessage(para, false, false);
                case MessageContentType.Photo:
                    // A conversation that IsFileHelper recognises always uses the _Nerv sender for
                    // photos, audio and video, whatever the AB settings are.
                    if (IsFileHelper(para.SendModel.Buid))
                    {
                        return SendPhotoMessage_Nerv(para);
                    }
                    else
                    {
                        LogHelper.Info($"SendPhotoMessage: ZaldatoWindowUploadPhotoUseNerv={ABSettingData.ZaldatoWindowUploadPhotoUseNerv}, FileSize={para.SendModel.FileInfo.FileSize}");
                    if (ABSettingData.ZaldatoWindowUploadPhotoUseNerv)
                    {
                        // The threshold is multiplied by 1024 before comparing. With a threshold
                        // of 500 the limit is 512000, so a FileSize of 600000 takes the batch
                        // route and a FileSize of 400000 takes SendPhotoMessage.
                        if (para.SendModel.FileInfo.FileSize <= ABSettingData.PhotoUseNervSizeThreshold * 1024)
                        {
                                LogHelper.Info($"SendPhotoMessage by pixel");
                                return SendPhotoMessage(para);
                        } else {
                                LogHelper.Info($"SendPhotoMessage by nerv batch");
                                return SendPhotoMessage_NervBatch(para);
                        }
                    }
                    else
                    {
                            LogHelper.Info($"SendPhotoMessage by pixel");
                            return SendPhotoMessage(para);
                    }
                    }
                    
                case MessageContentType.Audio:
                    if (IsFileHelper(para.SendModel.Buid))
                    {
                        return SendAudioMessage_Nerv(para);
                    }
                    else
                    {
                        return SendAudioMessage(para);
                    }

                case MessageContentType.Video:
                    if (IsFileHelper(para.SendModel.Buid))
                    {
                        return SendVideoMessage_Nerv(para);
                    }
                    else
                    {
                        LogHelper.Info($"SendVideMessage: ZaldatoWindowUploadVideoUseNerv={ABSettingData.ZaldatoWindowUploadVideoUseNerv}");

                        // Unlike photos, video routing ignores file size and depends only on the
                        // AB flag.
                        if (ABSettingData.ZaldatoWindowUploadVideoUseNerv)
                        {
                            LogHelper.Info($"SendVideMessage by nerv batch");
                            return SendVideoMessage_NervBatch(para);
                        }
                        else
                        {
                            LogHelper.Info($"SendVideMessage by pixel");
                            return SendVideoMessage(para);
                        }
                    }
                case MessageContentType.File:
                    // File messages always go through SendFileMessage_Nerv, with no IsFileHelper
                    // or AB check.
                    return SendFileMessage_Nerv(para);
                case MessageContentType.Gif:
                    return SendGifMessage(para);
                default:
                    return SendNormalMessage(para, false, false);
            }
        }

        private object OpenChat(ActionTypes actionType, ActionParamer para)
        {
            NetMarket.Instance.Work(NetActionTypes.OpenChat, para);
            return null;
        }

        /// <summary>
        /// Loads a page of conversation history in the background and returns null right away; the
        /// result arrives later through Market.
        /// </summary>
        private object GetConversation(ActionTypes actionType, ActionParamer para)
        {
            Async(() =>
            {
                TaskResult re = new TaskResult { ResultType = TaskResultTypes.Fail, AsyncKey = para.Str0 };
                try
                {
                    LogHelper.Info($"GetConversation request:chat-{para.Str0},startime-{para.TimeStamp0},endtime-{para.TimeStamp1}");
                    bool pullValid = false;
                    // The database is queried with the caller's own actionType and parameters.
                    // Str0 is the chat and TimeStamp0/TimeStamp1 are the range, as the log line
                    // shows.
                    var res = DBMarket.Instance.Execute(actionType, para);
                    if (res.ResultType == TaskResultTypes.Success)
                    {
                        List<MessageModel> m = res.Data as List<MessageModel>;
                        if (m != null)
                        {
                            re.Data = ConvertFromDB(m);
                            re.ResultType = TaskResultTypes.Success;

                            // Local data is accepted as complete only when CheckDBMsgInChain
                            // confirms it for this request. Otherwise the network is asked, even
                            // if the database returned rows.
                            if (CheckDBMsgInChain(para, re))
                            {
                                pullValid = true;
                            }
                        }
                    }
                    // When the user is offline, whatever the database gave is reported, because a
                    // network pull is not attempted.
                    if (ZALDATO.Instance.User.State != (int)UserState.Online)
                    {
                        pullValid = true;
                    }
                    re.PullValid = pullValid;
                    if (pullValid)
                    {
                        Market.Instance.OnReceivedData(actionType, re);
                        return;
                    }

                    #region get from net
                    // On this path nothing is reported here; GetNetConversation reports once the
                    // network request finishes.
                    GetNetConversation(actionType, para);
                    #endregion
                }
                catch (Exception ex)
                {
                    // On an exception, Fail is reported with PullValid true and the request's
                    // start timestamp, which tells the listener not to wait for a network result.
                    LogHelper.Error("GetConversation error:", ex);
                    re.ResultType = TaskResultTypes.Fail;
                    re.TimeStamp = para.TimeStamp0;
                    re.PullValid = true;
                    Market.Instance.OnReceivedData(actionType, re);
                }
            });
            return null;
        }

        /// <summary>
        /// Asks the server for history and, on success, converts the JSON array into messages.
        /// Recalled messages are filtered out, the rest are saved and merged with local failed
        /// sends, and the result is reported.
        /// </summary>
        private void GetNetConversation(ActionTypes actionType, ActionParamer para)
        {
            TaskResult res = new TaskResult { ResultType = TaskResultTypes.Fail, AsyncKey = para.Str0 };
            Action<JToken> success = response =>
            {
                try
                {
                    JArray arrayResponse = response as JArray;
                    if (arrayResponse != null)
                    {
                        List<MessageModel> messages = new List<MessageModel>();
                        List<MessageModel> recallMsgs = new List<MessageModel>();
                        for (int i = 0; i < arrayResponse.Count; i++)
                        {
                            JObject jObject = (JObject)arrayResponse[i];
                            // The is_sent flag of each entry decides whether it is built as a Sent
                            // or a Received message.
                            MessageModel msg = MessageConvert.CreateFromJObject(jObject, MessageOrigin.Database, jObject.Value<bool>("is_sent") ? MessageType.Sent : MessageType.Received);
                            // Messages flagged SysDeleteMessage are kept apart and not stored.
                            // Each other message is marked Acked, given its owner and local data,
                            // and passed to StepReceiveIM.
                            if (msg.SysDeleteMessage)
                            {
                                recallMsgs.Add(msg);
                                continue;
                            }
                            msg.Acked = true;
                            SetOwner(msg);
                            SetLocalData(msg);
                            messages.Add(msg);
                            StepReceiveIM(msg, false, false, true);
                        }
                        // If recalls were found and Int0 is not -1, fetching continues through
                        // RecursionMessages instead of reporting now. That call gets the recall
                        // count and the messages already collected.
                        if (recallMsgs.Count > 0 && para.Int0 != -1)
                        {
                            // The continuation point is the earliest TimestampNano across both
                            // lists. For messages at 100 and 200 and a recall at 150 it is 100;
                            // with no normal messages, long.MaxValue drops out and the result is
                            // 150.
                            long sentTime = Math.Min(messages.Count > 0 ? messages.Min(v => v.TimestampNano) : long.MaxValue, recallMsgs.Min(v => v.TimestampNano));
                            RecursionMessages(actionType, para.Str0, sentTime, recallMsgs.Count, messages, para.Int0);
                            return;
                        }

                        res.ResultType = TaskResultTypes.Success;

                        // When no messages came back, the range passed to CombineFailedMessags is
                        // -1 up to the requested TimeStamp1. Otherwise it spans the returned
                        // SentTimestamp values.
                        long startTime = -1;
                        long endTime = para.TimeStamp1;
                        if (messages.Count > 0)
                        {
                            ForDBTask.Instance.DBAddOrReplace(new ActionParamer { Models = messages });
                            startTime = messages.Min(v => v.SentTimestamp);
                            endTime = messages.Max(v => v.SentTimestamp);

                            MsgTime mt = GetMsgTime(messages);
                            // The fetched range is recorded by WriteDBMsgChain, which
                            // CheckDBMsgInChain in GetConversation consults on a later request.
                            WriteDBMsgChain(para, mt, messages);
                        }
                        List<MessageModel> merged = CombineFailedMessags(para.Str0, messages, startTime, endTime);
                        res.Data = merged;
                        res.PullValid = true;
                        // BoolValue0 is set when the merged list holds fewer than Int0 - 1
                        // messages. With Int0 20 and 15 merged messages it becomes true; with 19
                        // it stays false.
                        if (merged.Count < para.Int0 - 1)
                        {
                            res.BoolValue0 = true;
                        }
                        Market.Instance.OnReceivedData(actionType, res);
                    }
                    else
                    {
                        // A response that is not a JSON array is logged and reported with the
                        // initial Fail result.
                        LogHelper.Error("Sync recent arrayResponse is null, response: " + response.ToString());
                        Market.Instance.OnReceivedData(actionType, res);
                    }
                }
                catch (Exception ex)
                {
                    // An exception inside the callback is only logged, and Market gets no result
                    // for this request.
                    LogHelper.Error("GetNetConversation error:", ex);
                }
            };
            para.SuccessCallback = success;
            NetMarket.Instance.Work(NetActionTypes.GetConversation, para);
        }

        /// <summary>
        /// Loads the latest messages for chat Str0. The page size is forced to 10 and the upper
        /// bound to long.MaxValue, so the caller's values for these two fields are replaced.
        /// </summary>
        private object GetRecentMessags(ActionTypes actionType, ActionParamer para)
        {
            Async(() =>
            {
                TaskResult res = new TaskResult { ResultType = TaskResultTypes.Fail, AsyncKey = para.Str0 };
                try
                {
                    bool pullValid = false;
                    para.Int0 = 10;
                    para.TimeStamp1 = long.MaxValue;
                    var result = DBMarket.Instance.Execute(actionType, para);
                    if (result.ResultType == TaskResultTypes.Success)
                    {
                        var data = result.Data as List<MessageModel>;
                        if (data != null)
                        {
                            res.Data = ConvertFromDB(data);
                            res.ResultType = TaskResultTypes.Success;
                        }
                    }
                    // Unlike GetConversation, no chain check is made. When online, the network is
                    // always asked after the database result is built.
                    if (ZALDATO.Instance.User.State != (int)UserState.Online)
                    {
                        pullValid = true;
                    }
                    res.PullValid = pullValid;
                    if (pullValid)
                    {
                        Market.Instance.OnReceivedData(actionType, res);
                        return;
                    }
                    // For conversations that IsFileHelper recognises, the load goes through
                    // SyncAssistantIM starting at -1 with BoolValue0 set, instead of the normal
                    // recent-message request.
                    if (IsFileHelper(para.Str0))
                    {
                        para.TimeStamp0 = -1;
                        para.BoolValue0 = true;
                        SyncAssistantIM(ActionTypes.ActionType_LogFileBegin, para);
                    }
                    else
                    {
                        GetNetRecentMessags(actionType, para);
                    }
                }
                catch (Exception ex)
                {
                    // On failure, Fail is reported with PullValid true, so listeners stop waiting.
                    LogHelper.Error("GetRecentMessags error:", ex);
                    res.ResultType = TaskResultTypes.Fail;
                    res.PullValid = true;
                    Market.Instance.OnReceivedData(actionType, res);
                }
            });
            return null;
        }
        #endregion
    }
}
