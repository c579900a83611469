/*
 * Sends a video message in two variants: an upload through MediaUploaderTask followed by a network
 * send, and a Nerv variant that uploads through ZensalioNervTask. Both variants follow the same
 * setup order. They build a SendMediaMessageModule trace and register it in zensalioModules by
 * TraceId. They then create the VideoMessage, refresh the UI and add the database row before any
 * upload begins. Upload and send results arrive through nested callbacks, which apply server
 * fields to the message, update the row, write the message chain and report the trace. Progress
 * callbacks store the value on msg.SendProgress and forward it to the caller.
 */
using Zaldato.ChannelNetwork;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;
using Zaldato.DB.Common;
using Zaldato.DataCommon;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using System;
using Newtonsoft.Json.Linq;
using Zaldato.DataCore.Internal;
using Zaldato.ZalteLio.Modules;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Zaldato.DataCore.Tasks
{
    sealed partial class ForMessagesTask : BaseTask
    {
        /// <summary>
        /// Returns whatever MediaUploaderTask.UploadVideo returns; everything after the upload,
        /// including the network send, runs inside the callback handed to it.
        /// </summary>
        private string SendVideoMessage(ActionParamer para)
        {
            // Captured once so the trace start time and the corrected timestamp carry the same
            // value.
            string preScenTime = ServerTsCalcuator.NowServerTimeStamp().ToString();

            // SingleOnline is "null" for group buids, otherwise "1" or "0" from BoolValue2; for a
            // non-group buid with BoolValue2 true it becomes "1". OriginalSize and Size both take
            // the file size.
            SendMediaMessageModule zensalioModule = new SendMediaMessageModule()
            {
                StepTraceStart = "1",
                DetailTraceStart = "suc",
                TsTraceStart = preScenTime,
                MsgBuid = para.SendModel.Buid,
                MsgType = MessageContentType.Video.ToString().ToLower(),
                SingleOnline = para.SendModel.Buid.IsGroupBuid() ? "null" : (para.BoolValue2 ? "1" : "0"),
                CorrectedTimestamp = preScenTime,
                OriginalSize = para.SendModel.FileInfo.FileSize.ToString(),
                Size = para.SendModel.FileInfo.FileSize.ToString()
            };
            // Registered before the message is built because MakeVideoMessage receives the
            // TraceId; TryAdd leaves an existing entry with the same key untouched.
            zensalioModules.TryAdd(zensalioModule.TraceId, zensalioModule);
            VideoMessage msg = MessageConvert.MakeVideoMessage(para.SendModel, zensalioModule.TraceId);
            // Target and origin dimensions are copied from the message, so both pairs start equal.
            zensalioModule.TargetWidth = zensalioModule.OriginWidth = msg.Width.ToString();
            zensalioModule.TargetHeight = zensalioModule.OriginHeight = msg.Height.ToString();
            zensalioModule.Duration = msg.Duration.ToString();            
            zensalioModule.FrameRate = zensalioModule.OriginFrameRate = msg.FrameRate.ToString();
            // Restamps the trace start against the message's own sent timestamp, which is also
            // recorded as SenderTs below.
            StepTraceStartForce(zensalioModule, msg.SentTimestamp);
            zensalioModule.SenderTs = msg.SentTimestamp.ToString();
            // Owner is set before the message is shown and stored, so the UI refresh and the new
            // row both carry it.
            SetOwner(msg);
            Market.Instance.OnReceivedData(ActionTypes.RefreshUI, new TaskResult
            {
                Data = msg
            });
            // The row is added before the upload starts, so the message exists locally while the
            // video is still uploading.
            Zaldato.DB.DBMarket.Instance.Execute(DBActionTypes.Add, new ActionParamer
            {
                Target = msg
            });
            StepStoreMsg(zensalioModule, true);
            StepRpc(zensalioModule, true);
            // Stores each progress value on the message and passes the same value to the caller's
            // double callback.
            Action<double> progressCallback = progress =>
            {
                msg
                .SendProgress = progress;
                para.ActionByDouble?.Invoke(progress);
            };
            // Forces progress to 1 and hands the upload result string to the caller.
            Action<string> messageSuccessCallback = result =>
            {
                msg.SendProgress = 1;
                para.ActionByString?.Invoke(result);
            };
            LogHelper.Info(string.Format("[UploadVideo start]:{0}", para.SendModel.FileInfo.FullPath), "SendVideoMessage");
            // The completion callback receives the video id, and progressCallback is passed as the
            // last argument.
            return MediaUploaderTask.Instance.UploadVideo(para.SendModel.FileInfo.FullPath, ZALDATO.Instance.User.Uid, videoId =>
            {
                // A null or empty id is treated as an upload failure and takes the else branch.
                if (!string.IsNullOrEmpty(videoId))
                {
                    StepUploadResult(zensalioModule, true);
                    LogHelper.Info(string.Format("[UploadVideo end]:{0}", para.SendModel.FileInfo.FullPath), "SendVideoMessage");
                    Action<JToken> sendSuccessAction = result =>
                    {
                        try
                        {
                            // The response must be an array whose first element is an object; any
                            // other shape throws a cast exception, caught below, and the update,
                            // UI refresh and chain write are skipped.
                            var jobj = (JObject)((JArray)result)[0];
                            // prev_im_ts, object_id with type_specific_params, and timestamp_nano
                            // are all read from that first element.
                            msg.SetPreTs(jobj.Value<long>("prev_im_ts"));
                            msg.SetVideoId(jobj.Value<string>("object_id"), jobj.Value<JObject>("type_specific_params"));
                            var senderTs = jobj.Value<Int64>("timestamp_nano");
                            msg.TimestampNano = senderTs;
                            // The row is written once the server fields are applied.
                            Zaldato.DB.DBMarket.Instance.Execute(DBActionTypes.Update, new ActionParamer
                            {
                                Target = msg
                            });
                            // The RPC step is marked successful only after the row update has run.
                            StepRpcResult(zensalioModule, true);
                            zensalioModule.SenderTs = senderTs.ToString();
                            // A second UI refresh, now carrying the server timestamp.
                            Market.Instance.OnReceivedData(ActionTypes.RefreshUI, new TaskResult
                            {
                                Data = msg,
                                TimeStamp = senderTs
                            });
                            Market.Instance.Monitor(LogTypes.SendMessage, new ActionParamer()
                            {
                                Str0 = "send_video",
                                Str1 = "send_success"
                            });
                            // The message chain is written with the server timestamp after the row
                            // update.
                            WriteDBMsgChain(msg, senderTs);
                            StepUpdateMsg(zensalioModule, true);
                            // Builds a separate send report with a random 8-character id; the
                            // scene is Group or Single, chosen by the same group check as
                            // SingleOnline.
                            var module = new ImSendModule()
                            {
                                Msg_id = Utils.GetRandomString(8),
                                Buid =  para.SendModel.Buid,
                                Scene = para.SendModel.Buid.IsGroupBuid() ? ImSendModule.SceneType.Group : ImSendModule.SceneType.Single,
                                MessageType = ImSendModule.ImType.Video,
                                IsReSend = ImSendModule.ReSendType.NoReSend,
                                IsAtMember = ImSendModule.AtMemberType.No,
                                IsAtAll = ImSendModule.AtAllType.No,
                                Object_id = videoId                                
                            };
                            // Queues the send report before the finally block reports the trace
                            // module.
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(module);
                        }
                        catch (Exception e)
                        {
                            // Only the RPC step is marked failed here; msg.SendFailed and the
                            // stored timestamp are left as they were.
                            StepRpcResult(zensalioModule, false);
                        }
                        finally
                        {
                            // Runs on success and on exception alike, so the trace is removed from
                            // zensalioModules and reported exactly once per send attempt.
                            SendMessageModule module;
                            zensalioModules.TryRemove(zensalioModule.TraceId,out module);
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                    };
                    // Imdata is taken from the message's Edata so the network request carries the
                    // same imdata as the stored message.
                    para.SendModel.Imdata = msg.Edata.Value<JObject>("imdata");
                    // Str0 carries the uploaded video id and TimeStamp0 the local sent timestamp;
                    // sendSuccessAction runs when the network layer reports success.
                    ActionParamer msgActionPara = new ActionParamer()
                    {
                        Str0 = videoId,
                        SendModel = para.SendModel,
                        TimeStamp0 = msg.SentTimestamp,
                        SuccessCallback = sendSuccessAction
                    };
                    NetMarket.Instance.Work(NetActionTypes.SendVideoMessage, msgActionPara);
                }
                else
                {
                    // On upload failure the message is never sent: it is marked failed and stored
                    // with -2, as the Nerv path does, both steps are recorded as failed and the
                    // trace is reported.
                    msg.SendFailed = true;
                    msg.TimestampNano = -2;
                    ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Target = msg });
                    StepRpcResult(zensalioModule, false);
                    StepUploadResult(zensalioModule, false);
                    zensalioModules.TryRemove(zensalioModule.TraceId, out var _);
                    ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                }
                // Runs on both upload success and failure, so the caller's string callback can
                // receive a null or empty videoId, and SendProgress is set to 1 even when the
                // upload failed; SendFailed tells the two apart.
                messageSuccessCallback?.Invoke(videoId);
            }, progressCallback);
        }

        /// <summary>
        /// Always returns null at once; every result of the Nerv path comes back through the
        /// upload, thumbnail, send and dispatcher-ack callbacks.
        /// </summary>
        private object SendVideoMessage_Nerv(ActionParamer para)
        {
            string preScenTime = ServerTsCalcuator.NowServerTimeStamp().ToString();

            // Nerv = "1" marks this trace as the Nerv path; sizes are filled in after the message
            // is created.
            var zensalioModule = new SendMediaMessageModule()
            {
                StepTraceStart = "1",
                DetailTraceStart = "suc",
                TsTraceStart = preScenTime,
                MsgBuid = para.SendModel.Buid,
                MsgType = MessageContentType.Video.ToString().ToLower(),
                SingleOnline = para.SendModel.Buid.IsGroupBuid() ? "null" : (para.BoolValue2 ? "1" : "0"),
                CorrectedTimestamp = preScenTime,
                Nerv = "1"
            };
            zensalioModules.TryAdd(zensalioModule.TraceId, zensalioModule);
            // The extra true argument is the only difference from the message construction in the
            // first path.
            VideoMessage msg = MessageConvert.MakeVideoMessage(para.SendModel, zensalioModule.TraceId, true);
            zensalioModule.TargetWidth = zensalioModule.OriginWidth = msg.Width.ToString();
            zensalioModule.TargetHeight = zensalioModule.OriginHeight = msg.Height.ToString();
            zensalioModule.Duration = msg.Duration.ToString();
            zensalioModule.OriginalSize = zensalioModule.Size = para.SendModel.FileInfo.FileSize.ToString();
            zensalioModule.FrameRate = zensalioModule.OriginFrameRate = msg.FrameRate.ToString();
            StepTraceStartForce(zensalioModule, msg.SentTimestamp);
            zensalioModule.SenderTs = msg.SentTimestamp.ToString();
            SetOwner(msg);
            Market.Instance.OnReceivedData(ActionTypes.RefreshUI, new TaskResult
            {
                Data = msg
            });
            Zaldato.DB.DBMarket.Instance.Execute(DBActionTypes.Add, new ActionParamer
            {
                Target = msg
            });
            StepStoreMsg(zensalioModule, true);
            StepRpc(zensalioModule, true);
            // The caller's ack callback is captured before the nested lambdas so each of them uses
            // the same instance.
            Action callback = para.onDispatcherAckCallback;
            // SendProgress becomes 1 whether the upload succeeded or not; SendFailed, copied from
            // IsError, tells the two apart.
            Action<CompletedCallbackArgs> uploadSuccessHandler = result =>
            {
                msg.SendFailed = result.IsError;
                msg.SendProgress = 1;
                if (!msg.SendFailed)
                {
                    // The upload's FileUrl becomes the message URL, is passed to the caller's
                    // string callback and is later used to ask for the thumbnail.
                    msg.ZensalioUrl = result.FileUrl;
                    para.ActionByString?.Invoke(result.FileUrl);
                    StepUploadResult(zensalioModule, true);
                }
                else
                {
                    // On upload failure the message is stored with timestamp -2, the error code is
                    // sent to the monitor, both steps are recorded as failed, and the early return
                    // skips the thumbnail request and the send.
                    msg.SendFailed = true;
                    LogHelper.Error(string.Format("SendAudioMessage_Nerv error:{0}", result.ErrorCode));
                    msg.TimestampNano = -2;
                    ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Target = msg });
                    Market.Instance.Monitor(LogTypes.SendMessage, new ActionParamer()
                    {
                        Str0 = "send_video",
                        Str1 = result.ErrorCode.ToString()
                    });
                    StepRpcResult(zensalioModule, false);
                    StepUploadResult(zensalioModule, false);
                    return;
                }
                // A thumbnail error does not stop the send; ThumbnailUrl is simply left unchanged,
                // and Edata is rebuilt either way.
                Action<CompletedCallbackArgs> getVideoThumbnailUrlSuccessHandler = m =>
                {
                    if (!m.IsError)
                    {
                        msg.ThumbnailUrl = m.FilePath;
                    }
                    MessageConvert.UpdateVideoEdata(msg);
                    // The message is held in unackedMessages with the caller's callback until
                    // onDispatcherAck removes it.
                    unackedMessages.TryAdd(msg, callback);

                    Action<JToken> sendSuccessAction = response =>
                    {
                        // Here the response is read as an object directly, unlike the array read
                        // in the first path; a null response only records an RPC failure.
                        if (response != null)
                        {
                            try
                            {
                                // Any missing or unconvertible field throws, and the catch records
                                // an RPC failure before anything is written.
                                msg.SetPreTs(response.Value<long>("prev_im_ts"));
                                var senderTs = response.Value<Int64>("timestamp_nano");
                                msg.TimestampNano = senderTs;
                                StepRpcResult(zensalioModule, true);
                                zensalioModule.SenderTs = senderTs.ToString();
                                // The row update follows the timestamp being applied to the
                                // message.
                                Zaldato.DB.DBMarket.Instance.Execute(DBActionTypes.Update, new ActionParamer
                                {
                                    Target = msg
                                });
                                Market.Instance.OnReceivedData(ActionTypes.RefreshUI, new TaskResult
                                {
                                    Data = msg,
                                    TimeStamp = senderTs
                                });
                                WriteDBMsgChain(msg, senderTs);
                                StepUpdateMsg(zensalioModule, true);
                                // The removal and report here run again in the finally block,
                                // because the return inside try still passes through finally.
                                SendMessageModule module;
                                zensalioModules.TryRemove(zensalioModule.TraceId, out module);
                                ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                                return;
                            }
                            catch (Exception e)
                            {
                                StepRpcResult(zensalioModule, false);
                                return;
                            }
                            finally
                            {
                                SendMessageModule module;
                                zensalioModules.TryRemove(zensalioModule.TraceId, out module);
                                ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                            }
                        }
                        // Reached only when the response is null.
                        StepRpcResult(zensalioModule, false);
                    };

                    // Runs when the dispatcher acknowledges the message. It marks the message
                    // acked, drops it from unackedMessages, calls the caller's callback and queues
                    // a send report.
                    Action onDispatcherAck = () =>                   {
                        msg.Acked = true;
                        Action cb;
                        unackedMessages.TryRemove(msg, out cb);
                        callback?.Invoke();
                        var module = new ImSendModule()
                        {
                            Msg_id = Utils.GetRandomString(8),
                            Buid = para.SendModel.Buid,
                            Scene = para.SendModel.Buid.IsGroupBuid() ? ImSendModule.SceneType.Group : ImSendModule.SceneType.Single,
                            MessageType = ImSendModule.ImType.Audio,
                            IsReSend = ImSendModule.ReSendType.NoReSend,
                            IsAtMember = ImSendModule.AtMemberType.No,
                            IsAtAll = ImSendModule.AtAllType.No                            
                        };
                        ZalteLio.ZalteLioManager.Instance.ReadyReport(module);
                    };

                    // Content and Imdata are copied from the message after UpdateVideoEdata, so
                    // the request includes any thumbnail URL just applied.
                    para.SendModel.Content = msg.Msg;
                    para.SendModel.Imdata = msg.Edata.Value<JObject>("imdata");
                    // Unlike the first path, no video id travels in Str0, and the dispatcher-ack
                    // callback is passed along with the success action.
                    ActionParamer msgActionPara = new ActionParamer()
                    {
                        SendModel = para.SendModel,
                        TimeStamp0 = msg.SentTimestamp,
                        SuccessCallback = sendSuccessAction,
                        onDispatcherAckCallback = onDispatcherAck
                    };
                    NetMarket.Instance.Work(NetActionTypes.SendVideoMessageNerv, msgActionPara);
                };
                // Runs only after a successful upload, since the failure branch returns before
                // this line. msg.ZensalioUrl has already been set from the upload result.
                ZensalioNervTask.Instance.GetVideoThumbnailUrl(msg.ZensalioUrl, getVideoThumbnailUrlSuccessHandler);
            };
            // Percent is scaled to a 0 to 1 fraction, so 45 becomes 0.45, both on the message and
            // for the caller.
            Action<ProgressCallbackArgs> progressCallback = result =>
            {
                msg.SendProgress = (double)result.Percent / 100;
                para.ActionByDouble?.Invoke((double)result.Percent / 100);
            };
            // The upload is keyed by the message KeyID and reads the file from the message's
            // LocalFilePath; all later steps hang off uploadSuccessHandler.
            ZensalioNervTask.Instance.UploadFile(msg.KeyID, msg.LocalFilePath, FileType.Video, uploadSuccessHandler, progressCallback);
            return null;
        }
    }
}
