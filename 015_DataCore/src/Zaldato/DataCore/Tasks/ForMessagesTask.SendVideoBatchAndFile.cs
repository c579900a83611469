/*
 * Sends video and file messages by storing each one locally as a sent message first and then
 * finishing it from asynchronous upload and server callbacks. The video path uploads the file and
 * its thumbnail in one batch call, and that response already carries the server fields that
 * complete the message. The file path uploads first, then sends the message over the network as a
 * separate step and waits for a respond callback and an ack callback. Both paths share the
 * zensalioModules map, keyed by TraceId, whose SendMediaMessageModule entry is filled in step by
 * step and handed to ZalteLioManager for reporting. Both methods return before any callback runs.
 */
using Zaldato.CommonLog;
using Zaldato.CommonHelper;
using Zaldato.ChannelNetwork;
using Zaldato.DataCommon;
using Zaldato.DataCore.Internal;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Zaldato.DB.Common;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;

namespace Zaldato.DataCore.Tasks
{
    /// <summary> 消息相关 任务 </summary>
    sealed partial class ForMessagesTask : BaseTask
    {
        #region SendVideoMessage_NervBatch 发送视频消息
        /// <summary>
        /// Returns null at once; the caller learns the outcome only through para's delegates:
        /// onDispatcherAckCallback on success, ActionByDouble for progress and ActionByString with
        /// the uploaded file url.
        /// </summary>
        private object SendVideoMessage_NervBatch(ActionParamer para)
        {
            LogHelper.Info("SendVideMessage_NervBatch: start");
            //bigo统计
            String tsTime = ServerTsCalcuator.NowServerTimeStamp().ToString();
            // SingleOnline is "null" for a group buid and otherwise "1" or "0" from
            // para.BoolValue2; OriginalSize and Size both start as the source file size.
            SendMediaMessageModule zensalioModule = new SendMediaMessageModule
            {
                StepTraceStart = "1",
                DetailTraceStart = "suc",
                TsTraceStart = tsTime,
                MsgBuid = para.SendModel.Buid,
                MsgType = MessageContentType.Video.ToString().ToLower(),
                SingleOnline = Utils.IsGroupBuid(para.SendModel.Buid) ? "null" : para.BoolValue2 ? "1" : "0",
                CorrectedTimestamp = tsTime,
                Nerv = "1",
                NervBatch = "1",
                OriginalSize = para.SendModel.FileInfo.FileSize.ToString(),
                Size = para.SendModel.FileInfo.FileSize.ToString()
            };
            // The module is kept in zensalioModules under its TraceId until the upload callback
            // reports it; the same TraceId is passed into the message so both refer to one send.
            this.zensalioModules.TryAdd(zensalioModule.TraceId, zensalioModule);
            //生成消息
            zensalioModule.TsMakeMsgStart = ServerTsCalcuator.NowServerTimeStamp().ToString();
            // The TraceId passed here ties the message to the statistics entry stored just above.
            VideoMessage msg = MessageConvert.MakeVideoMessage(para.SendModel, zensalioModule.TraceId, false, true);
            // A missing thumbnail is only recorded as FFmpegError and logged; the send goes on,
            // and the upload below still receives msg.LocalThumbUrl as it is.
            if (String.IsNullOrEmpty(msg.LocalThumbUrl) || !File.Exists(msg.LocalThumbUrl))
            {
                //bigo统计
                zensalioModule.FFmpegError = "make video thumb error";
                LogHelper.Error("SendVideMessage_NervBatch: MakeVideoMessage finish: thumb error");
            }
            else
            {
                LogHelper.Info("SendVideMessage_NervBatch: MakeVideoMessage finish");
            }
            zensalioModule.TsMakeMsgFinish = ServerTsCalcuator.NowServerTimeStamp().ToString();
            //bigo统计
            zensalioModule.OriginWidth = zensalioModule.TargetWidth = msg.Width.ToString();
            zensalioModule.OriginHeight = zensalioModule.TargetHeight = msg.Height.ToString();
            zensalioModule.Duration = msg.Duration.ToString();
            zensalioModule.OriginFrameRate = zensalioModule.FrameRate = msg.FrameRate.ToString();
            StepTraceStartForce(zensalioModule, msg.SentTimestamp);
            //bigo统计
            zensalioModule.SenderTs = msg.SentTimestamp.ToString();
            //将发送者设置为当前用户
            SetOwner(msg);
            //消息插入内存
            Market.Instance.OnReceivedData(ActionTypes.MESSAGE_INSERT_SENT, new TaskResult() { Data = msg });
            //将消息插入数据库
            DBMarket.Instance.Execute(DBActionTypes.Add, new ActionParamer { Target = msg });
            //bigo统计
            StepStoreMsg(zensalioModule, true);
            StepRpc(zensalioModule, true);
            // The caller's ack delegate is captured here so the upload callback can invoke it
            // after msg has been marked Acked.
            var callback = para.onDispatcherAckCallback;
            //上传文件
            Action<CompletedCallbackArgs> successCallback = (result) =>
            {
                //bigo统计
                try
                {
                    // There are three failure outcomes: IsError is set, "status" is not "success",
                    // or result.files or result.object_data is missing. Each marks msg SendFailed
                    // with TimestampNano -2, persists it through DBUpdateByModel and raises
                    // SEND_MEDIA_MSG_FAILED with "send_video" and the error code.
                    if (!result.IsError)
                    {
                        var jsonResult = JObject.Parse(result.ResultJson);
                        if (jsonResult.Value<string>("status") != "success")
                        {
                            LogHelper.Error("SendVideMessage_NervBatch error:" + result.ResultJson);
                            // On this path NervError holds the bare error code, while the IsError
                            // branch below prefixes it with "nerv error:".
                            zensalioModule.NervError = result.ErrorCode.ToString();
                            msg.SendFailed = true;
                            msg.TimestampNano = -2;
                            ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Target = msg });
                            Market.Instance.Monitor(LogTypes.SEND_MEDIA_MSG_FAILED, new ActionParamer { Str0 = "send_video", Str1 = result.ErrorCode.ToString() });

                            StepRpcResult(zensalioModule, false);
                            StepUploadResult(zensalioModule, false);
                            this.zensalioModules.TryRemove(zensalioModule.TraceId, out _);
                            ZalteLioManager.Instance.ReadyReport(zensalioModule);

                            return;
                        }
                        var result0 = jsonResult.Value<JObject>("result");
                        var files = result0.Value<JObject>("files");
                        var object_data = result0.Value<JObject>("object_data");
                        if (object_data == null || files == null)
                        {
                            LogHelper.Error("SendVideMessage_NervBatch error:" + result.ResultJson);
                            zensalioModule.NervError = result.ErrorCode.ToString();
                            msg.SendFailed = true;
                            msg.TimestampNano = -2;
                            ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Target = msg });
                            Market.Instance.Monitor(LogTypes.SEND_MEDIA_MSG_FAILED, new ActionParamer { Str0 = "send_video", Str1 = result.ErrorCode.ToString() });

                            StepRpcResult(zensalioModule, false);
                            StepUploadResult(zensalioModule, false);
                            this.zensalioModules.TryRemove(zensalioModule.TraceId, out _);
                            ZalteLioManager.Instance.ReadyReport(zensalioModule);

                            return;
                        }
                        // The remote urls come from the "files" object: object_url becomes
                        // ZensalioUrl and thumbnail_url becomes ThumbnailUrl.
                        msg.ZensalioUrl = files.Value<string>("object_url");
                        msg.ThumbnailUrl = files.Value<string>("thumbnail_url");
                        //将文件路径复制到缓存
                        para.ActionByString?.Invoke(result.FileUrl);
                        //bigo统计
                        StepUploadResult(zensalioModule, true);

                        // object_data supplies the updated edata, prev_im_ts and timestamp_nano,
                        // so no separate message send follows the batch upload.
                        MessageConvert.UpdateVideoEdata_NervBatch(msg, object_data);
                        msg.SendFailed = false;
                        msg.SetPreTs(object_data.Value<long>("prev_im_ts"));
                        // The server's timestamp_nano is reused as SenderTs in the statistics, as
                        // TimeStamp for the memory update and as the key passed to
                        // WriteDBMsgChain.
                        var timestampNano = object_data.Value<long>("timestamp_nano");
                        //bigo统计
                        StepRpcResult(zensalioModule, true);
                        zensalioModule.SenderTs = timestampNano.ToString();
                        DBMarket.Instance.Execute(DBActionTypes.Update, new ActionParamer { Target = msg });

                        //最后再进行消息更新，需先update db
                        Market.Instance.OnReceivedData(ActionTypes.MESSAGE_INSERT_SENT, new TaskResult() { Data = msg, TimeStamp = timestampNano });
                        WriteDBMsgChain(msg, timestampNano);
                        // Acked is set and the caller's ack delegate runs only on this success
                        // path; none of the failure branches in this callback invoke it.
                        msg.Acked = true;
                        callback?.Invoke();

                        // Msg_id is a fresh random 8-character string, not the message KeyID, and
                        // Scene is Group or Single depending on the buid.
                        var imSendModule = new ImSendModule
                        {
                            Msg_id = Utils.GetRandomString(8),
                            Buid = para.SendModel.Buid,
                            Scene = Utils.IsGroupBuid(para.SendModel.Buid) ? ImSendModule.SceneType.Group : ImSendModule.SceneType.Single,
                            MessageType = ImSendModule.ImType.Video,
                            IsReSend = ImSendModule.ReSendType.NoReSend,
                            IsAtMember = ImSendModule.AtMemberType.No,
                            IsAtAll = ImSendModule.AtAllType.No,
                        };
                        ZalteLioManager.Instance.ReadyReport(imSendModule);

                        //bigo统计
                        StepUpdateMsg(zensalioModule, true);
                    }
                    else
                    {
                        var logMessage = string.Format("{0}{1}", "SendVideoMessage_NervBatch error:", result.ErrorCode);
                        LogHelper.Error(logMessage);
                        zensalioModule.NervError = "nerv error:" + result.ErrorCode.ToString();
                        msg.SendFailed = true;
                        msg.TimestampNano = -2;
                        ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Target = msg });
                        Market.Instance.Monitor(LogTypes.SEND_MEDIA_MSG_FAILED, new ActionParamer { Str0 = "send_video", Str1 = result.ErrorCode.ToString() });

                        //bigo统计
                        StepRpcResult(zensalioModule, false);
                        StepUploadResult(zensalioModule, false);
                    }
                }
                catch (Exception e)
                {
                    //bigo统计
                    StepRpcResult(zensalioModule, false);
                    // The exception path marks msg as failed in memory only, with no database
                    // update, monitor event or TimestampNano change.
                    msg.SendFailed = true;
                    var logMessage = string.Format("{0}{1}", "SendVideoMessage_NervBatch error:", e);
                    LogHelper.Error(logMessage);
                    zensalioModule.NervError = e.Message;
                }
                finally
                {
                    // Every path through the upload callback ends here, so the statistics entry is
                    // always dropped from zensalioModules and reported once the callback finishes,
                    // whether the send succeeded, failed or threw.
                    zensalioModules.TryRemove(zensalioModule.TraceId, out _);
                    ZalteLioManager.Instance.ReadyReport(zensalioModule);
                }
            };
            Action<ProgressCallbackArgs> progress = (result) =>
            {
                // Percent is divided by 100.0, so both msg.SendProgress and ActionByDouble get a
                // fraction; for example, a Percent of 45 gives 0.45.
                msg.SendProgress = result.Percent / 100.0;
                para.ActionByDouble?.Invoke(result.Percent / 100.0);
            };
            // The batch upload carries the message key, both local paths, the buid and the
            // "imdata" part of msg.Edata, which is why its response already contains the
            // server-side message fields read in successCallback.
            ZensalioNervTask.Instance.UploadFileBatch(msg.KeyID, msg.LocalFilePath, msg.LocalThumbUrl, para.SendModel.Buid, msg.Edata.Value<JObject>("imdata"), FileType.Video, successCallback, progress);
            return null;
        }
        #endregion

        #region SendFileMessage_Nerv 发送文件消息
        /// <summary>
        /// Returns string.Empty at once; the upload and the network send that follows it finish
        /// later, in callbacks.
        /// </summary>
        private string SendFileMessage_Nerv(ActionParamer para)
        {
            //bigo统计
            String tsTime = ServerTsCalcuator.NowServerTimeStamp().ToString();
            SendMediaMessageModule zensalioModule = new SendMediaMessageModule
            {
                StepTraceStart = "1",
                DetailTraceStart = "suc",
                TsTraceStart = tsTime,
                MsgBuid = para.SendModel.Buid,
                MsgType = MessageContentType.File.ToString().ToLower(),
                SingleOnline = Utils.IsGroupBuid(para.SendModel.Buid) ? "null" : para.BoolValue2 ? "1" : "0",
                CorrectedTimestamp = tsTime,
                Nerv = "1"
            };
            this.zensalioModules.TryAdd(zensalioModule.TraceId, zensalioModule);
            //bigo统计
            var fileExtension = Path.GetExtension(para.SendModel.FileInfo.FullPath);
            // Path.GetExtension keeps the leading dot, which Remove(0, 1) strips; for example,
            // "report.pdf" gives "pdf". With no extension, FileInfo.FileExt is used, or "" if that
            // is null.
            if(!String.IsNullOrEmpty(fileExtension))
            {
                zensalioModule.FileType = fileExtension.Remove(0, 1);
            }
            else
            {
                zensalioModule.FileType = para.SendModel.FileInfo.FileExt??"";
            }

            FileMessage msg = MessageConvert.MakeFileMessage(para.SendModel, zensalioModule.TraceId);
            //bigo统计
            zensalioModule.Size = zensalioModule.OriginalSize = para.SendModel.FileInfo.FileSize.ToString();
            StepTraceStartForce(zensalioModule, msg.SentTimestamp);
            zensalioModule.SenderTs = msg.SentTimestamp.ToString();
            //将发送者设置为当前用户
            SetOwner(msg);
            //消息插入内存
            Market.Instance.OnReceivedData(ActionTypes.MESSAGE_INSERT_SENT, new TaskResult { Data = msg });
            //将消息插入数据库
            DBMarket.Instance.Execute(DBActionTypes.Add, new ActionParamer { Target = msg });
            //bigo统计
            StepStoreMsg(zensalioModule, true);
            StepRpc(zensalioModule, true);

            var callback = para.onDispatcherAckCallback;
            // A null ActionByObject is skipped by the ?. call below.
            Action<CompletedCallbackArgs> completedCallback = para.ActionByObject;
            var progressCallback = para.ActionByDouble;
            //上传文件
            Action<CompletedCallbackArgs> successCallback = (result) =>
            {
                // The caller's completion delegate receives the raw upload result before msg's
                // status fields are updated.
                completedCallback?.Invoke(result);
                // A failed upload sets UploadFailed, SendFailed and TimestampNano -2, raises
                // SEND_MEDIA_MSG_FAILED with "send_files" and returns without sending the message
                // over the network.
                msg.FileStatus = result.IsError ? FileStatusEnum.UploadFailed : FileStatusEnum.UploadSuccessed;
                msg.FileUrl = result.FileUrl;
                msg.SendFailed = result.IsError;
                if (msg.SendFailed)
                {
                    msg.TimestampNano = -2;
                    ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Target = msg });
                    Market.Instance.Monitor(LogTypes.SEND_MEDIA_MSG_FAILED, new ActionParamer { Str0 = "send_files", Str1 = result.ErrorCode.ToString() });

                    //bigo统计
                    StepRpcResult(zensalioModule, false);
                    StepUploadResult(zensalioModule, false);
                    return;
                }
                //bigo统计
                StepUploadResult(zensalioModule, true);

                // UpdateFileEdata runs after FileUrl has been set. The message is then registered
                // in unackedMessages with the caller's ack delegate before the send, and
                // messageOnAck removes it again.
                MessageConvert.UpdateFileEdata(msg);//更新文件消息的edata
                unackedMessages.TryAdd(msg, callback);
                // A null response counts as a failed RPC step. Otherwise prev_im_ts and
                // timestamp_nano are applied, and an exception while reading them is also recorded
                // as a failed RPC step.
                Action<JToken> messageOnRespond = (JToken response) =>
                {
                    if (response != null)
                    {
                        try
                        {
                            msg.SetPreTs(response.Value<long>("prev_im_ts"));
                            var timestampNano = response.Value<long>("timestamp_nano");
                            msg.TimestampNano = timestampNano;
                            //bigo统计
                            StepRpcResult(zensalioModule, true);
                            zensalioModule.SenderTs = timestampNano.ToString();
                            DBMarket.Instance.Execute(DBActionTypes.Update, new ActionParamer { Target = msg }); //最后再进行消息更新，需先update db
                            Market.Instance.OnReceivedData(ActionTypes.MESSAGE_INSERT_SENT, new TaskResult { Data = msg, TimeStamp = timestampNano });
                            WriteDBMsgChain(msg, timestampNano);

                            //bigo统计
                            StepUpdateMsg(zensalioModule, true);
                        }
                        catch (Exception)
                        {
                            //bigo统计
                            StepRpcResult(zensalioModule, false);
                        }
                        finally
                        {
                            // This removal and report of the statistics entry happen only when a
                            // non-null response arrived.
                            zensalioModules.TryRemove(zensalioModule.TraceId, out _);
                            ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                        return;
                    }
                    //bigo统计
                    StepRpcResult(zensalioModule, false);
                };//收到服务器请求结果之后，转换isAcked状态。

                // Runs when the dispatcher acks the push. It marks msg Acked, drops it from
                // unackedMessages, calls the caller's delegate and reports an ImSendModule of type
                // File.
                Action messageOnAck = () =>
                {
                    msg.Acked = true;
                    unackedMessages.TryRemove(msg, out _);
                    if (callback != null)
                    {
                        callback.Invoke();
                    }

                    var imSendModule = new ImSendModule
                    {
                        Msg_id = Utils.GetRandomString(8),
                        Buid = para.SendModel.Buid,
                        Scene = Utils.IsGroupBuid(para.SendModel.Buid) ? ImSendModule.SceneType.Group : ImSendModule.SceneType.Single,
                        MessageType = ImSendModule.ImType.File,
                        IsReSend = ImSendModule.ReSendType.NoReSend,
                        IsAtMember = ImSendModule.AtMemberType.No,
                        IsAtAll = ImSendModule.AtAllType.No,
                    };
                    ZalteLioManager.Instance.ReadyReport(imSendModule);
                    return;
                }; //pushMessage发送完成 即ack
                // The shared SendModel is modified in place so the network request carries the
                // text built by MakeFileMessage and the imdata produced by UpdateFileEdata.
                para.SendModel.Content = msg.Msg;
                para.SendModel.Imdata = msg.Edata.Value<JObject>("imdata");
                // SuccessCallback routes the server response to messageOnRespond and
                // onDispatcherAckCallback routes the ack to messageOnAck; TimeStamp0 carries the
                // message's SentTimestamp.
                ActionParamer ackarg = new ActionParamer { SendModel = para.SendModel, TimeStamp0 = msg.SentTimestamp, SuccessCallback = messageOnRespond, onDispatcherAckCallback = messageOnAck };
                //文件小助手
                if (IsFileHelper(para.SendModel.Buid))
                {
                    // Buids for which IsFileHelper is true go through
                    // SEND_MESSAGE_NERV_FILE_HELPER and all others through MESSAGE_SEND_NERV, both
                    // with the same ackarg.
                    NetMarket.Instance.Work(NetActionTypes.SEND_MESSAGE_NERV_FILE_HELPER, ackarg);
                }
                else
                {
                    NetMarket.Instance.Work(NetActionTypes.MESSAGE_SEND_NERV, ackarg);
                    return;
                }
            };
            Action<ProgressCallbackArgs> progress = (result) =>
            {
                // Unlike the video path, the percent is passed on unscaled; for example, 45
                // reaches the delegate as 45.0.
                msg.ProgressPercent = result.Percent;
                progressCallback?.Invoke((double)result.Percent);
            };
            // This is a single-file upload with no thumbnail or imdata; the message itself is sent
            // only after the upload succeeds, from successCallback.
            ZensalioNervTask.Instance.UploadFile(msg.KeyID, msg.LocalFilePath, FileType.File, successCallback, progress);
            return string.Empty;
        }
        #endregion
    }
}
