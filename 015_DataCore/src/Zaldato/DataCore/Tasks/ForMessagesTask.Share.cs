/*
 * Forwards existing messages of several kinds into the conversation `buid`. Video, audio and GIF
 * shares each follow the same path. They register a trace module in zensalioModules under its
 * TraceId and build a local message that carries that TraceId. They hand the message to Market,
 * add it to the DB and send it through NetMarket. The success callback copies the server's
 * `prev_im_ts` and `timestamp_nano` onto the message, updates the DB, notifies Market again,
 * writes the message chain, then removes and reports the trace. Text, object-reply and sticker
 * shares go to SendNormalMessage, and file shares go to SendFileOnlyMessage, with no trace module
 * kept here.
 */
using System;
using System.Collections.Generic;
using Zaldato.ChannelNetwork;
using Zaldato.DataCore.Internal;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Newtonsoft.Json.Linq;
using System.IO;
using Zaldato.DB.Common;
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using System.Collections.Concurrent;
using Zaldato.DataCommon;
using System.Runtime.CompilerServices;
using Zaldato.Language;
namespace Zaldato.DataCore.Tasks
{
    partial class ForMessagesTask
    {
        #region 各类分享方法内部调用

        /// <summary>
        /// Forwards a video to the conversation buid. A null message is ignored. A message with
        /// neither ZensalioUrl nor ObjectId is never sent, but its trace stays registered in
        /// zensalioModules.
        /// </summary>
        void ShareVideo(string buid, VideoMessage videoMessage)
        {
            if (videoMessage == null)
            {
                return;
            }
            // One server-corrected timestamp is read once and used for both TsTraceStart and
            // CorrectedTimestamp, so the two fields always hold the same value.
            var t = DataCommon.ServerTsCalcuator.NowServerTimeStamp().ToString();
            // The source width and height are written to both the origin and target fields, so the
            // trace reports that no resizing happened for this share.
            SendMediaMessageModule zensalioModule = new SendMediaMessageModule
            {
                StepTraceStart = "1",
                DetailTraceStart = "suc",
                TsTraceStart = t,
                MsgBuid = buid,
                MsgType = DataModel.Enums.MessageContentType.Video.ToString().ToLower(),
                CorrectedTimestamp = t,
                Share = "1",
                IsCopyObject = "1",
                OriginWidth = videoMessage.Width.ToString(),
                OriginHeight = videoMessage.Height.ToString(),
                TargetWidth = videoMessage.Width.ToString(),
                TargetHeight = videoMessage.Height.ToString(),
                Duration = videoMessage.Duration.ToString(),
            };
            // The trace is registered before the message is built, because its TraceId is passed
            // into the message. It is removed and reported only on the success path, so a failed
            // send leaves it in zensalioModules.
            zensalioModules.TryAdd(zensalioModule.TraceId, zensalioModule);
            //若为nerv视频则走nerv方式分享
            if (!string.IsNullOrEmpty(videoMessage.ZensalioUrl))
            {
                // Nerv path: the message is built from the whole VideoMessage and later goes out
                // through plain SendMsg with its Msg text and imdata, not through the ShareVideo
                // network action.
                var msg = Zaldato.DataCore.Internal.MessageConvert.MakeShareVideoMessage_Nerv(videoMessage, buid, zensalioModule.TraceId);          // 必在LogicThread执行
                // The trace start is pinned to the local SentTimestamp. SenderTs below starts with
                // that local value and is replaced by the server's timestamp_nano only on success.
                StepTraceStartForce(zensalioModule, msg.SentTimestamp);
                zensalioModule.SenderTs = msg.SentTimestamp.ToString();
                SetOwner(msg);
                // This first notification carries no TimeStamp, so the business side sees the
                // message before any server reply. The second notification in the callback carries
                // the server timestamp.
                Market.Instance.OnReceivedData(ActionTypes.SendMessageToBusiness, new TaskResult { Data = msg });        // 必在LogicThread执行

                // The Add must come before the network send, so that the Update in the success
                // callback applies to a message that is already stored.
                Zaldato.DB.DBMarket.Instance.Execute(Zaldato.DB.Common.DBActionTypes.Add, new ActionParamer { Target = msg }); // 同步写DB
                StepStoreMsg(zensalioModule, true);

                // StepRpc is recorded before Work is called, so it marks the request as issued,
                // not answered.
                StepRpc(zensalioModule, true);
                // On this path the reply is read as a single object directly from result. The
                // ObjectId path below instead expects an array and reads its first element.
                Action<JToken> successCallback = (JToken result) =>
                {
                    if (result != null)
                    {
                        // The server's previous timestamp and nanosecond timestamp go onto msg
                        // before the DB Update, so the stored row carries server ordering rather
                        // than the local SentTimestamp.
                        msg.SetPreTs(result.Value<long>("prev_im_ts"));
                        long sendMsgTimeStamp = result.Value<long>("timestamp_nano");
                        msg.TimestampNano = sendMsgTimeStamp;
                        StepRpcResult(zensalioModule, true);
                        zensalioModule.SenderTs = sendMsgTimeStamp.ToString();
                        //Msg.Msg 内部会更新Message  此处不再更新
                        SetOwner(msg);
                        // The order is DB update, then Market notification with the server
                        // timestamp, then WriteDBMsgChain. Each of these steps uses the msg fields
                        // set just above.
                        Zaldato.DB.DBMarket.Instance.Execute(Zaldato.DB.Common.DBActionTypes.Update, new ActionParamer { Target = msg });
                        Market.Instance.OnReceivedData(ActionTypes.SendMessageToBusiness, new TaskResult { Data = msg, TimeStamp = sendMsgTimeStamp });

                        WriteDBMsgChain(msg, sendMsgTimeStamp);
                        StepUpdateMsg(zensalioModule, true);
                        // The trace is removed only here, after every step has been recorded.
                        // ReadyReport then receives the finished module.
                        zensalioModules.TryRemove(zensalioModule.TraceId, out var _);
                        ZalteLioManager.Instance.ReadyReport(zensalioModule);
                    }
                    else
                    {
                        // On a null reply only the failure is recorded. The message keeps its
                        // locally stored state in the DB, and the trace stays in zensalioModules.
                        StepRpcResult(zensalioModule, false);
                    }
                };
                // TimeStamp0 passes the local SentTimestamp with the request. The callback is the
                // only path back into this method's state.
                NetMarket.Instance.Work(NetActionTypes.SendMsg, new ActionParamer
                {
                    SendModel = new MsgSendModel
                    {
                        Buid = buid,
                        Content = msg.Msg,
                        Imdata = msg.Edata.Value<JObject>("imdata"),
                    },
                    TimeStamp0 = msg.SentTimestamp,
                    SuccessCallback = successCallback
                });
                return;
            }
            else if (!string.IsNullOrEmpty(videoMessage.ObjectId))
            {
                // ObjectId path: the message is built with a null second argument and the
                // duration. SetVideoId then points it at the existing object before any server
                // reply.
                var msg = Zaldato.DataCore.Internal.MessageConvert.MakeShareVideoMessage(buid, null, videoMessage.Duration, zensalioModule.TraceId);          // 必在LogicThread执行
                msg.SetVideoId(videoMessage.ObjectId);
                StepTraceStartForce(zensalioModule, msg.SentTimestamp);
                zensalioModule.SenderTs = msg.SentTimestamp.ToString();
                SetOwner(msg);
                Market.Instance.OnReceivedData(ActionTypes.SendMessageToBusiness, new TaskResult { Data = msg });        // 必在LogicThread执行

                Zaldato.DB.DBMarket.Instance.Execute(Zaldato.DB.Common.DBActionTypes.Add, new ActionParamer { Target = msg }); // 同步写DB
                StepStoreMsg(zensalioModule, true);

                StepRpc(zensalioModule, true);
                Action<JToken> successCallback = (JToken result) =>
                {
                    // The reply is expected as an array whose first element is the response
                    // object. An "error" key in that object marks a failed share.
                    JObject body = (result as JArray)[0] as JObject;
                    if (body.ContainsKey("error"))
                    {
                        // A TimestampNano of -2 marks the send as failed in the stored message.
                        // The Update persists that mark, and the trace is left registered.
                        msg.TimestampNano = -2;
                        Zaldato.DB.DBMarket.Instance.Execute(Zaldato.DB.Common.DBActionTypes.Update, new ActionParamer { Target = msg });
                        StepRpcResult(zensalioModule, false);
                        return;
                    }
                    msg.SetPreTs(body.Value<long>("prev_im_ts"));
                    // The server's object_id and type_specific_params replace the ObjectId set
                    // locally before sending.
                    msg.SetVideoId(body.Value<string>("object_id"), body.Value<JObject>("type_specific_params"));
                    long sendMsgTimeStamp = body.Value<long>("timestamp_nano");
                    msg.TimestampNano = sendMsgTimeStamp;
                    Zaldato.DB.DBMarket.Instance.Execute(Zaldato.DB.Common.DBActionTypes.Update, new ActionParamer { Target = msg });
                    StepRpcResult(zensalioModule, true);
                    zensalioModule.SenderTs = sendMsgTimeStamp.ToString();

                    Market.Instance.OnReceivedData(ActionTypes.SendMessageToBusiness, new TaskResult { Data = msg, TimeStamp = sendMsgTimeStamp });

                    WriteDBMsgChain(msg, sendMsgTimeStamp);
                    StepUpdateMsg(zensalioModule, true);
                    zensalioModules.TryRemove(zensalioModule.TraceId, out var _);
                    ZalteLioManager.Instance.ReadyReport(zensalioModule);
                };
                // The ShareVideo action sends the existing object id in Str0 and no Content,
                // unlike the SendMsg action used on the Nerv path.
                NetMarket.Instance.Work(NetActionTypes.ShareVideo, new ActionParamer
                {
                    Str0 = videoMessage.ObjectId,
                    SendModel = new MsgSendModel
                    {
                        Buid = buid,
                        Imdata = msg.Edata.Value<JObject>("imdata"),
                    },
                    TimeStamp0 = msg.SentTimestamp,
                    SuccessCallback = successCallback
                });
            }
        }

        /// <summary>
        /// Forwards audio. A null message is ignored. A message with neither ObjectId nor ZensalioUrl
        /// is never sent, but its trace stays registered.
        /// </summary>
        void ShareAudio(string buid, AudioMessage audioMessage)
        {
            if (audioMessage == null)
            {
                return;
            }
            var t = DataCommon.ServerTsCalcuator.NowServerTimeStamp().ToString();
            // The audio trace carries only the duration, with no dimensions.
            SendMediaMessageModule zensalioModule = new SendMediaMessageModule
            {
                StepTraceStart = "1",
                DetailTraceStart = "suc",
                TsTraceStart = t,
                MsgBuid = buid,
                MsgType = DataModel.Enums.MessageContentType.Audio.ToString().ToLower(),
                CorrectedTimestamp = t,
                Share = "1",
                IsCopyObject = "1",
                Duration = audioMessage.Duration.ToString(),
            };
            zensalioModules.TryAdd(zensalioModule.TraceId, zensalioModule);
            // Here ObjectId wins over ZensalioUrl, which is the reverse of ShareVideo.
            if (!string.IsNullOrEmpty(audioMessage.ObjectId))
            {
                // Unlike the video ObjectId path, the audio message is built from the whole
                // AudioMessage in a single call.
                var msg = Zaldato.DataCore.Internal.MessageConvert.MakeShareAudioMessage(buid, audioMessage, zensalioModule.TraceId);          // 必在LogicThread执行
                StepTraceStartForce(zensalioModule, msg.SentTimestamp);
                zensalioModule.SenderTs = msg.SentTimestamp.ToString();
                SetOwner(msg);
                Market.Instance.OnReceivedData(ActionTypes.SendMessageToBusiness, new TaskResult { Data = msg });        // 必在LogicThread执行
                Zaldato.DB.DBMarket.Instance.Execute(Zaldato.DB.Common.DBActionTypes.Add, new ActionParamer { Target = msg }); // 同步写DB
                StepStoreMsg(zensalioModule, true);

                StepRpc(zensalioModule, true);
                Action<JToken> successCallback = (JToken result) =>
                {
                    // Same reply shape as the video ObjectId path: an array whose first element is
                    // the response object, where an "error" key means failure.
                    JObject body = (result as JArray)[0] as JObject;
                    if (body.ContainsKey("error"))
                    {
                        // -2 in TimestampNano is the failure mark stored for the message, as in
                        // ShareVideo.
                        msg.TimestampNano = -2;
                        Zaldato.DB.DBMarket.Instance.Execute(Zaldato.DB.Common.DBActionTypes.Update, new ActionParamer { Target = msg }); // 同步写DB
                        StepRpcResult(zensalioModule, false);
                        return;
                    }
                    msg.SetPreTs(body.Value<long>("prev_im_ts"));
                    // SetVideoId is also used for audio, storing the server's object_id and
                    // type_specific_params on the message.
                    msg.SetVideoId(body.Value<string>("object_id"), body.Value<JObject>("type_specific_params"));
                    long sendMsgTimeStamp = body.Value<long>("timestamp_nano");
                    msg.TimestampNano = sendMsgTimeStamp;
                    Zaldato.DB.DBMarket.Instance.Execute(Zaldato.DB.Common.DBActionTypes.Update, new ActionParamer { Target = msg });
                    StepRpcResult(zensalioModule, true);
                    zensalioModule.SenderTs = sendMsgTimeStamp.ToString();

                    Market.Instance.OnReceivedData(ActionTypes.SendMessageToBusiness, new TaskResult { Data = msg, TimeStamp = sendMsgTimeStamp });

                    WriteDBMsgChain(msg, sendMsgTimeStamp);
                    StepUpdateMsg(zensalioModule, true);
                    zensalioModules.TryRemove(zensalioModule.TraceId, out var _);
                    ZalteLioManager.Instance.ReadyReport(zensalioModule);
                };
                // The existing audio object id goes in Str0, and the request carries imdata but no
                // Content.
                NetMarket.Instance.Work(NetActionTypes.ShareAudio, new ActionParamer
                {
                    Str0 = audioMessage.ObjectId,
                    SendModel = new MsgSendModel
                    {
                        Buid = buid,
                        Imdata = msg.Edata.Value<JObject>("imdata"),
                    },
                    TimeStamp0 = msg.SentTimestamp,
                    SuccessCallback = successCallback
                });
            }
            else if (!string.IsNullOrEmpty(audioMessage.ZensalioUrl))
            {
                // Nerv path for audio. It is reached only when ObjectId is empty, and it sends
                // msg.Msg through plain SendMsg.
                var msg = Zaldato.DataCore.Internal.MessageConvert.MakeShareAudioMessage_Nerv(audioMessage, buid, zensalioModule.TraceId);          // 必在LogicThread执行
                StepTraceStartForce(zensalioModule, msg.SentTimestamp);
                zensalioModule.SenderTs = msg.SentTimestamp.ToString();
                SetOwner(msg);
                Market.Instance.OnReceivedData(ActionTypes.SendMessageToBusiness, new TaskResult { Data = msg });        // 必在LogicThread执行

                Zaldato.DB.DBMarket.Instance.Execute(Zaldato.DB.Common.DBActionTypes.Add, new ActionParamer { Target = msg }); // 同步写DB
                StepStoreMsg(zensalioModule, true);

                StepRpc(zensalioModule, true);
                Action<JToken> successCallback = (JToken result) =>
                {
                    // A null reply counts as a failure. The stored message keeps its local state
                    // and the trace stays registered.
                    if (result != null)
                    {
                        msg.SetPreTs(result.Value<long>("prev_im_ts"));
                        long sendMsgTimeStamp = result.Value<long>("timestamp_nano");
                        msg.TimestampNano = sendMsgTimeStamp;
                        StepRpcResult(zensalioModule, true);
                        zensalioModule.SenderTs = sendMsgTimeStamp.ToString();
                        Zaldato.DB.DBMarket.Instance.Execute(Zaldato.DB.Common.DBActionTypes.Update, new ActionParamer { Target = msg });
                        Market.Instance.OnReceivedData(ActionTypes.SendMessageToBusiness, new TaskResult { Data = msg, TimeStamp = sendMsgTimeStamp });

                        WriteDBMsgChain(msg, sendMsgTimeStamp);

                        StepUpdateMsg(zensalioModule, true);
                        zensalioModules.TryRemove(zensalioModule.TraceId, out var _);
                        ZalteLioManager.Instance.ReadyReport(zensalioModule);
                    }
                    else
                    {
                        StepRpcResult(zensalioModule, false);
                    }
                };
                NetMarket.Instance.Work(NetActionTypes.SendMsg, new ActionParamer
                {
                    SendModel = new MsgSendModel
                    {
                        Buid = buid,
                        Content = msg.Msg,
                        Imdata = msg.Edata.Value<JObject>("imdata"),
                    },
                    TimeStamp0 = msg.SentTimestamp,
                    SuccessCallback = successCallback
                });
            }
        }

        /// <summary>
        /// An object reply is re-sent as plain Text built from its Msg. It passes false as the
        /// first flag, where ShareText passes true.
        /// </summary>
        void ShareObjectReply(string buid, ObjectReplyMessage message)
        {
            if (message != null)
            {
                var sendModel = new MsgSendModel
                {
                    SendMessageType = DataModel.Enums.MessageContentType.Text,
                    Buid = (buid),
                    Content = message.Msg,
                };
                SendNormalMessage(new ActionParamer { SendModel = sendModel }, false, false);
            }
        }

        void ShareText(string buid, string msg)
        {
            // Only null is skipped here, so an empty string is still sent as a text message.
            if (msg != null)
            {
                var sendModel = new MsgSendModel
                {
                    SendMessageType = DataModel.Enums.MessageContentType.Text,
                    Buid = (buid),
                    Content = msg,
                };
                SendNormalMessage(new ActionParamer { SendModel = sendModel }, true, false);
            }
        }

        /// <summary>
        /// There is no null check on message here, unlike the video, audio, text and object-reply
        /// shares. The sticker's imdata comes from Sticker.GetIMData.
        /// </summary>
        void ShareSticker(string buid, StickerMessage message)
        {
            var msg = new MsgSendModel
            {
                Content = message.Msg,
                Imdata = message.Sticker.GetIMData(),
                Buid = buid,
                SendMessageType = DataModel.Enums.MessageContentType.Sticker,
            };
            SendNormalMessage(new ActionParamer { SendModel = msg }, true, false);
        }

        void ShareFile(string buid, FileMessage message)
        {
            // File metadata is copied into AppendFileInfo, including the local path and the remote
            // FileUrl, and passed to SendFileOnlyMessage. No trace module is created here.
            var sendModel = new MsgSendModel
            {
                Content = message.Msg,
                Buid = buid,
                SendMessageType = DataModel.Enums.MessageContentType.File,
                FileInfo = new AppendFileInfo
                {
                    FullPath = message.LocalFilePath,
                    FileSize = message.FileSize,
                    FileName = message.FileName,
                    FileExt = message.FileExt,
                    FileUrl = message.FileUrl,
                }
            };
            SendFileOnlyMessage(new ActionParamer { SendModel = sendModel });
        }

        void ShareGif(string buid, GifMessage message)
        {
            // The GIF share uses SendCommonMessageModule and sets no IsCopyObject or media
            // dimensions, unlike the video and audio traces.
            var t = DataCommon.ServerTsCalcuator.NowServerTimeStamp().ToString();
            SendCommonMessageModule zensalioModule = new SendCommonMessageModule
            {
                StepTraceStart = "1",
                DetailTraceStart = "suc",
                TsTraceStart = t,
                MsgBuid = buid,
                MsgType = MessageContentType.Gif.ToString().ToLower(),
                CorrectedTimestamp = t,
                Share = "1",
            };
            // Registered before the message is built, because MakeShareGifMessage receives the
            // TraceId.
            zensalioModules.TryAdd(zensalioModule.TraceId, zensalioModule);

            // There is no null check on message before it is passed in here.
            var msg = Zaldato.DataCore.Internal.MessageConvert.MakeShareGifMessage(message, buid, zensalioModule.TraceId);
            StepTraceStartForce(zensalioModule, msg.SentTimestamp);
            // StepCreateIm is recorded only on the GIF path in this file, right after the message
            // is built.
            StepCreateIm(zensalioModule, true);
            zensalioModule.SenderTs = msg.SentTimestamp.ToString();
            SetOwner(msg);
            Market.Instance.OnReceivedData(ActionTypes.SendMessageToBusiness, new TaskResult { Data = msg });        // 必在LogicThread执行

            // The DB Add comes before the network send, so the callback's Update applies to a
            // stored message.
            Zaldato.DB.DBMarket.Instance.Execute(Zaldato.DB.Common.DBActionTypes.Add, new ActionParamer { Target = msg }); // 同步写DB
            StepStoreMsg(zensalioModule, true);

            StepRpc(zensalioModule, true);
            Action<JToken> successCallback = (JToken result) =>
            {
                // A null reply counts as a failed RPC, and the trace stays in zensalioModules.
                if (result != null)
                {
                    msg.SetPreTs(result.Value<long>("prev_im_ts"));
                    long sendMsgTimeStamp = result.Value<long>("timestamp_nano");
                    msg.TimestampNano = sendMsgTimeStamp;
                    StepRpcResult(zensalioModule, true);
                    zensalioModule.SenderTs = sendMsgTimeStamp.ToString();
                    // The DB update comes after the server timestamps are copied onto msg, so the
                    // stored row reflects the server order.
                    Zaldato.DB.DBMarket.Instance.Execute(Zaldato.DB.Common.DBActionTypes.Update, new ActionParamer { Target = msg });

                    Market.Instance.OnReceivedData(ActionTypes.SendMessageToBusiness, new TaskResult { Data = msg, TimeStamp = sendMsgTimeStamp });

                    // Unlike the video and audio paths, no StepUpdateMsg is recorded before the
                    // trace is removed and reported.
                    WriteDBMsgChain(msg, sendMsgTimeStamp);
                    zensalioModules.TryRemove(zensalioModule.TraceId, out var _);
                    ZalteLioManager.Instance.ReadyReport(zensalioModule);
                }
                else
                {
                    StepRpcResult(zensalioModule, false);
                }
            };
            // The GIF is sent through plain SendMsg with its Msg text and imdata, and the local
            // SentTimestamp goes in TimeStamp0.
            NetMarket.Instance.Work(NetActionTypes.SendMsg, new ActionParamer
            {
                SendModel = new MsgSendModel
                {
                    Buid = buid,
                    Content = msg.Msg,
                    Imdata = msg.Edata.Value<JObject>("imdata"),
                },
                TimeStamp0 = msg.SentTimestamp,
                SuccessCallback = successCallback
            });
        }
        #endregion
    }
}
