/*
 * Pulls chat history from the network, merges it with what the local database already holds,
 * stores it, and reports the result to Market.Instance.OnReceivedData. It also fetches a chat's
 * newest message, rebuilds display messages from stored rows, and stamps send-trace steps on
 * report modules. Each JSON item is converted by MessageConvert. Items flagged SysDeleteMessage
 * are set aside. Every other item is marked acked and enriched by SetOwner and then SetLocalData.
 * When flagged items appear, RecursionMessages keeps requesting earlier pages into one shared list
 * until NeedRecursion says stop. The collected messages are saved through ForDBTask and
 * WriteDBMsgChain, and CombineFailedMessags adds locally failed messages from the same time range
 * before reporting.
 */
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using Zaldato.ChannelNetwork;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.DataCore.Internal;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Zaldato.DB.Common;
using Zaldato.Language.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldato.DataCore.Tasks
{
    internal sealed partial class ForMessagesTask : BaseTask
    {
        /// <summary>
        /// Requests the recent messages of chat para.Str0 and does all processing in the success
        /// callback. A non-array reply is reported as Fail. A reply holding flagged items is handed
        /// to RecursionMessages, which reports in its place. Any other array is reported as
        /// Success.
        /// </summary>
        private void GetNetRecentMessags(ActionTypes actionType, ActionParamer para)
        {
            // Starts as Fail so the non-array branch reports a failure; it becomes Success only
            // after a page arrives with no flagged items.
            var res = new TaskResult { ResultType = TaskResultTypes.Fail, AsyncKey = para.Str0 };

            Action<JToken> success = response =>
            {
                var imResponse = response as JArray;

                var imMsgs = new List<MessageModel>();
                var deleteMsg = new List<MessageModel>();
                if (imResponse != null)
                {
                    for (int i = 0; i < imResponse.Count; i++)
                    {
                        var item = (JObject)imResponse[i];
                        // is_sent decides the message side: true gives MessageType.My, anything
                        // else gives MessageType.Others.
                        bool isSent = item.Value<bool>("is_sent");
                        var im = MessageConvert.CreateFromJObject(item, MessageOrigin.Non, isSent ? MessageType.My : MessageType.Others);

                        // Flagged items skip enrichment and are not stored; only their count and
                        // timestamps are used to decide the next request.
                        if (im.SysDeleteMessage)
                        {
                            deleteMsg.Add(im);
                            continue;
                        }

                        // SetLocalData runs after SetOwner, so a stored IsUnread value overrides
                        // the false that SetOwner sets on fake system messages.
                        im.Acked = true;
                        SetOwner(im);
                        SetLocalData(im);
                        imMsgs.Add(im);
                    }

                    if(deleteMsg.Count > 0)
                    {
                        // Example: kept messages at 500 and 700 with a flagged item at 400 give
                        // 400. With no kept messages, long.MaxValue makes Min pick the flagged
                        // timestamp.
                        var earliestTs = Math.Min(imMsgs.Count > 0 ? imMsgs.Min(v => v.TimestampNano) : long.MaxValue, deleteMsg.Min(v => v.TimestampNano));
                        // Asks for as many earlier messages as there were flagged items and passes
                        // the collected list on so later pages extend it. The value 10 is the
                        // original page size used in the end-of-history test. The return stops
                        // this callback from reporting as well.
                        RecursionMessages(actionType, para.Str0, earliestTs, deleteMsg.Count, imMsgs, 10);
                        return;
                    }

                    res.ResultType = TaskResultTypes.Success;

                    // With no messages, begin -1 and end long.MaxValue let the failed-message
                    // query span every time. Otherwise begin becomes the earliest SentTimestamp
                    // while end stays open.
                    long begin = -1;
                    long end = long.MaxValue;
                    if (imMsgs.Count > 0)
                    {
                        // Messages are stored before the chain is written, using the time span
                        // that GetMsgTime derives from the same list.
                        ForDBTask.Instance.DBAddOrReplace(new ActionParamer { Models = imMsgs });
                        begin = imMsgs.Min(v => v.SentTimestamp);
                        MsgTime timeID = GetMsgTime(imMsgs);
                        WriteDBMsgChain(para, timeID, imMsgs);
                    }
                    else
                    {
                        // An empty page makes the chat reload from the database and clears the
                        // cached LastMsg in ChaterHashPool, so the chat no longer shows a last
                        // message.
                        DBMarket.Instance.Execute(ActionTypes.TryReloadChatListFromDb, new ActionParamer { Str0 = para.Str0, BoolValue0 = true });
                        var model = ChaterHashPool.GetModel(para.Str0);
                        if (model != null)
                        {
                            model.LastMsg = null;
                        }
                    }

                    var retObj = CombineFailedMessags(para.Str0, imMsgs, begin, end);
                    res.Data = retObj;
                    res.PullValid = true;
                    // BoolValue0 is raised only when neither the server nor the local failed
                    // messages produced anything for this chat.
                    if(retObj.Count == 0)
                    {
                        res.BoolValue0 = true;
                    }
                }
                else
                {
                    // The result still goes out below with ResultType Fail and no Data.
                    LogHelper.Error("Sync recent arrayResponse is null, response: " + response);
                }

                Market.Instance.OnReceivedData(actionType, res);
            };

            para.SuccessCallback = success;
            // Only SuccessCallback is set here; paging values such as the count and time bounds
            // come from the caller's para.
            NetMarket.Instance.Work(NetActionTypes.SyncRecentChatMessages, para);
        }

        /// <summary>
        /// 本次拉到的消息并不连续，则需要继续拉（至少拉了2页才会出现这种情况）
        /// </summary>
        /// <param name="imMsgs"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        private bool NeedRecursion(List<MessageModel> imMsgs, long target)
        {
            // Stops only when the page had no flagged items or exactly one at the requested
            // boundary. Example: with target 400, one flagged item at 400 gives false, one at 380
            // gives true, and two flagged items always give true.
            if (imMsgs.Count > 1 || (imMsgs.Count == 1 && imMsgs[0].TimestampNano != target))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fetches pageSize messages before startTime and appends the kept ones to the shared
        /// imMsgs list. It recurses with a new earliest timestamp while NeedRecursion holds. The
        /// deepest call then deduplicates, stores, merges and reports once for the whole chain.
        /// </summary>
        private void RecursionMessages(ActionTypes acType, string chatId, long startTime, int pageSize, List<MessageModel> imMsgs, int originalPageSize)
        {
            var res = new TaskResult { ResultType = TaskResultTypes.Fail, AsyncKey = chatId };

            // para is created before the callback because the closure later reads para.Str0, which
            // is set to chatId below, for CombineFailedMessags and WriteDBMsgChain.
            ActionParamer para = new ActionParamer();
            Action<JToken> success = response =>
            {
                var imResponse = response as JArray;

                // An empty or non-array reply skips parsing and falls through, reporting whatever
                // earlier pages collected as Success.
                if (imResponse != null && imResponse.Count > 0)
                {
                    List<MessageModel> deleteMsg = new List<MessageModel>();
                    for (int i = 0; i < imResponse.Count; i++)
                    {
                        var item = (JObject)imResponse[i];
                        bool isSent = item.Value<bool>("is_sent");
                        var im = MessageConvert.CreateFromJObject(item, MessageOrigin.Non, isSent ? MessageType.My : MessageType.Others);

                        if (im.SysDeleteMessage)
                        {
                            deleteMsg.Add(im);
                            continue;
                        }

                        im.Acked = true;
                        SetOwner(im);
                        SetLocalData(im);
                        // imMsgs is the same list object at every recursion level, so each page
                        // adds to the messages gathered by the calls before it.
                        imMsgs.Add(im);
                    }


                    // Only this page's flagged items are checked against this request's boundary;
                    // kept messages on the page never trigger another request.
                    if (NeedRecursion(deleteMsg, startTime))
                    {
                        var earliestTs = Math.Min(imMsgs.Count > 0 ? imMsgs.Min(v => v.TimestampNano) : long.MaxValue, deleteMsg.Min(v => v.TimestampNano));
                        RecursionMessages(acType, chatId, earliestTs, deleteMsg.Count, imMsgs, originalPageSize);
                        return;
                    }
                }

                if (imMsgs.Count > 0)
                {
                    // Collapses messages that MessageComparer treats as equal before anything is
                    // written, so repeated items are not stored or returned twice.
                    imMsgs = imMsgs.Distinct(new MessageComparer()).ToList();
                }

                res.ResultType = TaskResultTypes.Success;

                long begin = -1;
                // end defaults to the request boundary. With messages present, the failed-message
                // range narrows to their earliest and latest SentTimestamp.
                long end = startTime;
                if (imMsgs.Count > 0)
                {
                    ForDBTask.Instance.DBAddOrReplace(new ActionParamer { Models = imMsgs });
                    begin = imMsgs.Min(v => v.SentTimestamp);
                    end = imMsgs.Max(v => v.SentTimestamp);
                    MsgTime timeID = GetMsgTime(imMsgs);
                    WriteDBMsgChain(para, timeID, imMsgs);
                }

                var retObj = CombineFailedMessags(para.Str0, imMsgs, begin, end);

                res.Data = retObj;
                res.PullValid = true;
                // Example: with originalPageSize 10, BoolValue0 is set when the merged list holds
                // fewer than 9 messages.
                if (retObj.Count < (originalPageSize - 1))
                {
                    res.BoolValue0 = true;
                }

                Market.Instance.OnReceivedData(acType, res);
            };

            para.SuccessCallback = success;
            para.Str0 = chatId;
            para.Int0 = pageSize;
            // The request asks SyncChatBeforeMessages for messages with TimeStamp0 0 and
            // TimeStamp1 at the current boundary.
            para.TimeStamp0 = 0;
            para.TimeStamp1 = startTime;
            para.BoolValue0 = true;
            NetMarket.Instance.Work(NetActionTypes.SyncChatBeforeMessages, para);
        }

        //返回值是拉到的最后一条消息，可能为空
        internal  void GetLastMsgFromNet(string chatKeyId, Action<MessageModel> onBack)
        {
            // Asks for up to 20 recent messages and passes the newest unflagged one to onBack.
            // onBack gets null when every item is flagged or the array is empty. onBack is not
            // called at all when the reply is not an array.
            MessageModel lastMsg = null;
            ActionParamer para = new ActionParamer();
            para.Str0 = chatKeyId;
            para.Int0 = 20;
            para.TimeStamp0 = Int64.MaxValue;
            Action<JToken> success = response =>
            {
                var imResponse = response as JArray;

                if (imResponse != null)
                {
                    for (int i = 0; i < imResponse.Count; i++)
                    {
                        var item = (JObject)imResponse[i];
                        bool isSent = item.Value<bool>("is_sent");
                        var im = MessageConvert.CreateFromJObject(item, MessageOrigin.Non, isSent ? MessageType.My : MessageType.Others);
                        if (im.SysDeleteMessage)
                        {
                            continue;
                        }

                        // An item older than the best so far is skipped and never stored. An item
                        // with an equal TimestampNano replaces the best, so later items win ties.
                        // Each item that becomes the best so far is saved and chained, so several
                        // may be written.
                        if (lastMsg == null || lastMsg.TimestampNano <= im.TimestampNano)
                        {
                            im.Acked = true;
                            SetOwner(im);
                            UpdateContactFromMesssage(im);
                            DBMarket.Instance.Execute(DB.Common.DBActionTypes.AddOrReplace, new ActionParamer { Target = im });
                            WriteDBMsgChain(im, im.TimestampNano);
                            lastMsg = im;
                        }
                    }

                    onBack?.Invoke(lastMsg);
                }
            };

            para.SuccessCallback = success;
            NetMarket.Instance.Work(NetActionTypes.SyncRecentChatMessages, para);
        }

        /// <summary>
        /// 从本地拉指定区间的失败消息合并返回
        /// </summary>
        /// <param name="chatKeyId"></param>
        /// <param name="imMsgs"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        private List<MessageModel> CombineFailedMessags(string chatKeyId, List<MessageModel> imMsgs, long startTime, long endTime)
        {
            // Works on a new list, so the caller's imMsgs is not changed by the additions or the
            // reordering.
            List<MessageModel> datas = new List<MessageModel>();

            imMsgs.ForEach(x => datas.Add(x));

            //失败的消息是本地发出的，没有mark和区间，所以需要特殊查询这部分消息
            var tr = DBMarket.Instance.Execute(ActionTypes.GetFailedMessage, new ActionParamer { Str0 = chatKeyId, TimeStamp0 = startTime, TimeStamp1 = endTime, Int0 = 10 });
            if (tr.ResultType == TaskResultTypes.Success)
            {
                List<MessageModel> failMsgs = tr.Data as List<MessageModel>;
                if (failMsgs != null)
                {
                    foreach (var fail in ConvertFromDB(failMsgs))
                    {
                        // A failed message whose KeyID already appears in the list is dropped, so
                        // a message returned by the server is not listed twice.
                        if(datas.FirstOrDefault(v=>v.KeyID.Equals(fail.KeyID)) == null)
                        {
                            datas.Add(fail);
                        }
                    }
                    // Sorting by SentTimestamp happens only when the failed-message query returned
                    // a list; otherwise the server order is kept.
                    datas = datas.OrderBy(v => v.SentTimestamp).ToList();
                }
            }

            return datas;
        }

        /// <summary>
        /// Rebuilds display messages from stored rows. Rows that ConvertToMessage cannot turn into
        /// a message are dropped. Unlike GetLocalMessage, forward messages are also refilled from
        /// Edata here.
        /// </summary>
        private List<MessageModel> ConvertFromDB(List<MessageModel> imMsgs)
        {
            List<MessageModel> valid = new List<MessageModel>();
            foreach (var im in imMsgs)
            {
                MessageModel msg = MessageConvert.ConvertToMessage(im);

                if (msg != null)
                {
                    msg.PopulateFromEdata(im.Edata, ZALDATO.Instance.User, false);
                    SetReplyAliasIfNeed(msg);
                    SetOwner(msg);
                    SetLocalState(msg);
                    valid.Add(msg);
                }
            }
            return valid;
        }

        private object MarkMessagesAsRead(ActionTypes actionType, ActionParamer para)
        {
            // Passes the caller's parameters straight to the ReadChat network action. The method
            // always returns null.
            NetMarket.Instance.Work(NetActionTypes.ReadChat, para);
            return null;
        }

        /// <summary>
        /// 标记消息的所属人
        /// </summary>
        /// <param name="imMsg"></param>
        private void SetOwner(MessageModel imMsg)
        {
            //小秘书的owner都是自己
            if (imMsg is SystemMessage sysMsg)
            {
                // System messages get no sender lookup; only fake ones are forced to read.
                if (sysMsg.IsFakeSystem)
                {
                    imMsg.IsUnread = false;
                }
                return;
            }

            // Sender is looked up only when missing. Reply source data below is still refreshed
            // for messages that already have a sender.
            if (imMsg.Sender == null)
            {
                if (imMsg.MessageType == MessageType.My)  //是我自己本地发送的消息
                {
                    imMsg.Sender = ForChatersTask.Instance.GetUserModelById(ZALDATO.Instance.User.Uid, out _);
                }
                else
                {
                    // A group sender id leaves Sender null and returns early, skipping the
                    // reply-source handling below as well.
                    if(Utils.IsGroupBuid(imMsg.Sender_buid))
                    {
                        return;
                    }
                    imMsg.Sender = ForChatersTask.Instance.GetUserModelById(imMsg.Sender_buid, out var isNew);
                    if (isNew)
                    {
                        // A user model created by this lookup gets its alias from the message's
                        // AuthorAlias.
                        imMsg.Sender.Alias = imMsg.AuthorAlias;
                        //并没有向后台拉取新好友的头像、昵称
                    }
                }
            }

            if (imMsg.MessageContentType == MessageContentType.ObjectReply)
            {
                var replyMsg = imMsg as ObjectReplyMessage;
                if (replyMsg != null)
                {
                    replyMsg.SourceSender = ForChatersTask.Instance.GetHeadModelById(replyMsg.SourceSenderBuid, false);
                    // SourceIsMy is true only when the replied-to sender id equals the current
                    // user's Uid.
                    replyMsg.SourceIsMy = replyMsg.SourceSenderBuid == ZALDATO.Instance.User.Uid;
                }
            }
        }

        private void SetLocalData(MessageModel imMsg)
        {
            // Looks up the stored copy by KeyID. When there is no stored copy, the server values
            // are kept unchanged.
            var tr = DBMarket.Instance.Execute(DBActionTypes.GetByKeyID, new ActionParamer { Str0 = typeof(MessageModel).ToString(), Str1 = imMsg.KeyID});
            if (tr.ResultType == TaskResultTypes.Success)
            {
                var localModel = tr.Data as MessageModel;
                if (localModel != null)
                {
                    // Copied only when true, so a local deletion survives a refresh but a local
                    // false never clears a server flag.
                    if(localModel.MessageDeleted)
                    {
                        imMsg.MessageDeleted = localModel.MessageDeleted;
                    }

                    // Unread state always comes from the stored copy, whatever the server sent.
                    imMsg.IsUnread = localModel.IsUnread;

                    switch (imMsg.MessageContentType)
                    {
                        // These content types carry no local media state to restore.
                        case MessageContentType.Object:
                        case MessageContentType.Stamp:
                        case MessageContentType.ApolloGame:
                            {
                                break;
                            }
                        case MessageContentType.Audio:
                            {
                                imMsg.IsUnListened = localModel.IsUnListened;
                                break;
                            }
                        case MessageContentType.Photo:
                        case MessageContentType.Video:
                            {
                                // Only non-empty local paths overwrite, so an empty stored path
                                // never erases a value the server supplied.
                                if (!string.IsNullOrEmpty(localModel.LocalFilePath))
                                {
                                    imMsg.LocalFilePath = localModel.LocalFilePath;
                                }

                                if (!string.IsNullOrEmpty(localModel.LocalThumbUrl))
                                {
                                    imMsg.LocalThumbUrl = localModel.LocalThumbUrl;
                                }
                                break;
                            }
                        case MessageContentType.File:
                            {
                                if (!string.IsNullOrEmpty(localModel.LocalFilePath))
                                {
                                    imMsg.LocalFilePath = localModel.LocalFilePath;
                                }

                                // The Verifying, Uploading and Downloading branches change only
                                // the stored copy, so imMsg keeps its server FileStatus. Only
                                // other statuses are copied across to imMsg.
                                if (localModel.FileStatus == FileStatusEnum.Verifying)
                                {
                                    // 处于post-process状态。这个状态不需要保留，后续需要式后台验证
                                    localModel.FileStatus = FileStatusEnum.PostProcessing;
                                    localModel.TimestampNano = -2;
                                }
                                else if (localModel.FileStatus == FileStatusEnum.Uploading ||
                                    localModel.FileStatus == FileStatusEnum.Downloading)
                                {
                                    // 1）对于Uploading来说，那个任务已经失效。经过1个Session，有可能已经在服务器侧存有内容
                                    // (比如，客户端已经告诉上传结果，但回执丢失）。

                                    // 2)对于Downloading 来说，任务失效。经过1个Session可能离线消息已经拉下来覆盖这条消息了.
                                    localModel.FileStatus = FileStatusEnum.NotSend;
                                }
                                else
                                {
                                    imMsg.FileStatus = localModel.FileStatus;
                                }
                                // For files, HadDownloaded is always taken from the stored copy.
                                imMsg.HadDownloaded = localModel.HadDownloaded;
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// 标记消息与本地列表和转发消息时不一致，但不需要重复拉取的消息状态
        /// </summary>
        /// <param name="imMsg"></param>
        private void SetLocalState(MessageModel imMsg)
        {
            // Applied to messages read from the database; only file messages change, using the
            // same status rules that SetLocalData applies to stored copies.
            if(imMsg.MessageContentType == MessageContentType.File)
            {
                if (imMsg.FileStatus == FileStatusEnum.Verifying)
                {
                    // 处于post-process状态。这个状态不需要保留，后续需要式后台验证
                    imMsg.FileStatus = FileStatusEnum.PostProcessing;
                    imMsg.TimestampNano = -2;
                }
                else if (imMsg.FileStatus == FileStatusEnum.Uploading ||
                    imMsg.FileStatus == FileStatusEnum.Downloading)
                {
                    // 1）对于Uploading来说，那个任务已经失效。经过1个Session，有可能已经在服务器侧存有内容
                    // (比如，客户端已经告诉上传结果，但回执丢失）。

                    // 2)对于Downloading 来说，任务失效。经过1个Session可能离线消息已经拉下来覆盖这条消息了.
                    imMsg.FileStatus = FileStatusEnum.NotSend;
                }
            }
        }

        /// <summary>
        /// 小秘书
        /// </summary>
        private void FileHelperWelcome()
        {
            // Builds the file-helper welcome text as a message from the other side, with an empty
            // data object.
            var imMsg = new MsgSendModel
            {
                Content = Resources.FileHelperWelcome,
                Imdata = new JObject(),
                Buid = FileHelperModel.FileHelperKeyId,
                SendMessageType = MessageContentType.Text
            };

            var im = MessageConvert.MakeNormalMessage(imMsg, MessageOrigin.Non, MessageType.Others);
            // The side, origin and read state are set again after MakeNormalMessage. TimestampNano
            // is set equal to SentTimestamp, and the message is marked acked and local.
            im.MessageType = MessageType.Others;
            im.Origin = MessageOrigin.Non;
            im.IsUnread = false;
            im.TimestampNano = im.SentTimestamp;
            im.Acked = true;
            im.LocalMsg = true;

            // The message is announced as SendMessageSuccess first and stored afterwards.
            Market.Instance.OnReceivedData(ActionTypes.SendMessageSuccess, new TaskResult { Data = im });
            DBMarket.Instance.Execute(DBActionTypes.AddOrReplace, new ActionParamer { Target = im });
        }

        private bool IsFileHelper(string chatId)
        {
            return chatId == FileHelperModel.FileHelperKeyId;
        }

        /// <summary>
        /// 因为修改备注引起的回复消息显示不正确 则重新刷新一下原消息显示
        /// 这里就不会再去查数据库 已经保存的alias还是旧的 因此要刷新
        /// </summary>
        /// <param name="imMsg"></param>
        private void SetReplyAliasIfNeed(MessageModel imMsg)
        {
            if (imMsg is MessageReplyMessage replyMsg)
            {
                MessageConvert.UpdateReplyAlias(replyMsg);
            }
        }

        /// <summary>
        /// 从本地获取刚发出的消息，用作SendMessage传回的msg对象
        /// </summary>
        /// <param name="msgId"></param>
        /// <returns></returns>
        internal MessageModel GetLocalMessage(string msgId)
        {
            // Returns null when no stored row exists or it cannot be converted. Enrichment follows
            // the same order as ConvertFromDB: reply alias, then owner, then local state.
            var tr = DBMarket.Instance.Execute(DBActionTypes.GetByKeyID, new ActionParamer { Str0 = typeof(MessageModel).ToString(), Str1 = msgId });
            if (tr.ResultType == TaskResultTypes.Success)
            {
                var msgModel = tr.Data as MessageModel;
                if (msgModel != null)
                {
                    var ret = MessageConvert.ConvertToMessage(msgModel);
                    // 对转发消息，首次入库后，不再重复填充内容：sender内容可能反复被更改，导致一致性问题
                    // 转发消息DB layer存储原始消息
                    if (ret != null)
                    {
                        if (ret.MessageContentType != MessageContentType.Forward)
                        {
                            ret.PopulateFromEdata(msgModel.Edata, ZALDATO.Instance.User, false);
                        }
                        SetReplyAliasIfNeed(ret);
                        SetOwner(ret);
                        SetLocalState(ret);
                    }
                    return ret;
                }
            }
            return null;
        }

        internal MessageModel GetLastMessage(JObject item)
        {
            // Reads the last_message object of a chat-list item and returns null when it is
            // absent.
            var imMsg = item.Value<JObject>("last_message");
            if (imMsg == null)
                return null;

            bool isSent = imMsg.Value<bool>("is_sent");
            // Unlike history pages, this message is neither marked acked nor merged with local
            // data; only its sender is resolved.
            var im = MessageConvert.CreateFromJObject(imMsg, MessageOrigin.Non, isSent ? MessageType.My : MessageType.Others);
            SetOwner(im);
            return im;
        }

        #region bigodata
        private void StepTraceStartForce(SendMessageModule zensalioModule, long senderTs)
        {
            // Works on a shallow copy, so the caller's module keeps its normal trace-start fields.
            // The copy clears them and sets the forced fields to "1", "suc" and the current server
            // time. Modules that are neither common nor media are ignored.
            if (zensalioModule is SendCommonMessageModule commonModule)
            {
                var tempModule = commonModule.ShallowCopy();
                tempModule.StepTraceStart = null;
                tempModule.TsTraceStart = null;
                tempModule.DetailTraceStart = null;
                tempModule.StepTraceStartForce = "1";
                tempModule.TsTraceStartForce = ServerTsCalcuator.NowServerTimeStamp().ToString();
                tempModule.DetailTraceStartForce = "suc";
                tempModule.SenderTs = senderTs.ToString();

                // The corrected timestamp is the same string as the forced trace time, so both
                // report one instant.
                tempModule.CorrectedTimestamp = tempModule.TsTraceStartForce;

                // Only this step queues a report; the other step methods just fill fields on the
                // module they are given.
                ZalteLioManager.Instance.ReadyReport(tempModule);
            }
            else if (zensalioModule is SendMediaMessageModule mediaModule)
            {
                var tempModule = mediaModule.ShallowCopy();
                tempModule.StepTraceStart = null;
                tempModule.TsTraceStart = null;
                tempModule.DetailTraceStart = null;
                tempModule.StepTraceStartForce = "1";
                tempModule.TsTraceStartForce = ServerTsCalcuator.NowServerTimeStamp().ToString();
                tempModule.DetailTraceStartForce = "suc";
                tempModule.SenderTs = senderTs.ToString();

                tempModule.CorrectedTimestamp = tempModule.TsTraceStartForce;

                ZalteLioManager.Instance.ReadyReport(tempModule);
            }
        }

        /// <summary>
        /// Each step method sets its Step field to "1", its Detail field to "suc" or "nop" from
        /// suc, and its Ts field to the server time. This step applies only to common-message
        /// modules.
        /// </summary>
        private void StepCreateIm(SendMessageModule zensalioModule, bool suc)
        {
            if (zensalioModule is SendCommonMessageModule commonModule)
            {
                commonModule.StepCreateIm = "1";
                commonModule.DetailCreateIm = suc ? "suc" : "nop";
                commonModule.TsCreateIm = ServerTsCalcuator.NowServerTimeStamp().ToString();
            }
        }

        private void StepStoreMsg(SendMessageModule zensalioModule, bool suc)
        {
            // Store, RPC and RPC-result steps exist on the base module, so they apply to every
            // module type.
            zensalioModule.StepStoreMsg = "1";
            zensalioModule.DetailStoreMsg = suc ? "suc" : "nop";
            zensalioModule.TsStoreMsg = ServerTsCalcuator.NowServerTimeStamp().ToString();
        }

        private void StepRpc(SendMessageModule zensalioModule, bool suc)
        {
            zensalioModule.StepRpc = "1";
            zensalioModule.TsRpc = ServerTsCalcuator.NowServerTimeStamp().ToString();
            zensalioModule.DetailRpc = suc ? "suc" : "nop";
        }

        private void StepUploadResult(SendMessageModule zensalioModule, bool suc)
        {
            // The upload-result step is recorded only for media-message modules.
            if (zensalioModule is SendMediaMessageModule mediaModule)
            {
                mediaModule.StepUploadResult = "1";
                mediaModule.TsUploadResult = ServerTsCalcuator.NowServerTimeStamp().ToString();
                mediaModule.DetailUploadResult = suc ? "suc" : "nop";
            }
        }

        private void StepRpcResult(SendMessageModule zensalioModule, bool suc)
        {
            zensalioModule.StepRpcResult = "1";
            zensalioModule.DetailRpcResult = suc ? "suc" : "nop";
            zensalioModule.TsRpcResult = ServerTsCalcuator.NowServerTimeStamp().ToString();
        }

        private void StepRpcAck(SendMessageModule zensalioModule, bool suc)
        {
            // The RPC ack step is recorded only for common-message modules.
            if (zensalioModule is SendCommonMessageModule commonModule)
            {
                commonModule.StepRpcAck = "1";
                commonModule.TsRpcAck = ServerTsCalcuator.NowServerTimeStamp().ToString();
                commonModule.DetailRpcAck = suc ? "suc" : "nop";
            }
        }

        private void StepUpdateMsg(SendMessageModule zensalioModule, bool suc)
        {
            // The update step is recorded only for media-message modules.
            if (zensalioModule is SendMediaMessageModule mediaModule)
            {
                mediaModule.StepUpdateMsg = "1";
                mediaModule.TsUpdateMsg = ServerTsCalcuator.NowServerTimeStamp().ToString();
                mediaModule.DetailUpdateMsg = suc ? "suc" : "nop";
            }
        }
        #endregion
    }
}
