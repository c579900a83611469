/*
 * Sends outgoing text and photo messages and reports incoming ones, tracking each send with a
 * trace module. A send registers its module in zensalioModules under its TraceId, builds a local
 * MessageModel, publishes it through Market and inserts it through DBMarket, and only then hands
 * the request to NetMarket with callbacks. On success a callback applies the server's prev_im_ts
 * and timestamp_nano to the same message instance, updates the row, publishes it again and writes
 * the message chain, then removes and reports the trace. Photo sends upload the file first and
 * start the message send only from the upload's completion callback. Text and Nerv photo sends
 * keep the message in unackedMessages until the dispatcher acks it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Zaldato.DB;
using Zaldato.DB.Common;
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.DataCore.Internal;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using Zaldato.ChannelNetwork;
using Zaldato.CommonHelper;
using Zaldato.Language;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Threading;

namespace Zaldato.DataCore.Tasks
{
    internal sealed partial class ForMessagesTask : BaseTask
    {
        #region Instance
        #region Struct
        /// <summary>
        /// Builds and reports a receive trace. ReceiveType checks isGap first, then isRecvUnread
        /// (ColdStart), then isReflect, otherwise Push, while Type depends only on isRecvUnread.
        /// For example, isRecvUnread=true with isReflect=true gives Pull/ColdStart, and isGap=true
        /// alone gives Push/Gap.
        /// </summary>
        private void StepReceiveIM(MessageModel msg, bool isRecvUnread = false, bool isReflect = false, bool isGap = false)
        {
            var receive = new ReceiveImModule()
            {
                Type = isRecvUnread ? StatType.Pull : StatType.Push,
                ReceiveType = isGap ? ReceiveType.Gap : isRecvUnread ? ReceiveType.ColdStart : isReflect ? ReceiveType.Reflection : ReceiveType.Push,
                MsgType = msg.MessageContentType.ToString().ToLower(),
                MsgBuid = msg.ConvBuid,
                TsTraceStart = ServerTsCalcuator.NowServerTimeStamp().ToString(),
                TraceId = (string.IsNullOrEmpty(msg.TraceId)) ? null : msg.TraceId
            };

            // Reported at once and never added to zensalioModules, because no later step updates
            // this trace.
            ZalteLioManager.Instance.ReadyReport(receive);
        }
        #endregion
        /// <summary>
        /// Returns the local message right away. The server fields are filled in later by
        /// successHandle, which changes this same instance.
        /// </summary>
        private MessageModel SendNormalMessage(ActionParamer para, bool isShare = false, bool reSend = false)
        {
            var nowts = ServerTsCalcuator.NowServerTimeStamp();
            string orginTs = nowts.ToString();
            var zensalioModule = new SendCommonMessageModule()
            {
                StepTraceStart = "1",
                DetailTraceStart = "suc",
                TsTraceStart = orginTs,
                MsgBuid = para.SendModel.Buid,
                MsgType = para.SendModel.SendMessageType.ToString().ToLower(),
                SingleOnline = para.SendModel.Buid.IsGroupBuid() ? "null" : para.BoolValue2 ? "1" : "0",
                Share = (isShare) ? "1" : "0",
                Resend = (reSend) ? "1" : "0",
                CorrectedTimestamp = orginTs,
            };
            // A resend reuses the trace_id from the earlier imdata, so the trace keeps its id.
            if (reSend)
            {
                var traceId = para.SendModel.Imdata.Value<string>("trace_id");
                if (!string.IsNullOrEmpty(traceId))
                {
                    zensalioModule.TraceId = traceId;
                    // The old entry is removed first because TryAdd does not overwrite an existing
                    // key, and the new module would otherwise not be stored.
                    zensalioModules.TryRemove(zensalioModule.TraceId, out _);
                }
            }
            zensalioModules.TryAdd(zensalioModule.TraceId, zensalioModule);

            // The message is built with the trace id, so the message and its trace stay linked.
            MessageModel msg = MessageConvert.MakeNormalMessage(para.SendModel, origin: MessageOrigin.FromNearby, traceId: zensalioModule.TraceId);
            StepTraceStartForce(zensalioModule, msg.SentTimestamp);
            StepCreateIm(zensalioModule, true);
            // SenderTs holds the local sent time until the server response replaces it with the
            // server timestamp.
            zensalioModule.SenderTs = msg.SentTimestamp.ToString();
            SetOwner(msg);

            // The caller's ack callback is captured here and wrapped by dispatcherAckCallback
            // below, which replaces it in the request parameters.
            Action callback = para.onDispatcherAckCallback;
            // The message is published and stored before any network call, so it is shown and kept
            // even if the send never completes.
            Market.Instance.OnReceivedData(ActionTypes.ImData, new TaskResult() { Data = msg });
            DBMarket.Instance.Execute(DBActionTypes.AddOrIgnore, new ActionParamer { Target = msg });
            StepStoreMsg(zensalioModule, true);
            // Keyed by the message instance. The entry is removed when the dispatcher acks.
            unackedMessages.TryAdd(msg, callback);

            Action<JToken> successHandle = response =>
            {
                // If anything in this block throws, the RPC result is recorded as failed, but
                // fields already set on msg stay set.
                try
                {
                    msg.SetPreTs(response.Value<long>("prev_im_ts"));
                    var serverTs = response.Value<long>("timestamp_nano");
                    // The stored row takes the server's time, which orders it in the chat.
                    msg.TimestampNano = serverTs;

                    StepRpcResult(zensalioModule, true);
                    zensalioModule.SenderTs = serverTs.ToString();

                    DBMarket.Instance.Execute(DBActionTypes.Update, new ActionParamer { Target = msg });
                    Market.Instance.OnReceivedData(ActionTypes.ImData, new TaskResult() { Data = msg, TimeStamp = serverTs });
                    
                    
                    // The message chain is written with the server timestamp only after the row
                    // has been updated.
                    WriteDBMsgChain(msg, serverTs);
                }
                catch (Exception)
                {
                    StepRpcResult(zensalioModule, false);
                }
                finally
                {
                    // Runs whether or not the block threw, so every success callback removes and
                    // reports its trace.
                    zensalioModules.TryRemove(zensalioModule.TraceId, out _);
                    ZalteLioManager.Instance.ReadyReport(zensalioModule);
                }
            };

            // Marks the message acked, removes it from unackedMessages, and then calls the
            // caller's callback if one was given.
            Action dispatcherAckCallback = () =>
            {
                StepRpcAck(zensalioModule, true);

                msg.Acked = true;
                unackedMessages.TryRemove(msg, out _);
                if (callback != null)
                    callback();
            };

            StepRpc(zensalioModule, true);
            // The outgoing imdata is replaced with the imdata built into the local message, so the
            // request matches what was stored.
            para.SendModel.Imdata = msg.Edata.Value<JObject>("imdata");
            // TimeStamp0 carries the message's own time, its key, so the server's copy keeps it.
            var sendParam = new ActionParamer() { SendModel = para.SendModel, TimeStamp0 = msg.SentTimestamp, SuccessCallback = successHandle, onDispatcherAckCallback = dispatcherAckCallback };

            // File-helper buids go through their own network action. Every other buid uses
            // SendImData.
            if (IsFileHelper(para.SendModel.Buid))
                NetMarket.Instance.Work(NetActionTypes.SendImData_FileHelper, sendParam);
            else
                NetMarket.Instance.Work(NetActionTypes.SendImData, sendParam);

            return msg;
        }

        /// <summary>
        /// Returns the result of UploadImage, not the message. The message is sent later from
        /// uploadCompletedCallback.
        /// </summary>
        private string SendPhotoMessage(ActionParamer para)
        {
            var nowts = ServerTsCalcuator.NowServerTimeStamp();
            string orginTs = nowts.ToString();
            var zensalioModule = new SendMediaMessageModule()
            {
                StepTraceStart = "1",
                DetailTraceStart = "suc",
                TsTraceStart = orginTs,
                MsgBuid = para.SendModel.Buid,
                MsgType = MessageContentType.Photo.ToString().ToLower(),
                SingleOnline = para.SendModel.Buid.IsGroupBuid() ? "null" : para.BoolValue2 ? "1" : "0",
                CorrectedTimestamp = orginTs
            };
            // Registered before the message is built, because the message takes the module's
            // TraceId.
            zensalioModules.TryAdd(zensalioModule.TraceId, zensalioModule);



            var msg = MessageConvert.MakePhotoMessage(para.SendModel, traceId: zensalioModule.TraceId);
            zensalioModule.OriginWidth = zensalioModule.TargetWidth = msg.Width.ToString();
            zensalioModule.OriginHeight = zensalioModule.TargetHeight = msg.Height.ToString();
            // The size always comes from SendModel.FileInfo, even when the image bytes arrive in
            // obj0, so FileInfo must be set on both paths.
            zensalioModule.OriginalSize = zensalioModule.Size =  para.SendModel.FileInfo.FileSize.ToString();
            StepTraceStartForce(zensalioModule, msg.SentTimestamp);
            zensalioModule.SenderTs = msg.SentTimestamp.ToString();

            SetOwner(msg);
            
            Market.Instance.OnReceivedData(ActionTypes.ImData, new TaskResult() { Data = msg });
            DBMarket.Instance.Execute(DBActionTypes.AddOrIgnore, new ActionParamer { Target = msg });
            StepStoreMsg(zensalioModule, true);
            
            // A null or empty photoId is treated as a failed upload. Anything else moves on to the
            // file-message send.
            Action<string> uploadCompletedCallback = photoId =>
            {
                if (!string.IsNullOrEmpty(photoId))
                {
                    StepUploadResult(zensalioModule, true);
                    Action<JToken> completedCallback = result =>
                    {
                        try
                        {
                            // The result is expected to be an array whose first element holds the
                            // photo fields. If the cast fails, the exception is caught and the RPC
                            // result is recorded as failed.
                            JObject photoJson = ((JArray)result)[0] as JObject;

                            msg.SetPreTs(photoJson.Value<long>("prev_im_ts"));

                            // Stores the server object_id and type_specific_params on the message
                            // before the row update below.
                            msg.SetPhotoId(photoJson.Value<string>("object_id"), photoJson.Value<JObject>("type_specific_params"));

                            var nanoTimestamp = photoJson.Value<long>("timestamp_nano");
                            msg.TimestampNano = nanoTimestamp;
                            // The row is written once the server fields are applied.
                            DBMarket.Instance.Execute(DBActionTypes.Update, new ActionParamer { Target = msg });
                            StepRpcResult(zensalioModule, true);
                            zensalioModule.SenderTs = nanoTimestamp.ToString();

                            Market.Instance.OnReceivedData(ActionTypes.ImData, new TaskResult() { Data = msg, TimeStamp = nanoTimestamp});
                            Market.Instance.Monitor(LogTypes.Bi, new ActionParamer { Str0 = "send_photo", Str1 = "send_success" });
                            WriteDBMsgChain(msg, nanoTimestamp);

                            StepUpdateMsg(zensalioModule, true);

                            // A separate send report is made only on success, with a random
                            // 8-character Msg_id and the uploaded photoId as Object_id.
                            var imSendModule = new ImSendModule()
                            {
                                Msg_id = Utils.GetRandomString(8),
                                Buid = para.SendModel.Buid,
                                Scene = para.SendModel.Buid.IsGroupBuid() ? ImSendModule.SceneType.Group : ImSendModule.SceneType.Single,
                                MessageType = ImSendModule.ImType.Photo,
                                IsReSend = ImSendModule.ReSendType.NoReSend,
                                IsAtMember = ImSendModule.AtMemberType.No,
                                IsAtAll = ImSendModule.AtAllType.No,
                                Object_id = photoId
                            };
                            ZalteLioManager.Instance.ReadyReport(imSendModule);
                        }
                        catch (Exception)
                        {
                            StepRpcResult(zensalioModule, false);
                        }
                        finally
                        {
                            zensalioModules.TryRemove(zensalioModule.TraceId, out _);
                            ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                    };

                    para.SendModel.Imdata = msg.Edata.Value<JObject>("imdata");
                    // Str0 carries the uploaded photoId to the SendFileMessage action together
                    // with the rebuilt imdata.
                    var actionParam = new ActionParamer() { Str0 = photoId, SendModel = para.SendModel, TimeStamp0 = msg.SentTimestamp, SuccessCallback = completedCallback };

                    NetMarket.Instance.Work(NetActionTypes.SendFileMessage, actionParam);
                }
                else
                {
                    // A failed upload marks the message failed and stores it with -2, as the Nerv
                    // path does, and reports the trace.
                    msg.SendFailed = true;
                    msg.TimestampNano = -2;
                    ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Target = msg });
                    StepUploadResult(zensalioModule, false);
                    StepRpcResult(zensalioModule, false);
                    // On upload failure the trace is removed and reported here, because no success
                    // callback will ever run for it.
                    zensalioModules.TryRemove(zensalioModule.TraceId, out _);
                    ZalteLioManager.Instance.ReadyReport(zensalioModule);
                }

                // Called after either branch, so on failure the caller receives the null or empty
                // photoId.
                if (para.ActionByString != null)
                    para.ActionByString(photoId);
            };

            // The RPC step is recorded before the upload starts, even though the network send only
            // begins after the upload finishes.
            StepRpc(zensalioModule, true);
            // Bytes in obj0 are uploaded from memory. Otherwise the file at FileInfo.FullPath is
            // uploaded. ActionByDouble receives upload progress.
            if (para.obj0 is byte[] bytes)
                return MediaUploaderTask.Instance.UploadImage(bytes, ZALDATO.Instance.User.Uid, uploadCompletedCallback, para.ActionByDouble, false);
            else
                return MediaUploaderTask.Instance.UploadImage(para.SendModel.FileInfo.FullPath, ZALDATO.Instance.User.Uid, uploadCompletedCallback, para.ActionByDouble, false);
        }

        /// <summary>
        /// Always returns null. The upload is done by ZensalioNervTask, keyed by msg.KeyID, and the
        /// message then goes out through SendImData, the same action text messages use, instead of
        /// SendFileMessage.
        /// </summary>
        private object SendPhotoMessage_Nerv(ActionParamer para)
        {
            var nowts = ServerTsCalcuator.NowServerTimeStamp();
            string orginTs = nowts.ToString();
            var zensalioModule = new SendMediaMessageModule()
            {
                StepTraceStart = "1",
                DetailTraceStart = "suc",
                TsTraceStart = orginTs,
                MsgBuid = para.SendModel.Buid,
                MsgType = MessageContentType.Photo.ToString().ToLower(),
                SingleOnline = para.SendModel.Buid.IsGroupBuid() ? "null" : para.BoolValue2 ? "1" : "0",
                CorrectedTimestamp = orginTs,
                Nerv = "1"
            };
            zensalioModules.TryAdd(zensalioModule.TraceId, zensalioModule);



            // isNerv is passed so the message is built for this upload path, whose file URL is
            // filled in after the upload.
            var msg = MessageConvert.MakePhotoMessage(para.SendModel, traceId: zensalioModule.TraceId, isNerv: true);
            zensalioModule.OriginWidth = zensalioModule.TargetWidth = msg.Width.ToString();
            zensalioModule.OriginHeight = zensalioModule.TargetHeight = msg.Height.ToString();
            zensalioModule.OriginalSize = zensalioModule.Size = para.SendModel.FileInfo.FileSize.ToString();
            StepTraceStartForce(zensalioModule, msg.SentTimestamp);
            zensalioModule.SenderTs = msg.SentTimestamp.ToString();

            SetOwner(msg);

            Market.Instance.OnReceivedData(ActionTypes.ImData, new TaskResult() { Data = msg });
            DBMarket.Instance.Execute(DBActionTypes.AddOrIgnore, new ActionParamer { Target = msg });
            StepStoreMsg(zensalioModule, true);
            StepRpc(zensalioModule, true);

            // The caller's ack callback is captured before the upload, because the send that needs
            // it only starts in the completion callback.
            Action callback = para.onDispatcherAckCallback;
            Action<CompletedCallbackArgs> uploadCompletedCallback = result =>
            {
                // SendFailed mirrors the upload result. Only a successful upload sets ZensalioUrl
                // and goes on to the server send.
                msg.SendFailed = result.IsError;
                if (!msg.SendFailed)
                {
                    msg.ZensalioUrl = result.FileUrl;
                    para.ActionByString?.Invoke(result.FileUrl);
                    StepUploadResult(zensalioModule, true);
                }
                else
                {
                    // The upload error code is written to the log and also sent as the Monitor
                    // event detail below.
                    LogHelper.Error($"SendPhotoMessage_Nerv error:{result.ErrorCode}");

                    msg.TimestampNano = -2;
                    ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Target = msg });
                    Market.Instance.Monitor(LogTypes.Bi, new ActionParamer { Str0 = "send_photos", Str1 = result.ErrorCode.ToString() });
                    StepRpcResult(zensalioModule, false);
                    StepUploadResult(zensalioModule, false);
                    // Returning here skips the send, so a failed upload never enters
                    // unackedMessages and never gets a dispatcher ack.
                    return;
                }

                // Edata is rebuilt after ZensalioUrl is set, so the imdata sent below carries the
                // uploaded file URL.
                MessageConvert.UpdatePhotoEdata(msg);
                // Only messages whose upload succeeded are tracked as awaiting ack.
                unackedMessages.TryAdd(msg, callback);

                Action<JToken> successHandle = response =>
                {
                    // Response fields are read only when a response is present. The null case is
                    // handled in the else branch.
                    if (response != null)
                    {
                        try
                        {
                            msg.SetPreTs(response.Value<long>("prev_im_ts"));
                            var serverTs = response.Value<long>("timestamp_nano");
                            msg.TimestampNano = serverTs;

                            StepRpcResult(zensalioModule, true);
                            zensalioModule.SenderTs = serverTs.ToString();

                            DBMarket.Instance.Execute(DBActionTypes.Update, new ActionParamer { Target = msg });
                            Market.Instance.OnReceivedData(ActionTypes.ImData, new TaskResult() { Data = msg, TimeStamp = serverTs});
                            WriteDBMsgChain(msg, serverTs);
                            StepUpdateMsg(zensalioModule, true);
                            zensalioModules.TryRemove(zensalioModule.TraceId, out _);
                            ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                        catch (Exception)
                        {
                            StepRpcResult(zensalioModule, false);
                        }
                        finally
                        {
                            zensalioModules.TryRemove(zensalioModule.TraceId, out _);
                            ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                    }
                    else
                    {
                        // A null response still marks the RPC step as reached, with detail "nop".
                        // The module stays in zensalioModules and is not reported from this path.
                        zensalioModule.StepRpcResult = "1";
                        zensalioModule.TsRpcResult = ServerTsCalcuator.NowServerTimeStamp().ToString();
                        zensalioModule.DetailRpcResult = "nop";
                    }
                };
                // Besides the ack bookkeeping, this reports a send event when the dispatcher acks,
                // rather than when the server responds.
                Action dispatcherAckCallback = () =>
                {
                    msg.Acked = true;
                    unackedMessages.TryRemove(msg, out _);
                    if (callback != null)
                        callback();

                    var imSendModule = new ImSendModule()
                    {
                        Msg_id = Utils.GetRandomString(8),
                        Buid = para.SendModel.Buid,
                        Scene = para.SendModel.Buid.IsGroupBuid() ? ImSendModule.SceneType.Group : ImSendModule.SceneType.Single,
                        MessageType = ImSendModule.ImType.Text,
                        IsReSend = ImSendModule.ReSendType.NoReSend,
                        IsAtMember = ImSendModule.AtMemberType.No,
                        IsAtAll = ImSendModule.AtAllType.No
                    };
                    ZalteLioManager.Instance.ReadyReport(imSendModule);
                };

                // Content is taken from the built message, replacing whatever text the caller put
                // in SendModel.
                para.SendModel.Content = msg.Msg;
                para.SendModel.Imdata = msg.Edata.Value<JObject>("imdata");
                var sendParam = new ActionParamer() { SendModel = para.SendModel, TimeStamp0 = msg.SentTimestamp, SuccessCallback = successHandle, onDispatcherAckCallback = dispatcherAckCallback };

                NetMarket.Instance.Work(NetActionTypes.SendImData, sendParam);
            };

            // Forwards only the upload percentage to the caller, if the caller asked for progress.
            Action<ProgressCallbackArgs> uploadProgressCallback = result =>
            {
                para.ActionByDouble?.Invoke(result.Percent);
            };

            // Starts the upload from the message's local file path. Everything after it, including
            // the server send, runs from the completion callback.
            ZensalioNervTask.Instance.UploadFile(msg.KeyID, msg.LocalFilePath, FileType.Image, uploadCompletedCallback, uploadProgressCallback);

            return null;
        }
        #endregion
    }
}
