/*
 * Sends three kinds of media message: a photo through a batch upload, an audio file through the
 * media uploader followed by a separate network send, and an audio file through a direct upload
 * followed by a network send. Each method first builds a SendMediaMessageModule trace and
 * registers it in the shared zensalioModules dictionary under its TraceId. The local message is
 * built with that TraceId, published as MessageSending and added to the database before any upload
 * starts. Upload and network callbacks then update the same message and database row, close the
 * trace steps and hand the trace to ZalteLioManager. Progress goes to para.ActionByDouble, and the
 * uploaded URL or id goes to para.ActionByString.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using Zaldato.ChannelNetwork;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.DataCore.Internal;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Extension;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Zaldato.DB.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataCore.Tasks
{
    internal sealed partial class ForMessagesTask : BaseTask
    {
        #region messages

        /// <summary>
        /// Builds and stores a photo message, then starts a batch upload whose completion callback
        /// also acts as the server reply. There is no separate network send or ack step here, so
        /// the upload result alone decides whether the message succeeds or fails.
        /// </summary>
        private object SendPhotoMessage_NervBatch(ActionParamer para)
        {
            // The same server timestamp string is used as both TsTraceStart and
            // CorrectedTimestamp, so the two trace fields always start out equal.
            var nowMs = ServerTsCalcuator.NowServerTimeStamp();
            var traceTs = nowMs.ToString();
            var zensalioModule = new SendMediaMessageModule()
            {
                StepTraceStart = "1",
                DetailTraceStart = "suc",
                TsTraceStart = traceTs,
                MsgBuid = para.SendModel.Buid,
                MsgType = MessageContentType.Photo.ToString().ToLower(),
                SingleOnline = Utils.IsGroupBuid(para.SendModel.Buid) ? "null" : (para.BoolValue2 ? "1" : "0"),
                CorrectedTimestamp = traceTs,
                Nerv = "1",
                NervBatch = "1"
            };
            // The trace is registered before the message is built because MakePhotoMessage
            // receives the TraceId. If that key is already present, ConcurrentDictionary.TryAdd
            // returns false and leaves the existing entry in place.
            zensalioModules.TryAdd(zensalioModule.TraceId, zensalioModule);
            
            var msg = MessageConvert.MakePhotoMessage(para.SendModel, null, zensalioModule.TraceId, false, true);
            // Origin and target sizes get the same values from the built message, so the trace
            // records no resize; for example, 1080x720 is written to both pairs.
            zensalioModule.TargetWidth = zensalioModule.OriginWidth = msg.Width.ToString();
            zensalioModule.TargetHeight = zensalioModule.OriginHeight = msg.Height.ToString();
            // Size and OriginalSize both come from the file size on disk and are stored as
            // strings, like every other trace field.
            zensalioModule.Size = zensalioModule.OriginalSize = para.SendModel.FileInfo.FileSize.ToString();
            // The forced trace start uses the message's own SentTimestamp, and SenderTs takes that
            // same value until a server timestamp replaces it on success.
            StepTraceStartForce(zensalioModule, msg.SentTimestamp);
            zensalioModule.SenderTs = msg.SentTimestamp.ToString();
            SetOwner(msg);
            // This first MessageSending publish has no TimeStamp. The success path publishes the
            // same message object again with the server's timestamp_nano.
            Market.Instance.OnReceivedData(ActionTypes.MessageSending, new TaskResult()
            {
                Data = msg
            });
            // The row must exist before the upload starts, because every completion branch updates
            // this same row rather than inserting a new one.
            DBMarket.Instance.Execute(DBActionTypes.Add, new ActionParamer()
            {
                Target = msg
            });
            // The store and rpc steps are marked successful as soon as the message is saved
            // locally. The callback later records the rpc result and upload result separately.
            StepStoreMsg(zensalioModule, true);
            StepRpc(zensalioModule, true);

            // The dispatcher ack callback is copied into a local variable so the nested completion
            // handler can invoke it later.
            var callback = para.onDispatcherAckCallback;

            // Handles the upload completion. A transport error, a status other than "success", or
            // a missing files or object_data section each lead to the same failure sequence.
            // Otherwise the message is updated from the server data and acknowledged.
            void doCompleted(CompletedCallbackArgs result)
            {
                if (result.IsError)
                {
                    LogHelper.Error($"SendPhotoMessage_NervBatch error:{result.ErrorCode}");
                    // On failure the message is flagged SendFailed with TimestampNano set to -2,
                    // and that state is written back to the row added earlier.
                    msg.SendFailed = true;
                    msg.TimestampNano = -2;
                    ForDBTask.Instance.DBUpdateByModel(new ActionParamer()
                    {
                        Target = msg
                    });
                    Market.Instance.Monitor(LogTypes.Error, new ActionParamer()
                    {
                        Str0 = "send_photos",
                        Str1 = result.ErrorCode.ToString()
                    });
                    // Both the rpc step and the upload step are closed as failed, and the trace is
                    // removed from zensalioModules before being reported.
                    StepRpcResult(zensalioModule, false);
                    StepUploadResult(zensalioModule, false);
                    zensalioModules.TryRemove(zensalioModule.TraceId, out var _);
                    ZalteLioManager.Instance.ReadyReport(zensalioModule);
                    return;
                }

                try
                {
                    // If ResultJson is not valid JSON, JObject.Parse throws and control goes to
                    // the catch below. That path sets only the rpc step and the in-memory
                    // SendFailed flag, while the finally block still removes and reports the
                    // trace.
                    var root = JObject.Parse(result.ResultJson);
                    // The status comparison is exact and case-sensitive. A missing status field
                    // reads as null and takes the failure branch.
                    if (root.Value<string>("status") != "success")
                    {
                        LogHelper.Error($"SendPhotoMessage_NervBatch error:{result.ResultJson}");
                        msg.SendFailed = true;
                        msg.TimestampNano = -2;
                        ForDBTask.Instance.DBUpdateByModel(new ActionParamer()
                        {
                            Target = msg
                        });
                        Market.Instance.Monitor(LogTypes.Error, new ActionParamer()
                        {
                            Str0 = "send_photos",
                            Str1 = result.ErrorCode.ToString()
                        });
                        StepRpcResult(zensalioModule, false);
                        StepUploadResult(zensalioModule, false);
                        zensalioModules.TryRemove(zensalioModule.TraceId, out var _);
                        ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        return;
                    }
                    var rootResult = root.Value<JObject>("result"); 
                    var objFiles = rootResult.Value<JObject>("files");
                    var objData = rootResult.Value<JObject>("object_data");
                    // Both result.files and result.object_data are required; if either is absent,
                    // the same failure steps run as for an upload error.
                    if (objData == null || objFiles == null)
                    {
                        LogHelper.Error($"SendPhotoMessage_NervBatch error:{result.ResultJson}");
                        msg.SendFailed = true;
                        msg.TimestampNano = -2;
                        ForDBTask.Instance.DBUpdateByModel(new ActionParamer()
                        {
                            Target = msg
                        });
                        Market.Instance.Monitor(LogTypes.Error, new ActionParamer()
                        {
                            Str0 = "send_photos",
                            Str1 = result.ErrorCode.ToString()
                        });
                        StepRpcResult(zensalioModule, false);
                        StepUploadResult(zensalioModule, false);
                        zensalioModules.TryRemove(zensalioModule.TraceId, out var _);
                        ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        return;
                    }
                    
                    // ZensalioUrl is taken from the server's object_url, while ActionByString below
                    // receives result.FileUrl. The two values come from different sources.
                    msg.ZensalioUrl =  objFiles.Value<string>("object_url");
                    para.ActionByString?.Invoke(result.FileUrl);
                    StepUploadResult(zensalioModule, true);
                    // The photo edata is refreshed from object_data before the server timestamps
                    // are applied to the message.
                    MessageConvert.UpdatePhotoEdata_NervBatch(msg, objData);
                    msg.SendFailed = false;
                    // prev_im_ts and timestamp_nano are read from object_data; Value<long>
                    // converts the JSON values to long.
                    msg.SetPreTs(objData.Value<long>("prev_im_ts"));
                    var ts = objData.Value<long>("timestamp_nano");
                    StepRpcResult(zensalioModule, true);
                    zensalioModule.SenderTs = ts.ToString();
                    // The order is: update the row, republish with the server timestamp, then
                    // write the message chain, so listeners and the chain both see the stored
                    // state.
                    DBMarket.Instance.Execute(DBActionTypes.Update, new ActionParamer()
                    {
                        Target = msg
                    });
                    Market.Instance.OnReceivedData(ActionTypes.MessageSending, new TaskResult()
                    {
                        Data = msg,
                        TimeStamp = ts
                    });
                    WriteDBMsgChain(msg, ts);
                    // Acked is set and the dispatcher callback runs here, because the batch upload
                    // reply stands in for the ack that SendAudioMessage_Nerv waits for separately.
                    msg.Acked = true;
                    callback?.Invoke();
                    // The ack report uses a random 8-character Msg_id and picks the group or
                    // single scene from the same Buid test used for SingleOnline.
                    var moduleMsgAck = new ImSendModule()
                    {
                        Msg_id = Utils.GetRandomString(8),
                        Buid = para.SendModel.Buid,
                        Scene = Utils.IsGroupBuid(para.SendModel.Buid) ? ImSendModule.SceneType.Group : ImSendModule.SceneType.Single,
                        MessageType = ImSendModule.ImType.Photo,
                        IsReSend = ImSendModule.ReSendType.NoReSend,
                        IsAtMember = ImSendModule.AtMemberType.No, 
                        IsAtAll = ImSendModule.AtAllType.No
                    };
                    ZalteLioManager.Instance.ReadyReport(moduleMsgAck);
                    StepUpdateMsg(zensalioModule, true);
                }
                catch (Exception ex)
                {
                    // An exception during parsing or updating marks the rpc step failed and flags
                    // the message in memory, but does not update the database row.
                    StepRpcResult(zensalioModule, false);
                    msg.SendFailed = true;
                }
                finally
                {
                    // This cleanup also runs after the success path and after the catch, so the
                    // trace leaves zensalioModules and is reported once that work finishes.
                    zensalioModules.TryRemove(zensalioModule.TraceId, out var _);
                    ZalteLioManager.Instance.ReadyReport(zensalioModule);
                }
            }

            // Forwards upload progress as reported by the uploader, without scaling.
            void doProgress(ProgressCallbackArgs result)
            {
                para.ActionByDouble?.Invoke(result.Percent);
            }

            // The upload starts only after the message is inserted, shown and its trace
            // registered, so the callbacks always find a stored row to update. The method returns
            // null at once and the results arrive only through doCompleted and doProgress.
            ZensalioNervTask.Instance.UploadFileBatch(msg.KeyID, msg.LocalFilePath, string.Empty, para.SendModel.Buid,
                msg.Edata["imdata"] as JObject, FileType.Image, doCompleted, doProgress);
            return null;
        }

        /// <summary>
        /// Uploads the audio file through MediaUploaderTask and returns that call's string result
        /// directly. Once an audioId arrives, it sends a network message carrying the id and
        /// finishes the trace in doSuccess.
        /// </summary>
        private string SendAudioMessage(ActionParamer para)
        {
            var nowMs = ServerTsCalcuator.NowServerTimeStamp();
            var traceTs = nowMs.ToString();
            // Unlike the two upload-task variants, this trace sets neither Nerv nor NervBatch.
            var zensalioModule = new SendMediaMessageModule()
            {
                StepTraceStart = "1",
                DetailTraceStart = "suc",
                TsTraceStart = traceTs,
                MsgBuid = para.SendModel.Buid,
                MsgType = MessageContentType.Audio.ToString().ToLower(),
                SingleOnline = Utils.IsGroupBuid(para.SendModel.Buid) ? "null" : (para.BoolValue2 ? "1" : "0"),
                CorrectedTimestamp = traceTs
            };
            zensalioModules.TryAdd(zensalioModule.TraceId, zensalioModule);
            
            // The third argument is false here and true in SendAudioMessage_Nerv. That flag is the
            // only difference between how the two audio methods build their message.
            var msg = MessageConvert.MakeAudioMessage(para.SendModel, zensalioModule.TraceId, false);
            // Audio traces record Duration from the built message instead of width and height.
            zensalioModule.Duration = msg.Duration.ToString();
            zensalioModule.Size = zensalioModule.OriginalSize = para.SendModel.FileInfo.FileSize.ToString();
            StepTraceStartForce(zensalioModule, msg.SentTimestamp);
            zensalioModule.SenderTs = msg.SentTimestamp.ToString();
            SetOwner(msg);
            Market.Instance.OnReceivedData(ActionTypes.MessageSending, new TaskResult()
            {
                Data = msg
            });
            DBMarket.Instance.Execute(DBActionTypes.Add, new ActionParamer()
            {
                Target = msg
            });
            StepStoreMsg(zensalioModule, true);
            StepRpc(zensalioModule, true);
            // The upload runs under the current user's Uid. The lambda receives the audioId, and
            // para.ActionByDouble is passed through as the progress handler.
            return MediaUploaderTask.Instance.UploadAudio(para.SendModel.FileInfo.FullPath, ZALDATO.Instance.User.Uid,
                audioId =>
                {
                    // A null or empty audioId means the upload failed. In that case the message
                    // is marked failed and stored with -2, both the rpc step and the upload step
                    // are closed as failed and reported, and no network send happens.
                    if (!string.IsNullOrEmpty(audioId))
                    {
                        // The upload step is closed as successful as soon as an id arrives, while
                        // the rpc step stays open until doSuccess runs.
                        StepUploadResult(zensalioModule, true);

                        // Expects the response to be a JArray whose first element holds
                        // prev_im_ts, object_id, type_specific_params and timestamp_nano. A
                        // non-array or empty array throws into the catch.
                        void doSuccess(JToken result)
                        {
                            try
                            {
                                var model = (JObject) ((JArray)result)[0];
                                msg.SetPreTs(model.Value<long>("prev_im_ts"));
                                msg.SetVideoId(model.Value<string>("object_id"), model.Value<JObject>("type_specific_params"));
                                var ts = model.Value<long>("timestamp_nano");
                                // Unlike the photo path, the server timestamp is written into
                                // TimestampNano before the row is updated.
                                msg.TimestampNano = ts;
                                DBMarket.Instance.Execute(DBActionTypes.Update, new ActionParamer()
                                {
                                    Target = msg
                                });
                                StepRpcResult(zensalioModule, true);
                                zensalioModule.SenderTs = ts.ToString();
                                Market.Instance.OnReceivedData(ActionTypes.MessageSending, new TaskResult()
                                {
                                    Data = msg,
                                    TimeStamp = ts
                                });
                                // The successful send is recorded through the monitor under the
                                // send_audio key.
                                Market.Instance.Monitor(LogTypes.Error, new ActionParamer()
                                {
                                    Str0 = "send_audio",
                                    Str1 = "send_success"
                                });
                                WriteDBMsgChain(msg, ts);
                                StepUpdateMsg(zensalioModule, true);
                                
                                // This ack report also carries the uploaded audioId as Object_id,
                                // which the photo and Nerv audio reports leave unset.
                                var moduleMsgAck = new ImSendModule()
                                {
                                    Msg_id = Utils.GetRandomString(8),
                                    Buid = para.SendModel.Buid,
                                    Scene = Utils.IsGroupBuid(para.SendModel.Buid) ? ImSendModule.SceneType.Group : ImSendModule.SceneType.Single,
                                    MessageType = ImSendModule.ImType.Audio,
                                    IsReSend = ImSendModule.ReSendType.NoReSend,
                                    IsAtMember = ImSendModule.AtMemberType.No, 
                                    IsAtAll = ImSendModule.AtAllType.No,
                                    Object_id = audioId
                                };
                                ZalteLioManager.Instance.ReadyReport(moduleMsgAck);
                            }
                            catch (Exception ex)
                            {
                                // A malformed response closes only the rpc step as failed; the
                                // message row keeps the state it was given at insert time.
                                StepRpcResult(zensalioModule, false);
                            }
                            finally
                            {
                                zensalioModules.TryRemove(zensalioModule.TraceId, out var _);
                                ZalteLioManager.Instance.ReadyReport(zensalioModule);
                            }
                        }

                        // Imdata is written onto the caller's SendModel, so para.SendModel is
                        // changed in place before it is reused in sendPara.
                        para.SendModel.Imdata = msg.Edata["imdata"] as JObject;
                        // Str0 carries the uploaded audioId, and TimeStamp0 carries the local
                        // SentTimestamp set when the message was built.
                        var sendPara = new ActionParamer()
                        {
                            Str0 = audioId,
                            SendModel = para.SendModel,
                            TimeStamp0 = msg.SentTimestamp,
                            SuccessCallback = doSuccess
                        };
                        NetMarket.Instance.Work(NetActionTypes._SingleMessage_VoiceData, sendPara);
                    }
                    else
                    {
                        msg.SendFailed = true;
                        msg.TimestampNano = -2;
                        ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Target = msg });
                        StepRpcResult(zensalioModule, false);
                        StepUploadResult(zensalioModule, false);
                        zensalioModules.TryRemove(zensalioModule.TraceId, out var _);
                        ZalteLioManager.Instance.ReadyReport(zensalioModule);
                    }
                    // ActionByString receives the audioId on both branches, so on a failed upload
                    // the caller gets the null or empty value.
                    para.ActionByString?.Invoke(audioId);
                }, para.ActionByDouble);
        }

        /// <summary>
        /// Uploads the audio file directly, then sends a network message built from the refreshed
        /// edata. It tracks the server reply (doSuccess) and the dispatcher ack (doAck) separately,
        /// keeping the message in unackedMessages until the ack arrives.
        /// </summary>
        private object SendAudioMessage_Nerv(ActionParamer para)
        {
            var nowMs = ServerTsCalcuator.NowServerTimeStamp();
            var traceTs = nowMs.ToString();
            var zensalioModule = new SendMediaMessageModule()
            {
                StepTraceStart = "1",
                DetailTraceStart = "suc",
                TsTraceStart = traceTs,
                MsgBuid = para.SendModel.Buid,
                MsgType = MessageContentType.Audio.ToString().ToLower(),
                SingleOnline = Utils.IsGroupBuid(para.SendModel.Buid) ? "null" : (para.BoolValue2 ? "1" : "0"),
                CorrectedTimestamp = traceTs,
                Nerv = "1"
            };
            // The trace is registered first so MakeAudioMessage can embed its TraceId, the same
            // order as in the other two methods.
            zensalioModules.TryAdd(zensalioModule.TraceId, zensalioModule);
            
            var msg = MessageConvert.MakeAudioMessage(para.SendModel, zensalioModule.TraceId, true);
            zensalioModule.Duration = msg.Duration.ToString();
            zensalioModule.Size = zensalioModule.OriginalSize = para.SendModel.FileInfo.FileSize.ToString();
            StepTraceStartForce(zensalioModule, msg.SentTimestamp);
            zensalioModule.SenderTs = msg.SentTimestamp.ToString();
            SetOwner(msg);
            Market.Instance.OnReceivedData(ActionTypes.MessageSending, new TaskResult()
            {
                Data = msg
            });
            DBMarket.Instance.Execute(DBActionTypes.Add, new ActionParamer()
            {
                Target = msg
            });
            StepStoreMsg(zensalioModule, true);
            StepRpc(zensalioModule, true);

            var callback = para.onDispatcherAckCallback;

            void doCompleted(CompletedCallbackArgs result)
            {
                // SendFailed mirrors IsError directly, so a successful upload clears any earlier
                // failed flag on this message object.
                msg.SendFailed = result.IsError;
                if (!msg.SendFailed)
                {
                    // Here ZensalioUrl takes the uploader's FileUrl, the same value handed to
                    // ActionByString.
                    msg.ZensalioUrl = result.FileUrl;
                    para.ActionByString?.Invoke(result.FileUrl);
                    StepUploadResult(zensalioModule, true);
                }
                else
                {
                    LogHelper.Error($"SendAudioMessage_Nerv error:{result.ErrorCode}");
                    msg.TimestampNano = -2;
                    ForDBTask.Instance.DBUpdateByModel(new ActionParamer()
                    {
                        Target = msg
                    });
                    Market.Instance.Monitor(LogTypes.Error, new ActionParamer()
                    {
                        Str0 = "send_audios",
                        Str1 = result.ErrorCode.ToString()
                    });
                    StepRpcResult(zensalioModule, false);
                    StepUploadResult(zensalioModule, false);
                    // When the upload fails, the trace stays in zensalioModules and is not reported
                    // from this branch.
                    return;
                }
                
                // The audio edata is refreshed after the upload, because ZensalioUrl has changed.
                MessageConvert.UpdateAudioEdata(msg);
                // The message object is the key, with the original dispatcher callback as its
                // value, until doAck removes the entry. A second TryAdd for the same message
                // leaves the first callback in place.
                unackedMessages.TryAdd(msg, callback);

                // Handles the server reply. A null response only marks the rpc step as failed,
                // leaving the trace in zensalioModules and the message flags unchanged.
                void doSuccess(JToken response)
                {
                    if (response != null)
                    {
                        try
                        {
                            // The response is read as a single object here, whereas
                            // SendAudioMessage reads the first element of an array.
                            msg.SetPreTs(response.Value<long>("prev_im_ts"));
                            var ts = response.Value<long>("timestamp_nano");
                            msg.TimestampNano = ts;
                            StepRpcResult(zensalioModule, true);
                            zensalioModule.SenderTs = ts.ToString();
                            DBMarket.Instance.Execute(DBActionTypes.Update, new ActionParamer()
                            {
                                Target = msg
                            });
                            Market.Instance.OnReceivedData(ActionTypes.MessageSending, new TaskResult()
                            {
                                Data = msg,
                                TimeStamp = ts
                            });
                            WriteDBMsgChain(msg, ts);
                            StepUpdateMsg(zensalioModule, true);
                            zensalioModules.TryRemove(zensalioModule.TraceId, out var _);
                            ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                        catch (Exception ex)
                        {
                            StepRpcResult(zensalioModule, false);
                        }
                        finally
                        {
                            zensalioModules.TryRemove(zensalioModule.TraceId, out var _);
                            ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                    }
                    else
                    {
                        StepRpcResult(zensalioModule, false);
                    }
                }

                // Runs when the dispatcher acknowledges the send. It marks the message acked,
                // drops it from unackedMessages, invokes the original callback and reports an
                // audio ack. Nothing here requires doSuccess to have run first.
                void doAck()
                {
                    msg.Acked = true;
                    unackedMessages.TryRemove(msg, out var _);
                    callback?.Invoke();
                    var moduleMsgAck = new ImSendModule()
                    {
                        Msg_id = Utils.GetRandomString(8),
                        Buid = para.SendModel.Buid,
                        Scene = Utils.IsGroupBuid(para.SendModel.Buid) ? ImSendModule.SceneType.Group : ImSendModule.SceneType.Single,
                        MessageType = ImSendModule.ImType.Audio,
                        IsReSend = ImSendModule.ReSendType.NoReSend,
                        IsAtMember = ImSendModule.AtMemberType.No, 
                        IsAtAll = ImSendModule.AtAllType.No
                    };
                    ZalteLioManager.Instance.ReadyReport(moduleMsgAck);
                }
                
                // Content and Imdata are copied from the message onto the caller's SendModel, so
                // the network send uses the edata refreshed after the upload.
                para.SendModel.Content = msg.Msg;
                para.SendModel.Imdata = msg.Edata["imdata"] as JObject;
                var sendPara = new ActionParamer()
                {
                    SendModel = para.SendModel,
                    TimeStamp0 = msg.SentTimestamp,
                    SuccessCallback = doSuccess,
                    onDispatcherAckCallback = doAck
                };
                // The network request carries both handlers, so the reply and the ack are handled
                // independently.
                NetMarket.Instance.Work(NetActionTypes._SingleMessage_VoiceNervUpload, sendPara);
            }

            void doProgress(ProgressCallbackArgs result)
            {
                para.ActionByDouble?.Invoke(result.Percent);
            }

            // Uploads a single file of type Audio with no Buid or imdata, unlike the batch photo
            // upload.
            ZensalioNervTask.Instance.UploadFile(msg.KeyID, msg.LocalFilePath, FileType.Audio, doCompleted, doProgress);
            return null;
        }

        #endregion
    }
}
