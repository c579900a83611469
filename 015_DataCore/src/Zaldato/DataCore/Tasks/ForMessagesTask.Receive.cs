/*
 * Handles incoming chat messages and the sending of a shared new sticker. An incoming message is
 * handled at once, or queued in unreadMsgs when it is flagged unread or the database is not yet
 * initialized; the queue is drained later by a background loop started from
 * HandleUnreadMessageCache. Handled messages are published through Market, stored through DBMarket
 * and linked into the stored message chain by timestamp, while delete notices mark or remove
 * messages already stored. The chain helpers compare the oldest and newest timestamps of a stored
 * page with a requested timestamp to decide whether a chain already exists and which range to
 * link.
 */
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Zaldato.DataModel.Models;
using Zaldato.ChannelNetwork;
using Newtonsoft.Json.Linq;
using Zaldato.CommonHelper;
using Zaldato.DataModel.Models.Messages;
using Zaldato.CommonLog;
using Zaldato.DB.Common;
using System.Collections.Generic;
using Zaldato.DataCommon;
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using System;
using System.Collections.Concurrent;
using Zaldato.DataModel;
using System.Data.HashFunction.CityHash;
using System.Text;
using System.Linq;
using System.Threading.Tasks;

namespace Zaldato.DataCore.Tasks
{
    internal sealed partial class ForMessagesTask : BaseTask
    {
        /// <summary>
        /// Builds a trace module and registers it in zensalioModules under its TraceId. The message
        /// is then published as sending and stored before the network call. When the server
        /// replies, the stored copy is deleted, the message is republished with the server
        /// timestamp, it is linked into the chain, and the module is removed and reported.
        /// </summary>
        private void ShareNewSticker(string buid, NewStikcerMessage message)
        {
            // One timestamp string feeds both the trace start and CorrectedTimestamp, so the two
            // values always match.
            var sNowServerTimeStamp = ServerTsCalcuator.NowServerTimeStamp().ToString();
            var zensalioModule = new SendCommonMessageModule
            {
                StepTraceStart = "1",
                DetailTraceStart = "suc",
                TsTraceStart = sNowServerTimeStamp,
                MsgBuid = buid,
                MsgType = MessageContentType.NewSticker.ToString().ToLower(),
                CorrectedTimestamp = sNowServerTimeStamp,
                Share = "1"
            };
            // The module is registered before the message is built, because its TraceId is passed
            // into the message.
            zensalioModules.TryAdd(zensalioModule.TraceId, zensalioModule);
            var msg = Internal.MessageConvert.MakeShareNewStikcerMessage(message, buid, zensalioModule.TraceId);
            StepTraceStartForce(zensalioModule, msg.SentTimestamp);
            StepCreateIm(zensalioModule, true);
            // SenderTs first holds the local send time; the success callback replaces it with the
            // server's timestamp_nano.
            zensalioModule.SenderTs = msg.SentTimestamp.ToString();
            SetOwner(msg);
            Market.Instance.OnReceivedData(ActionTypes.MessageSending, new TaskResult { Data = msg });
            DBMarket.Instance.Execute(DBActionTypes.Add, new ActionParamer { Target = msg });
            StepStoreMsg(zensalioModule, true);
            StepRpc(zensalioModule, true);
            Action<JToken> successCallback = (result) =>
            {
                if (result != null)
                {
                    // The previous-message timestamp and the final nanosecond timestamp both come
                    // from the server reply.
                    msg.SetPreTs(result.Value<long>("prev_im_ts"));
                    var stamp = result.Value<long>("timestamp_nano");
                    msg.TimestampNano = stamp;
                    StepRpcResult(zensalioModule, true);
                    zensalioModule.SenderTs = stamp.ToString();
                    // The copy stored at send time is deleted once the server has assigned
                    // timestamp_nano.
                    DBMarket.Instance.Execute(DBActionTypes.Delete, new ActionParamer { Target = msg });
                    Market.Instance.OnReceivedData(ActionTypes.MessageSending, new TaskResult { Data = msg, TimeStamp = stamp });
                    // The chain link is written only when msg.PreMessageTs is positive.
                    WriteDBMsgChain(msg, stamp);
                    zensalioModules.TryRemove(zensalioModule.TraceId, out _);
                    BaseManager<ZalteLioManager>.Instance.ReadyReport(zensalioModule);
                }
                else
                {
                    // On a null reply only the RPC step is marked failed; the module stays in
                    // zensalioModules and is not reported.
                    StepRpcResult(zensalioModule, false);
                }
            };
            var para = new ActionParamer
            {
                SendModel = new MsgSendModel
                {
                    Buid = buid,
                    Content = msg.Msg,
                    Imdata = msg.Edata.Value<JObject>("imdata")
                },
                TimeStamp0 = msg.SentTimestamp,
                SuccessCallback = successCallback
            };
            NetMarket.Instance.Work(NetActionTypes.Message, para);
        }

        class MessageComparer : IEqualityComparer<MessageModel>
        {
            /// <summary>
            /// Two messages count as equal when their KeyID values match; x must not be null.
            /// </summary>
            public bool Equals(MessageModel x, MessageModel y)
            {
                return x.KeyID.Equals(y.KeyID);
            }

            public int GetHashCode(MessageModel obj)
            {
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// StepReceiveIM records the trace on both paths, whether the message was queued or handled
        /// directly.
        /// </summary>
        internal void MessageReceived(MessageModel msg, bool isRecvUnread = false, bool isReflect = false)
        {
            // Before the database is initialized, even read messages are queued; the drain loop
            // later handles every queued item with isRecvUnread set to true, whatever its original
            // flag.
            if (isRecvUnread || !DBMarket.Instance.DbHasInit)
            {
                unreadMsgs.Add(msg);
            }
            else
                HandleMessageReceive(msg, isRecvUnread);
            StepReceiveIM(msg, isRecvUnread, isReflect, false);
        }

        internal void HandleUnreadMessageCache()
        {
            // UnreadReceive is raised only if items are already queued at the moment of the call.
            if (unreadMsgs.Count > 0)
                Market.Instance.OnReceivedData(ActionTypes.UnreadReceive);
            Task.Factory.StartNew(() =>
              {
                  // The loop runs until unreadMsgs reports IsCompleted. An exception on one item
                  // is logged and the loop goes on to the next.
                  while (!unreadMsgs.IsCompleted)
                  {
                      try
                      {
                          var msg = unreadMsgs.Take();
                          if (msg != null)
                          {
                              HandleMessageReceive(msg, true);
                              // Each handled item is followed by a 5 ms pause, so 200 queued
                              // messages take at least one second to drain.
                              System.Threading.Thread.Sleep(5);
                          }
                      }
                      catch (Exception ex)
                      {
                          LogHelper.Error("HandleUnreadMessageCache ERROR", ex);
                      }
                  }
              });
        }

        private void HandleMessageReceive(MessageModel msg, bool isRecvUnread = false)
        {
            // System delete notices go to the delete path. Hidden messages are dropped: they are
            // neither published nor stored.
            if (msg.SysDeleteMessage)
            {
                HandleMessageDelete(msg);
            }
            else if (!msg.MessageHide)
            {
                var result = new TaskResult { Data = msg, ResultType = TaskResultTypes.Success, BoolValue0 = isRecvUnread };
                SetOwner(msg);
                // A one-to-one message whose conversation and sender are both the current user is
                // marked read, and BoolValue0 is forced to true.
                if (msg.MessageType == MessageType.One2One && msg.ConvBuid.Equals(ZALDATO.Instance.User.Uid) && msg.Sender_buid.Equals(ZALDATO.Instance.User.Uid))
                {
                    msg.IsUnread = false;
                    result.BoolValue0 = true;
                }
                result.Data = msg;
                // Listeners are notified before the contact update and before the database add.
                Market.Instance.OnReceivedData(ActionTypes.MessageReceived, result);
                UpdateContactFromMesssage(msg);

                DBMarket.Instance.Execute(DBActionTypes.Add, new ActionParamer { Target = msg });

                // The chain link uses the message's own TimestampNano.
                WriteDBMsgChain(msg, msg.TimestampNano);
            }
        }

        /// <summary>
        /// Only an imdata type of "delete_im" takes effect. The target's key is derived from the
        /// sender buid and delete_im_ts. A delete_type of 2 removes the stored row and raises
        /// ChatDeleteFromHistory; any other value only sets MessageDeleted and updates the row.
        /// </summary>
        internal void HandleMessageDelete(MessageModel msg)
        {
            JObject imdata;
            imdata = msg.Edata.Value<JObject>("imdata");
            var imType = imdata?.Value<string>("type");
            // When imdata or its type is missing, imType is null and deleteType becomes -1 without
            // imdata being read again.
            var deleteType = imType == null ? -1 : imdata.Value<int>("delete_type");
            if ("delete_im".Equals(imType))
            {
                var imTs = imdata.Value<long>("delete_im_ts");
                var keyId = Constants.GetMessageKeyId(msg.Sender_buid, imTs);
                var dbrs = DBMarket.Instance.Execute(DBActionTypes.GetByKeyID, new ActionParamer { Str0 = typeof(MessageModel).ToString(), Str1 = keyId });
                if (dbrs.ResultType == TaskResultTypes.Success)
                {
                    var target = dbrs.Data as MessageModel;
                    if (target != null)
                    {
                        if (deleteType == 2)
                        {
                            DBMarket.Instance.Execute(DBActionTypes.Delete, new ActionParamer { Target = target });
                            Market.Instance.OnReceivedData(ActionTypes.ChatDeleteFromHistory, new TaskResult { Data = target });
                        }
                        else
                        {
                            target.MessageDeleted = true;
                            DBMarket.Instance.Execute(DBActionTypes.Update, new ActionParamer { Target = target });
                            // The database result is forwarded as-is, so its Data is the updated
                            // target.
                            Market.Instance.OnReceivedData(ActionTypes.MessageDeleted, dbrs);
                        }
                    }
                }
            }
        }

        internal void ReceiveObjectsDeleted(string buid, List<string> objectIds)
        {
            // Builds a comma-separated list of quoted ids with embedded quotes doubled. For
            // example, ids a and o'b give 'a','o''b'; a null id gives ''; an empty list gives an
            // empty string.
            StringBuilder sb = new StringBuilder();
            foreach (var objectId in objectIds)
            {
                sb.Append(",'" + objectId?.Replace("'", "''") + "'");
            }
            if (sb.Length > 0)
            {
                // Drops the leading comma added before the first id.
                sb.Remove(0, 1);
            }
            string objectid = sb.ToString();
            var dbrs = DBMarket.Instance.Execute(ActionTypes.ActionType_MessagesGetListWithQuery, new ActionParamer { Str0 = buid, Str1 = objectid });
            if (dbrs.ResultType == TaskResultTypes.Success)
            {
                if (dbrs.Data is List<MessageModel> models)
                {
                    foreach (var m in models)
                    {
                        m.MessageDeleted = true;
                    }
                    // Listeners see the deleted flags before the database update runs.
                    Market.Instance.OnReceivedData(ActionTypes.MessageDeleted, dbrs);
                    DBMarket.Instance.Execute(DBActionTypes.Update, new ActionParamer { Models = models });
                }
            }
        }

        void UpdateContactFromMesssage(MessageModel message)
        {
            // Only FriendMessage and GroupMesage origins change the chat target. A group uses the
            // message's own Alias and Icon; otherwise the author's alias and icon are used. A null
            // author icon is ignored, but a null author alias is still copied.
            if (ForChatersTask.Instance.GetChaterById(message.ConvBuid, true) is ChaterModel chater)
            {
                switch (message.Origin)
                {
                    case MessageOrigin.FriendMessage:
                    case MessageOrigin.GroupMesage:
                        if (message.IsGroup)
                        {
                            if (chater.ChatTarget.Alias != message.Alias)
                            {
                                chater.ChatTarget.Alias = message.Alias;
                            }
                            if (chater.ChatTarget.Icon != message.Icon)
                            {
                                chater.ChatTarget.Icon = message.Icon;
                            }
                        }
                        else
                        {
                            if (chater.ChatTarget.Alias != message.AuthorAlias)
                            {
                                chater.ChatTarget.Alias = message.AuthorAlias;
                            }
                            if (chater.ChatTarget.Icon != message.AuthorIcon && message.AuthorIcon != null)
                            {
                                chater.ChatTarget.Icon = message.AuthorIcon;
                            }
                        }
                        break;
                }

            }

        }
        /// <summary>
        /// Needs a successful list with at least para.Int0 entries, and its min and max
        /// TimestampNano. For example, 20 messages spanning 100 to 500 with Int0 of 20 and
        /// TimeStamp1 of 500 lead to a database check of 100 to 500. A TimeStamp1 of 300 returns
        /// false without any query.
        /// </summary>
        private static bool CheckDBMsgInChain(ActionParamer para, TaskResult result)
        {
            var hasMsgInChain = false;
            var eTime = 0L;
            var bTime = 0L;
            var correctChain = false;
            if (result.ResultType == TaskResultTypes.Success && result.Data is List<MessageModel> lstMsg)
            {
                if (lstMsg.Count >= para.Int0)
                {
                    var dbMsgTime = GetMsgTime(lstMsg);
                    if (dbMsgTime != null)
                    {
                        correctChain = true;
                        bTime = dbMsgTime.BeginTime;
                        eTime = dbMsgTime.EndTime;
                    }
                }
            }
            // Requiring eTime to differ from bTime rules out a span made of a single timestamp.
            if ((eTime == para.TimeStamp1 || bTime == para.TimeStamp1) && (correctChain && eTime != bTime))
            {
                hasMsgInChain = CheckDBMsgChain(para, bTime, eTime);
            }
            return hasMsgInChain;
        }
        private static bool CheckDBMsgChain(ActionParamer para, long msgMin, long msgMax)
        {
            var hasMsgInChain = false;
            LogHelper.Info($"--Check DB message chain{para.Str0}-{msgMin}-{msgMax}--");
            var rs = DBMarket.Instance.Execute
            (
                ActionTypes.GetCenterMessageLib,
                new ActionParamer { Int1 = para.Int1, TimeStamp0 = msgMin, TimeStamp1 = msgMax, Str0 = para.Str0 }
            );
            // A successful GetCenterMessageLib result counts as an existing chain; any other
            // result type means there is none.
            if (rs.ResultType == TaskResultTypes.Success)
            {
                LogHelper.Info($"--Check DB message chain input {para.Str0}-chain already exists，do not need pull from network--");
                hasMsgInChain = true;
            }
            else
            {
                LogHelper.Info($"--Check DB message chain input {para.Str0}-no chain-{rs.Info}--");
            }
            return hasMsgInChain;
        }
        /// <summary>
        /// Given a stored span from 100 to 500: a TimeStamp1 of 600 links 100 to 500, and a
        /// TimeStamp1 of 50 links 50 to 500. A TimeStamp1 of 300, strictly inside the span, writes
        /// nothing.
        /// </summary>
        private void WriteDBMsgChain(ActionParamer para, MsgTime msgTime, List<MessageModel> msgs)
        {
            string sbuid = para.Str0;
            if (para.TimeStamp1 >= msgTime.EndTime)
            {
                DBMarket.Instance.Execute(ActionTypes.AddLinkManyMessage, new ActionParamer { Str0 = sbuid, TimeStamp0 = msgTime.BeginTime, TimeStamp1 = msgTime.EndTime });
            }
            else if (para.TimeStamp1 <= msgTime.BeginTime)
            {
                DBMarket.Instance.Execute(ActionTypes.AddLinkManyMessage, new ActionParamer { Str0 = sbuid, TimeStamp0 = para.TimeStamp1, TimeStamp1 = msgTime.EndTime });
            }
        }
        private void WriteDBMsgChain(MessageModel msg, long ts)
        {
            if (msg.PreMessageTs > 0)
            {
                DBMarket.Instance.Execute(ActionTypes.AddLinkMessage, new ActionParamer { Target = msg, TimeStamp0 = ts });
            }
        }
        /// <summary>
        /// Returns null for a null or empty list, which CheckDBMsgInChain treats as no chain.
        /// </summary>
        private static MsgTime GetMsgTime(List<MessageModel> dbLstMsg)
        {
            if (dbLstMsg != null && dbLstMsg.Count > 0)
            {
                return new MsgTime
                {
                    BeginTime = dbLstMsg.Min(x => x.TimestampNano),
                    EndTime = dbLstMsg.Max(x => x.TimestampNano)
                };
            }
            return null;
        }
    }

    /// <summary>
    /// Holds the smallest and largest TimestampNano of a group of messages.
    /// </summary>
    class MsgTime
    {
        internal long BeginTime { get; set; }
        internal long EndTime { get; set; }
    }
}
