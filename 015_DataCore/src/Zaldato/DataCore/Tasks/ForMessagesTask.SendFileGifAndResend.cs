/*
 * Sends file, GIF and shared-photo messages, and retries a failed file upload. Each send builds a
 * tracing module, stores it in zensalioModules under its TraceId, creates a local message,
 * announces it through Market and adds it to the DB. It then hands a request to NetMarket with a
 * success callback. That callback writes the server timestamps into the message, updates the DB
 * and Market, writes the message chain and reports the trace. File and GIF sends also keep the
 * message in unackedMessages until the dispatcher ack callback removes it. ReSendFile uploads the
 * local file again through ZensalioNervTask and, on success, re-enters SendFileOnlyMessage with
 * the new url.
 */
using Zaldato.ChannelNetwork;
using Zaldato.CommonHelper;
using Zaldato.DataCommon;
using Zaldato.DataCore.Internal;
using cppcli_titancpp;
using Zaldato.DataModel;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;


namespace Zaldato.DataCore.Tasks
{
    internal sealed partial class ForMessagesTask : BaseTask
    {
        /// <summary>
        /// Sends a file message from the FileInfo already on SendModel, without uploading anything
        /// here. ReSendFile calls it after a re-upload, with FileUrl already filled in.
        /// </summary>
        void SendFileOnlyMessage(ActionParamer para)
        {
            #region 统计Module初始化
            // The one server-corrected time string is used for both TsTraceStart and
            // CorrectedTimestamp, so the two fields always match.
            var nowTime = ServerTsCalcuator.NowServerTimeStamp().ToString();
            // SingleOnline is "null" for a group buid; otherwise it comes from BoolValue2, so a
            // one-to-one chat with BoolValue2 true gives "1".
            var zensalioModule = new SendMediaMessageModule
            {
                //必填 打点动作流程步骤开关开始标记
                StepTraceStart = "1",
                //必填 打点动作详情开关开始标记
                DetailTraceStart = "suc",
                //必填 打点记录初始时间戳
                TsTraceStart = nowTime,
                //必填 消息Buid
                MsgBuid = para.SendModel.Buid,
                //必填 消息类型
                MsgType = MessageContentType.File.ToString().ToLower(),
                //必填 是否单聊双方在线
                SingleOnline = Utils.IsGroupBuid(para.SendModel.Buid) ? "null" : (para.BoolValue2 ? "1" : "0"),
                //必填  校正时间
                CorrectedTimestamp = nowTime,
                //必填 Nerv开关
                Nerv = "1",
                //必填 是否转发
                Share = "1"
            };
            // The module is registered before the message exists, because its TraceId is passed
            // into MakeFileMessage and links the message to this trace. It leaves the map only in
            // the finally of the success callback.
            zensalioModules.TryAdd(zensalioModule.TraceId, zensalioModule);

            //转发时传fileext，需要处理
            if (!string.IsNullOrEmpty(para.SendModel.FileInfo.FileExt))
            {
                // An explicit FileExt takes precedence over anything derived from the file name.
                zensalioModule.FileType = para.SendModel.FileInfo.FileExt;
            }
            else if (!string.IsNullOrEmpty(para.SendModel.FileInfo.FileName))
            {
                // GetExtension keeps the dot, so "report.pdf" gives ".pdf" and then "pdf". A name
                // without an extension gives "", which the empty check keeps away from Remove(0,
                // 1), since that call throws on an empty string. If both FileExt and FileName are
                // empty, FileType stays unset.
                var extension = Path.GetExtension(para.SendModel.FileInfo.FileName);
                zensalioModule.FileType = string.IsNullOrEmpty(extension) ? "" : extension.Remove(0, 1);
            }

            //创建本地消息实体并入库
            var msg = MessageConvert.MakeFileMessage(para.SendModel, zensalioModule.TraceId);

            // Both size fields get the same FileSize text, e.g. 2048 becomes "2048".
            zensalioModule.OriginalSize = zensalioModule.Size = para.SendModel.FileInfo.FileSize.ToString();
            // This call needs msg.SentTimestamp, so it has to come after the message is created.
            StepTraceStartForce(zensalioModule, msg.SentTimestamp);

            zensalioModule.SenderTs = msg.SentTimestamp.ToString();
            SetOwner(msg);
            // The status is pending only when a local file exists at FullPath. Otherwise the
            // message is marked FILE_UNKOWN but is still sent.
            msg.FileStatus = File.Exists(para.SendModel.FileInfo.FullPath) ? FileStatusEnum.FILE_PENDING_SEND : FileStatusEnum.FILE_UNKOWN;
            // Market is told about the message before the DB add, and told again in the success
            // callback with the server timestamp.
            Market.Instance.OnReceivedData(ActionTypes.MakeMySendedMessage, new TaskResult { Data = msg });

            DB.DBMarket.Instance.Execute(DB.Common.DBActionTypes.Add, new ActionParamer
            {
                Target = msg,
            });

            StepStoreMsg(zensalioModule, true);
            #endregion

            #region 统计Module准备开始Rpc请求
            StepRpc(zensalioModule, true);
            #endregion

            // The caller's ack callback is kept here because the request gets ackCallback instead,
            // which wraps it.
            Action callback = para.onDispatcherAckCallback;

            var fileMsg = msg as FileMessage;
            // UpdateFileEdata has to run before Edata's "imdata" is read further down.
            MessageConvert.UpdateFileEdata(fileMsg);
            // The message stays mapped to the caller's callback until ackCallback removes it.
            unackedMessages.TryAdd(msg, callback);

            // A null response only records a failed RPC result: the module stays in
            // zensalioModules and is not reported. For a non-null response, any exception while
            // reading prev_im_ts or timestamp_nano records a failure. The finally removes and
            // reports the module either way.
            Action<JToken> onSuccessCallback = response =>
            {
                if (response != null)
                {
                    try
                    {
                        msg.SetPreTs(response.Value<long>("prev_im_ts"));
                        var ts_nano = response.Value<long>("timestamp_nano");
                        msg.TimestampNano = ts_nano;
                        StepRpcResult(zensalioModule, true);
                        zensalioModule.SenderTs = ts_nano.ToString();

                        DB.DBMarket.Instance.Execute(DB.Common.DBActionTypes.Update, new ActionParamer
                        {
                            Target = msg,
                        });
                        // This second notification carries the server nano timestamp in TimeStamp,
                        // unlike the first one.
                        Market.Instance.OnReceivedData(ActionTypes.MakeMySendedMessage, new TaskResult { Data = msg, TimeStamp = ts_nano });

                        // The chain is written with the same ts_nano that was just stored on the
                        // message and in the DB.
                        WriteDBMsgChain(msg, ts_nano);
                        StepUpdateMsg(zensalioModule, true);
                    }
                    catch (Exception)
                    {
                        StepRpcResult(zensalioModule, false);
                    }
                    finally
                    {
                        zensalioModules.TryRemove(zensalioModule.TraceId, out SendMessageModule _);
                        BaseManager<ZalteLioManager>.Instance.ReadyReport(zensalioModule, false);
                    }
                    return;
                }
                StepRpcResult(zensalioModule, false);

            };

            // Marks the message acked and drops it from unackedMessages before calling the
            // caller's callback, if there is one.
            Action ackCallback = () =>
            {
                msg.Acked = true;
                unackedMessages.TryRemove(msg, out Action _);
                if (callback != null)
                {
                    callback();
                }
            };
            // SendModel is changed in place, so the caller's para also carries the new Content and
            // Imdata afterward.
            para.SendModel.Content = fileMsg.Msg;
            para.SendModel.Imdata = fileMsg.Edata.Value<JObject>("imdata");
            ActionParamer input = new ActionParamer
            {
                SendModel = para.SendModel,
                TimeStamp0 = msg.SentTimestamp,
                SuccessCallback = onSuccessCallback,
                onDispatcherAckCallback = ackCallback,
            };
            // The buid decides which network action sends the file, SendFileHelperMessage or
            // SendFileMessage.
            if (IsFileHelper(para.SendModel.Buid))
            {
                NetMarket.Instance.Work(NetActionTypes.SendFileHelperMessage, input);
            }
            else
            {
                NetMarket.Instance.Work(NetActionTypes.SendFileMessage, input);
            }
        }

        /// <summary>
        /// Follows the same flow as the file send, with a SendCommonMessageModule. It records
        /// StepCreateIm and StepRpcAck, which the file send does not, always uses SendFileMessage,
        /// and always returns null.
        /// </summary>
        object SendGifMessage(ActionParamer para)
        {
            #region 统计准备初始化
            var nowTime = ServerTsCalcuator.NowServerTimeStamp().ToString();
            var zensalioModule = new SendCommonMessageModule
            {
                //必填 打点动作流程步骤开关开始标记
                StepTraceStart = "1",
                //必填 打点动作详情开关开始标记
                DetailTraceStart = "suc",
                //必填 打点记录初始时间戳
                TsTraceStart = nowTime,
                //必填 消息Buid
                MsgBuid = para.SendModel.Buid,
                //必填 消息类型
                MsgType = MessageContentType.Gif.ToString().ToLower(),
                //必填 是否单聊双方在线
                SingleOnline = Utils.IsGroupBuid(para.SendModel.Buid) ? "null" : (para.BoolValue2 ? "1" : "0"),
                //必填  校正时间
                CorrectedTimestamp = nowTime,
            };
            zensalioModules.TryAdd(zensalioModule.TraceId, zensalioModule);

            var msg = MessageConvert.MakeGifMessage(para.SendModel, zensalioModule.TraceId);
            StepTraceStartForce(zensalioModule, msg.SentTimestamp);

            // Message creation is recorded here right after the trace start. The file send has no
            // such step.
            StepCreateIm(zensalioModule, true);
            zensalioModule.SenderTs = msg.SentTimestamp.ToString();

            SetOwner(msg);
            var callback = para.onDispatcherAckCallback;
            Market.Instance.OnReceivedData(ActionTypes.MakeMySendedMessage, new TaskResult { Data = msg });

            DB.DBMarket.Instance.Execute(DB.Common.DBActionTypes.Add, new ActionParamer
            {
                Target = msg,
            });

            StepStoreMsg(zensalioModule, true);
            #endregion

            // The message is mapped to the caller's callback until ackCallback removes it.
            unackedMessages.TryAdd(msg, callback);

            // The response is read directly inside the try, so any exception, including one from a
            // null response, records a failed RPC result. The finally still removes and reports
            // the module. No StepUpdateMsg is recorded on this path.
            Action<JToken> onSuccessCallback = response =>
            {
                try
                {
                    msg.SetPreTs(response.Value<long>("prev_im_ts"));
                    var ts_nano = response.Value<long>("timestamp_nano");
                    msg.TimestampNano = ts_nano;
                    StepRpcResult(zensalioModule, true);
                    zensalioModule.SenderTs = ts_nano.ToString();

                    DB.DBMarket.Instance.Execute(DB.Common.DBActionTypes.Update, new ActionParamer
                    {
                        Target = msg,
                    });
                    Market.Instance.OnReceivedData(ActionTypes.MakeMySendedMessage, new TaskResult { Data = msg, TimeStamp = ts_nano });

                    WriteDBMsgChain(msg, ts_nano);
                }
                catch (Exception)
                {
                    StepRpcResult(zensalioModule, false);
                }
                finally
                {
                    zensalioModules.TryRemove(zensalioModule.TraceId, out SendMessageModule _);
                    BaseManager<ZalteLioManager>.Instance.ReadyReport(zensalioModule, false);
                }
            };

            Action ackCallback = () =>
            {
                // The ack step is traced before the message is marked acked and the caller's
                // callback runs.
                StepRpcAck(zensalioModule, true);
                msg.Acked = true;
                unackedMessages.TryRemove(msg, out Action _);
                if (callback != null)
                {
                    callback();
                }
            };
            para.SendModel.Content = msg.Msg;
            para.SendModel.Imdata = msg.Edata.Value<JObject>("imdata");

            // The RPC step is recorded only after SendModel holds the GIF's content and imdata,
            // just before the request is handed off.
            StepRpc(zensalioModule, true);
            ActionParamer input = new ActionParamer
            {
                SendModel = para.SendModel,
                TimeStamp0 = msg.SentTimestamp,
                SuccessCallback = onSuccessCallback,
                onDispatcherAckCallback = ackCallback,
            };
            NetMarket.Instance.Work(NetActionTypes.SendFileMessage, input);
            return null;
        }

        /// <summary>
        /// Re-uploads the local file of a FileMessage passed in Target. Any other target does
        /// nothing, and the return value is always string.Empty.
        /// </summary>
        string ReSendFile(ActionParamer para)
        {
            var msg = para.Target as FileMessage;
            if (msg != null)
            {
                var nowTime = ServerTsCalcuator.NowServerTimeStamp().ToString();
                var zensalioModule = new SendMediaMessageModule
                {
                    //必填 打点动作流程步骤开关开始标记
                    StepTraceStart = "1",
                    //必填 打点动作详情开关开始标记
                    DetailTraceStart = "suc",
                    //必填 打点记录初始时间戳
                    TsTraceStart = nowTime,
                    //必填 消息Buid
                    MsgBuid = msg.ConvBuid,
                    //必填 消息类型
                    MsgType = MessageContentType.File.ToString().ToLower(),
                    //必填 是否单聊双方在线
                    SingleOnline = Utils.IsGroupBuid(msg.ConvBuid) ? "null" : (para.BoolValue2 ? "1" : "0"),
                    //必填  校正时间
                    CorrectedTimestamp = nowTime,
                    //必填 Nerv开关
                    Nerv = "1",
                    //重试上传标记
                    Resend = "1",
                    //必填 文件类型
                    FileType = msg.FileExt
                };
                // A non-empty old TraceId is reused, so the resend continues under the same id.
                // Any module already under that id is removed first, and then the new one is
                // added.
                var oldTraceId = msg.TraceId;

                if (!string.IsNullOrEmpty(oldTraceId))
                {
                    zensalioModule.TraceId = oldTraceId;
                    zensalioModules.TryRemove(zensalioModule.TraceId, out SendMessageModule _);
                }
                zensalioModules.TryAdd(zensalioModule.TraceId, zensalioModule);

                // The trace starts from the original SentTimestamp, not from the resend time.
                StepTraceStartForce(zensalioModule, msg.SentTimestamp);

                zensalioModule.SenderTs = msg.SentTimestamp.ToString();

                StepRpc(zensalioModule, true);

                // These values stay on the message while the upload runs. A recognised failure
                // overwrites TimestampNano with -2 and saves it.
                msg.IsSending = true;
                msg.TimestampNano = -1L;

                // Runs once the upload completes. Only NERV_RET_OK continues to the send path.
                Action<CompletedCallbackArgs> onCompleted = result =>
                 {
                     var nervData = result.NervData;

                     //是否没有超时 && net没有断线
                     if (nervData.RetCode == NervRetCode.NERV_RET_OK)
                     {
                         // After a successful upload the failed copy is removed from the store
                         // and the chat, as ReSendUnackedMessages does, and the same parameters go
                         // through the normal file send, so the message is shown, stored as
                         // pending and sent again with the url just uploaded to.
                         DB.DBMarket.Instance.Execute(DB.Common.DBActionTypes.Delete, new ActionParamer { Target = msg });
                         Market.Instance.OnReceivedData(ActionTypes.ActionType_SendMessage, new TaskResult { Data = msg });
                         // FileInfo is read into a local, changed and written back, so SendModel
                         // holds the new url whether FileInfo is a value type or a reference type.
                         var fileInfo = para.SendModel.FileInfo;
                         fileInfo.FileUrl = result.FileUrl;
                         para.SendModel.FileInfo = fileInfo;
                         SendFileOnlyMessage(para);
                     }
                     else
                     {
                         // Only an error callback type, or a transfer detail whose state is
                         // upload-failed, counts as a failure. Any other non-OK result leaves
                         // TimestampNano at -1 and writes nothing to the DB.
                         if (nervData.CompleteCallbackType == NervCompleteCallbackType.NERV_COMPLETE_CALLBACK_TYPE_ERROR 
                            || (nervData.TransferDetail != null
                            && nervData.TransferDetail.Transfer.State == NervTransferState.NERV_TRANSFER_STATE_UPLOAD_FAIL))
                         {
                             msg.TimestampNano = -2L;

                             DB.DBMarket.Instance.Execute(DB.Common.DBActionTypes.Update, new ActionParamer
                             {
                                 Target = msg,
                             });
                         }
                     }
                 };
                // Upload progress is passed to an empty handler, so nothing is reported while the
                // upload runs.
                Action<ProgressCallbackArgs> onProgress = args =>
                {
                };
                // The upload is keyed by the message's KeyID and reads from LocalFilePath. Its
                // result arrives in onCompleted.
                ZensalioNervTask.Instance.UploadFile(msg.KeyID, msg.LocalFilePath, FileType.NERV_TRANSFER_TYPE_MSG, onCompleted, onProgress);
            }
            return string.Empty;
        }

        /// <summary>
        /// Forwards a photo to buid. A null photo returns at once. A ZensalioUrl takes precedence
        /// and sends a new Nerv-based message through SendFileMessage; otherwise an ObjectId is
        /// sent through SendPhotoMessage. If both are empty, the module is added to zensalioModules
        /// and nothing is sent.
        /// </summary>
        void SharePhoto(string buid, PhotoMessage photoMessage)
        {
            if (photoMessage == null)
            {
                return;
            }

            var nowTime = ServerTsCalcuator.NowServerTimeStamp().ToString();
            // Origin and target sizes both come from the source photo, so an 800x600 photo gives
            // "800" and "600" for both pairs.
            var zensalioModule = new SendMediaMessageModule
            {
                //必填 打点动作流程步骤开关开始标记
                StepTraceStart = "1",
                //必填 打点动作详情开关开始标记
                DetailTraceStart = "suc",
                //必填 打点记录初始时间戳
                TsTraceStart = nowTime,
                //必填 消息Buid
                MsgBuid = buid,
                //必填 消息类型
                MsgType = MessageContentType.Photo.ToString().ToLower(),
                //必填  校正时间
                CorrectedTimestamp = nowTime,
                //必填 是否转发
                Share = "1",
                //必填 是否复制 Object
                IsCopyObject = "1",
                //必填 原始发送图片宽度
                OriginWidth = photoMessage.Width.ToString(),
                //必填 原始发送图片高度
                OriginHeight = photoMessage.Height.ToString(),
                //必填 目标发送图片宽度
                TargetWidth = photoMessage.Width.ToString(),
                //必填 目标发送图片高度
                TargetHeight = photoMessage.Height.ToString(),
            };
            // The TraceId is needed by both branches' message builders, so the module is
            // registered before branching.
            zensalioModules.TryAdd(zensalioModule.TraceId, zensalioModule);

            if (!string.IsNullOrEmpty(photoMessage.ZensalioUrl))
            {
                PhotoMessage msg = MessageConvert.MakeSharePhotoMessage_Nerv(photoMessage, buid, zensalioModule.TraceId);
                StepTraceStartForce(zensalioModule, msg.SentTimestamp);

                zensalioModule.SenderTs = msg.SentTimestamp.ToString();
                SetOwner(msg);
                Market.Instance.OnReceivedData(ActionTypes.MakeMySendedMessage, new TaskResult { Data = msg });

                DB.DBMarket.Instance.Execute(DB.Common.DBActionTypes.Add, new ActionParamer
                {
                    Target = msg,
                });
                StepStoreMsg(zensalioModule, true);

                // This path has no unacked tracking and no dispatcher ack callback.
                StepRpc(zensalioModule, true);
                // A null result only records a failed RPC result and leaves the module registered.
                // Reading a non-null result has no try here, so an exception ends the callback
                // before cleanup.
                Action<JToken> onSuccessCallback = result =>
                   {
                       if (result != null)
                       {
                           msg.SetPreTs(result.Value<long>("prev_im_ts"));
                           var ts_nano = result.Value<long>("timestamp_nano");
                           msg.TimestampNano = ts_nano;
                           StepRpcResult(zensalioModule, true);

                           zensalioModule.SenderTs = ts_nano.ToString();

                           DB.DBMarket.Instance.Execute(DB.Common.DBActionTypes.Update, new ActionParamer
                           {
                               Target = msg,
                           });
                           Market.Instance.OnReceivedData(ActionTypes.MakeMySendedMessage, new TaskResult { Data = msg, TimeStamp = ts_nano });

                           WriteDBMsgChain(msg, ts_nano);
                           StepUpdateMsg(zensalioModule, true);
                           zensalioModules.TryRemove(zensalioModule.TraceId, out SendMessageModule _);
                           BaseManager<ZalteLioManager>.Instance.ReadyReport(zensalioModule, false);
                           return;
                       }
                       StepRpcResult(zensalioModule, false);
                   };
                // A fresh MsgSendModel is built from the new message rather than reusing a
                // caller's model.
                ActionParamer itemParamer = new ActionParamer
                {
                    SendModel = new MsgSendModel
                    {
                        Buid = buid,
                        Content = msg.Msg,
                        Imdata = msg.Edata.Value<JObject>("imdata"),
                    },
                    TimeStamp0 = msg.SentTimestamp,
                    SuccessCallback = onSuccessCallback
                };
                NetMarket.Instance.Work(NetActionTypes.SendFileMessage, itemParamer);
            }
            else if (!string.IsNullOrEmpty(photoMessage.ObjectId))
            {
                // The photo id is first set with null params. The success callback replaces them
                // with the server's object_id and type_specific_params.
                PhotoMessage msg = MessageConvert.MakeSharePhotoMessage(buid, photoMessage.ObjectId, photoMessage.Width, photoMessage.Height, zensalioModule.TraceId);
                msg.SetPhotoId(photoMessage.ObjectId, null);

                StepTraceStartForce(zensalioModule, msg.SentTimestamp);
                zensalioModule.SenderTs = msg.SentTimestamp.ToString();

                SetOwner(msg);
                Market.Instance.OnReceivedData(ActionTypes.MakeMySendedMessage, new TaskResult { Data = msg });

                DB.DBMarket.Instance.Execute(DB.Common.DBActionTypes.Add, new ActionParamer
                {
                    Target = msg,
                });

                StepStoreMsg(zensalioModule, true);

                StepRpc(zensalioModule, true);
                Action<JToken> onSuccessCallback = result =>
                {
                    // The reply is read from the first element of result. An "error" key sets
                    // TimestampNano to -2, saves the message, records failure and returns, so the
                    // module stays in zensalioModules.
                    JObject response = result[0] as JObject;
                    if (response.ContainsKey("error"))
                    {
                        msg.TimestampNano = -2L;
                        DB.DBMarket.Instance.Execute(DB.Common.DBActionTypes.Update, new ActionParamer
                        {
                            Target = msg,
                        });
                        StepRpcResult(zensalioModule, false);
                        return;
                    }
                    msg.SetPreTs(response.Value<long>("prev_im_ts"));
                    // The server's object_id and type_specific_params replace the values set when
                    // the message was created.
                    msg.SetPhotoId(response.Value<string>("object_id"), response.Value<JObject>("type_specific_params"));
                    var ts_nano = response.Value<long>("timestamp_nano");
                    msg.TimestampNano = ts_nano;
                    DB.DBMarket.Instance.Execute(DB.Common.DBActionTypes.Update, new ActionParamer
                    {
                        Target = msg,
                    });
                    StepRpcResult(zensalioModule, true);

                    zensalioModule.SenderTs = ts_nano.ToString();
                    Market.Instance.OnReceivedData(ActionTypes.MakeMySendedMessage, new TaskResult { Data = msg, TimeStamp = ts_nano });

                    WriteDBMsgChain(msg, ts_nano);
                    StepUpdateMsg(zensalioModule, true);
                    zensalioModules.TryRemove(zensalioModule.TraceId, out SendMessageModule _);
                    BaseManager<ZalteLioManager>.Instance.ReadyReport(zensalioModule, false);
                };

                // The object id goes in Str0, and SendModel carries only buid and imdata, with no
                // Content as the url branch has.
                ActionParamer itemParamer = new ActionParamer
                {
                    Str0 = photoMessage.ObjectId,
                    SendModel = new MsgSendModel
                    {
                        Buid = buid,
                        Imdata = msg.Edata.Value<JObject>("imdata"),
                    },
                    TimeStamp0 = msg.SentTimestamp,
                    SuccessCallback = onSuccessCallback
                };
                NetMarket.Instance.Work(NetActionTypes.SendPhotoMessage, itemParamer);
            }
        }
    }
}
