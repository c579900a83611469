/*
 * Turns chat message JSON into typed message models, and builds that JSON for messages being sent.
 * Incoming data goes through CreateFromJObject, which picks a model class from imdata.type and has
 * that model's PopulateFromEdata fill it. ConvertToMessage re-creates a model as its concrete
 * class by copying the shared properties with reflection. The Make methods assemble an edata
 * object holding buid, msg and an imdata block, populate a model from it, and mark it as sending
 * with a fresh sent timestamp; the Update methods rebuild edata on an existing model and set it.
 * Story fields and the alias of a quoted reply author are filled from JSON, a contact cache and
 * the database.
 */
using Zaldato.CommonHelper;
using Zaldato.CommonHelper.Extension;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.DataCore.Tasks;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Zaldato.DB.Common;
using Zaldato.Language.Properties;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Zaldato.DataCore.Internal
{
    /// <summary>
    /// Holds no state of its own and every member is static, so callers share only what the methods
    /// reach, such as ZALDATO.Instance.User, ContactHashPool, DBMarket and ForChatersTask.
    /// </summary>
    internal class MessageConvert
    {
        /// <summary>
        /// Picks the message class from imdata.type and fills it from edata. Each branch returns a
        /// new model and none returns null; unknown or missing types fall to a TextMessage. edata
        /// is changed in place: a message_type property is added, so edata must not already hold
        /// one, because JObject.Add throws on a duplicate name. isNew is passed on only to the
        /// audio model.
        /// </summary>
        internal static MessageModel CreateFromJObject(JObject edata, MessageOrigin origin, MessageType messageType, bool isSyncChatersMsg = false, bool isNew = false)
        {
            JObject imdata = edata.Value<JObject>("imdata");
            // If edata has no imdata object, both imdata and msgType are null. A null switch value
            // matches no case label and goes to default, so the result is a TextMessage.
            string msgType = imdata?.Value<string>("type");

            // Adds the lower-cased enum name, e.g. MessageType.Text gives "text". It is added
            // before any branch runs, so every PopulateFromEdata call below sees it. Passing the
            // same edata in twice throws ArgumentException on the duplicate name.
            edata.Add(new JProperty("message_type", messageType.ToString().ToLower()));

            switch (msgType)
            {
                // A deleted photo becomes a plain TextMessage with no flag set, so all of its
                // content comes from PopulateFromEdata.
                case "photo_deleted":
                    TextMessage deletedMsg = new TextMessage(origin);
                    deletedMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return deletedMsg;
                case "photo_uploaded":
                case "photo_uploaded_2":
                    // The photo is populated first only so its URLs can be inspected. If a
                    // different class is chosen below, this instance is dropped and the same edata
                    // is populated again into the new object.
                    PhotoMessage photoMsg = new PhotoMessage(origin);
                    photoMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    // An HttpUrl with neither ZensalioUrl nor ObjectId sends the message down the
                    // web-link path: a GIF URL becomes a GifMessage and any other URL becomes a
                    // TextMessage.
                    if (!string.IsNullOrEmpty(photoMsg.HttpUrl) && string.IsNullOrEmpty(photoMsg.ZensalioUrl) &&
                        string.IsNullOrEmpty(photoMsg.ObjectId))
                    {
                        // The URL is lower-cased before UrlIsGif sees it, so an ending such as
                        // ".GIF" is tested as ".gif".
                        if (photoMsg.HttpUrl.ToLower().UrlIsGif())
                        {
                            GifMessage gifMsg = new GifMessage(origin);
                            gifMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                            return gifMsg;
                        }
                        TextMessage wtMsg = new TextMessage(origin);
                        wtMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                        return wtMsg;
                    }
                    else
                    {
                        // Reached when the photo has a ZensalioUrl or an ObjectId, or has no
                        // HttpUrl at all. PhotoUrl is read from the model populated above.
                        var url = photoMsg.PhotoUrl;
                        // With no usable URL the photo is treated as removed. It becomes a
                        // SystemMessage, and IsDeletedPhoto is set before population.
                        if (string.IsNullOrEmpty(url))
                        {
                            SystemMessage nullPhotoMsg = new SystemMessage(origin);
                            nullPhotoMsg.IsDeletedPhoto = true;
                            nullPhotoMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                            return nullPhotoMsg;
                        }
                        else
                        {
                            // imdata cannot be null here, because msgType was read from it. A WebP
                            // or GIF URL counts as a sticker only when imdata carries a non-empty
                            // pack_type; without one the image stays a PhotoMessage.
                            if ((url.UrlIsWebp() || url.UrlIsGif()) && !string.IsNullOrEmpty(imdata.Value<string>("pack_type")))
                            {
                                NewStikcerMessage pickStkMsg = new NewStikcerMessage(origin);
                                pickStkMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                                return pickStkMsg;
                            }
                        }
                    }
                    // An ordinary photo: the instance populated above is returned unchanged.
                    return photoMsg;
                case "video_uploaded":
                case "video_uploaded_2":
                    VideoMessage videoMsg = new VideoMessage(origin);
                    videoMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return videoMsg;
                case "audio_uploaded":
                case "audio_uploaded_2":
                    AudioMessage audioMsg = new AudioMessage(origin);
                    // Only the audio model receives isNew; every other branch populates from edata
                    // and the user alone.
                    audioMsg.PopulateFromEdata(edata, ZALDATO.Instance.User, isNew);
                    return audioMsg;
                // file_uploaded and zensalio_uploaded build the same FileMessage, so any
                // difference between them comes only from what PopulateFromEdata reads in edata.
                case "file_uploaded":
                    FileMessage fileMsg = new FileMessage(origin);
                    fileMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return fileMsg;
                case "zensalio_uploaded":
                    FileMessage zensalioFileMsg = new FileMessage(origin);
                    zensalioFileMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return zensalioFileMsg;
                // The system events share SystemMessage and differ only in the one flag set before
                // PopulateFromEdata: IsMissedCall, IsJoinedGroup, IsJoinedGroupCall, IsLeftGroup,
                // IsJustJoined, IsKickedFromGroup or IsChangedGroupPicture.
                case "missed_call":
                    SystemMessage callMsg = new SystemMessage(origin);
                    callMsg.IsMissedCall = true;
                    callMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return callMsg;
                case "sticker":
                    StickerMessage stickerMsg = new StickerMessage(origin);
                    stickerMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return stickerMsg;
                case "joined_group":
                    SystemMessage joinMsg = new SystemMessage(origin);
                    joinMsg.IsJoinedGroup = true;
                    joinMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return joinMsg;
                case "joined_group_call":
                    SystemMessage joinCallMsg = new SystemMessage(origin);
                    joinCallMsg.IsJoinedGroupCall = true;
                    joinCallMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return joinCallMsg;
                case "left_group":
                    SystemMessage exitMsg = new SystemMessage(origin);
                    exitMsg.IsLeftGroup = true;
                    exitMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return exitMsg;
                case "just_joined":
                    SystemMessage justjoinMsg = new SystemMessage(origin);
                    justjoinMsg.IsJustJoined = true;
                    justjoinMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return justjoinMsg;
                case "kick_member":
                    SystemMessage kickMsg = new SystemMessage(origin);
                    kickMsg.IsKickedFromGroup = true;
                    kickMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return kickMsg;
                case "set_group_icon":
                    SystemMessage changeIconMsg = new SystemMessage(origin);
                    changeIconMsg.IsChangedGroupPicture = true;
                    changeIconMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return changeIconMsg;
                case "object_reply":
                    ObjectReplyMessage replyMsg = new ObjectReplyMessage(origin);
                    replyMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return replyMsg;
                // delete_im produces a hidden text message marked as a system deletion, while
                // im_deleted below sets only MessageDeleted. In both cases the flags are set
                // before population.
                case "delete_im":
                    TextMessage delMsgText = new TextMessage(origin);
                    delMsgText.MessageHide = true;
                    delMsgText.SysDeleteMessage = true;
                    delMsgText.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return delMsgText;
                case "im_deleted":
                    TextMessage deleteMsgText = new TextMessage(origin);
                    deleteMsgText.MessageDeleted = true;
                    deleteMsgText.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return deleteMsgText;
                // The alias lookup runs after population, so UpdateReplyAlias sees the
                // QuoteMessage and IsMyMessage values that population produced.
                case "reply":
                    MessageReplyMessage quoteMsg = new MessageReplyMessage(origin);
                    quoteMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    UpdateReplyAlias(quoteMsg);
                    return quoteMsg;
                case "dice":
                    DiceMessage diceMsg = new DiceMessage(origin);
                    diceMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return diceMsg;
                // A shared user profile becomes plain text, but unlike the default case an empty
                // text is not replaced by the placeholder.
                case "feature_share_user_profile":
                    TextMessage txtMsg = new TextMessage(origin);
                    txtMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return txtMsg;
                case "big_group_invite":
                    BigGroupInviteMessage bgInviteMsg = new BigGroupInviteMessage(origin);
                    bgInviteMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return bgInviteMsg;
                case "universal_card":
                    UniversalCardmMessage universalCardMsg = new UniversalCardmMessage(origin);
                    universalCardMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return universalCardMsg;
                // reply_sticker maps straight to NewStikcerMessage, without the URL and pack_type
                // checks used in the photo branch.
                case "reply_sticker":
                    NewStikcerMessage newSticker = new NewStikcerMessage(origin);
                    newSticker.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    return newSticker;
                // Only these three notification_type values become a SystemMessage with
                // IsFakeSystem set. Any other value, or a missing one read as an empty string,
                // falls back to a TextMessage.
                case "im_fake_system":
                    var notificationType = imdata.Value<string>("notification_type") ?? "";
                    if (notificationType == "im_time_machine_system_tips" || notificationType == "im_anti_defraud_system_tips" || notificationType == "common_system_msg_with_deeplink")
                    {
                        SystemMessage fakePromptMsg = new SystemMessage(origin);
                        fakePromptMsg.IsFakeSystem = true;
                        fakePromptMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                        return fakePromptMsg;
                    }
                    else
                    {
                        TextMessage msg = new TextMessage(origin);
                        msg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                        // If population leaves no text, Constants.UNSUPPORT_MESSAGE_CONTENT is put
                        // in its place, so this branch never returns a message with empty text.
                        if (string.IsNullOrEmpty(msg.Msg))
                        {
                            msg.Msg = Constants.UNSUPPORT_MESSAGE_CONTENT;
                        }
                        return msg;
                    }
                // Catches every type without its own case, including "im" from MakeNormalMessage
                // and a missing type.
                default:
                    TextMessage textMsg = new TextMessage(origin);
                    textMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
                    if (string.IsNullOrEmpty(textMsg.Msg))
                    {
                        textMsg.Msg = Constants.UNSUPPORT_MESSAGE_CONTENT;
                    }
                    return textMsg;
            }
        }
        /// <summary>
        /// Re-creates source as a new object of the concrete class that its MessageContentType
        /// names, copying the shared properties through Update; source itself is only read. Any
        /// exception is logged and null is returned, so callers must check the result. This
        /// includes reflection errors inside Update and a null source, whose MessageContentType
        /// access fails inside the try.
        /// </summary>
        internal static MessageModel ConvertToMessage(MessageModel source)
        {
            MessageModel ret;
            try
            {
                // The cases differ only in the class they construct. Update's generic argument is
                // inferred from each variable's concrete type, so the copy walks that class's
                // properties.
                switch (source.MessageContentType)
                {
                    case MessageContentType.Text:
                        var newText = new TextMessage(source.Origin);
                        Update(source, newText);
                        ret = newText;
                        break;
                    case MessageContentType.Audio:
                        var newAudio = new AudioMessage(source.Origin);
                        Update(source, newAudio);
                        ret = newAudio;
                        break;
                    case MessageContentType.Video:
                        var newVideo = new VideoMessage(source.Origin);
                        Update(source, newVideo);
                        ret = newVideo;
                        break;
                    case MessageContentType.Photo:
                        var newPhoto = new PhotoMessage(source.Origin);
                        Update(source, newPhoto);
                        ret = newPhoto;
                        break;
                    case MessageContentType.Gif:
                        var newGif = new GifMessage(source.Origin);
                        Update(source, newGif);
                        ret = newGif;
                        break;
                    case MessageContentType.NewSticker:
                        var newStkMsg = new NewStikcerMessage(source.Origin);
                        Update(source, newStkMsg);
                        ret = newStkMsg;
                        break;
                    case MessageContentType.File:
                        var newFile = new FileMessage(source.Origin);
                        Update(source, newFile);
                        ret = newFile;
                        break;
                    case MessageContentType.ObjectReply:
                        var newReply = new ObjectReplyMessage(source.Origin);
                        Update(source, newReply);
                        ret = newReply;
                        break;
                    case MessageContentType.System:
                        var newSys = new SystemMessage(source.Origin);
                        Update(source, newSys);
                        ret = newSys;
                        break;
                    case MessageContentType.Sticker:
                        var newStk = new StickerMessage(source.Origin);
                        Update(source, newStk);
                        ret = newStk;
                        break;
                    case MessageContentType.MessageReply:
                        var quoteMsg = new MessageReplyMessage(source.Origin);
                        Update(source, quoteMsg);
                        ret = quoteMsg;
                        break;
                    case MessageContentType.Dice:
                        var diceMsg = new DiceMessage(source.Origin);
                        Update(source, diceMsg);
                        ret = diceMsg;
                        break;
                    case MessageContentType.BigGroupInvite:
                        var bgInviteMsg = new BigGroupInviteMessage(source.Origin);
                        Update(source, bgInviteMsg);
                        ret = bgInviteMsg;
                        break;
                    case MessageContentType.UniversalCard:
                        var universalCardMsg = new UniversalCardmMessage(source.Origin);
                        Update(source, universalCardMsg);
                        ret = universalCardMsg;
                        break;
                    // Content types without a case of their own become a TextMessage.
                    default:
                        var newTexteEtc = new TextMessage(source.Origin);
                        Update(source, newTexteEtc);
                        ret = newTexteEtc;
                        break;
                }
            }
            catch (Exception e)
            {
                LogHelper.Error("ConvertToMessage error:", e);
                ret = null;
            }
            return ret;
        }

        /// <summary>
        /// Fills msg.QuoteMessage.AuthorAlias from the quoted author's contact, looking first in
        /// ContactHashPool and then in the database by key. For the user's own message
        /// (IsMyMessage) AliasByRemark is used; otherwise Alias is used. Nothing changes when there
        /// is no QuoteMessage or AuthorUid, or when neither source yields a contact with a
        /// non-empty Alias.
        /// </summary>
        internal static void UpdateReplyAlias(MessageReplyMessage msg)
        {
            if (msg.QuoteMessage != null && !String.IsNullOrEmpty(msg.QuoteMessage.AuthorUid))
            {
                UserModel contact = ContactHashPool.GetModel<UserModel>(msg.QuoteMessage.AuthorUid);
                // A cached contact with an empty Alias does not end the search; the database is
                // asked next.
                if (contact != null && !string.IsNullOrEmpty(contact.Alias))
                {
                    msg.QuoteMessage.AuthorAlias = msg.IsMyMessage ? contact.AliasByRemark : contact.Alias;
                    return;
                }

                // The result is read directly from Execute, so the database lookup runs on the
                // calling thread. Str0 names the model by its full type name and Str1 holds the
                // key.
                TaskResult ret = DBMarket.Instance.Execute(DBActionTypes.GetByKeyID, new ActionParamer()
                {
                    Str0 = typeof(UserModel).ToString(),
                    Str1 = msg.QuoteMessage.AuthorUid
                });
                // A result type other than Success, or Data that is not a UserModel with an Alias,
                // leaves AuthorAlias as it was.
                if (ret.ResultType == TaskResultTypes.Success)
                {
                    UserModel authorContact = ret.Data as UserModel;
                    if (authorContact != null && !string.IsNullOrEmpty(authorContact.Alias))
                    {
                        msg.QuoteMessage.AuthorAlias = msg.IsMyMessage ? authorContact.AliasByRemark : authorContact.Alias;
                    }
                }
            }
        }

        /// <summary>
        /// Builds an outgoing message through the same CreateFromJObject path as incoming ones, so
        /// the class is chosen from imdata.type; with the default type "im" the result is a
        /// TextMessage. sendMsg.Imdata, when given, is changed in place and embedded rather than
        /// copied.
        /// </summary>
        internal static MessageModel MakeNormalMessage(MsgSendModel sendMsg, MessageOrigin origin = MessageOrigin.SendTextMessage, MessageType type = MessageType.Text, string traceId = null)
        {
            JObject edata = new JObject
            {
                new JProperty("buid", sendMsg.Buid),
                new JProperty("msg", sendMsg.Content)
            };
            // This is the caller's own JObject, so the trace_id and type added below stay on
            // sendMsg.Imdata. A second call with the same sendMsg finds both already set and adds
            // neither.
            JObject imdata = sendMsg.Imdata ?? new JObject();
            // An existing trace_id wins over the traceId argument: imdata holding trace_id "a"
            // with traceId "b" keeps "a".
            if (string.IsNullOrEmpty(imdata.Value<string>("trace_id")) && !string.IsNullOrEmpty(traceId))
            {
                imdata.Add(new JProperty("trace_id", traceId));
            }
            // Only a missing or empty type gets the default, so a caller can route the message to
            // another class through imdata.type; "sticker", for example, gives a StickerMessage.
            if (string.IsNullOrEmpty(imdata.Value<string>("type")))
            {
                imdata.Add(new JProperty("type", "im"));
            }
            edata.Add(new JProperty("imdata",imdata));

            // type becomes the message_type property that CreateFromJObject adds.
            MessageModel nMsg = CreateFromJObject(edata, origin, type);
            // These are set after population, so they replace anything PopulateFromEdata may have
            // put in these two properties.
            nMsg.IsSending = true;
            nMsg.SentTimestamp = TimeHelper.GetSentTimeStampNano();
            return nMsg;
        }

        /// <summary>
        /// Builds a PhotoMessage for a local image without going through CreateFromJObject. The
        /// size comes from the metadata of the file at FileInfo.FullPath or, when no path is given,
        /// from datas, which is first written to a temporary file that becomes local_path. When
        /// neither applies, or reading fails, the size stays 320 by 240. sendMsg.Imdata must not
        /// already hold local_path, width, height or objects, because JObject.Add throws on a
        /// duplicate name.
        /// </summary>
        internal static PhotoMessage MakePhotoMessage(MsgSendModel sendMsg, byte[] datas = null, string traceId = null, bool isNerv = false, bool isNervBatch = false)
        {
            // These defaults remain whenever no size can be read. GetImageSizeFromMetaData
            // receives them by ref and may replace them.
            double photoWidth = 320.0;
            double photoHeight = 240.0;
            string filePath = null;
            // A path that is set but names no existing file skips both branches, so no size is
            // read and local_path stays null.
            if (!string.IsNullOrEmpty(sendMsg.FileInfo.FullPath) && File.Exists(sendMsg.FileInfo.FullPath))
            {
                // The whole file is read into memory, so the size is taken from a MemoryStream
                // rather than from the file.
                using (var stream = new MemoryStream(File.ReadAllBytes(sendMsg.FileInfo.FullPath)))
                {
                    ImageUtils.GetImageSizeFromMetaData(stream, ref photoWidth, ref photoHeight);
                }
                filePath = sendMsg.FileInfo.FullPath;
            }
            else if (string.IsNullOrEmpty(sendMsg.FileInfo.FullPath) && datas != null)
            {
                // datas is used only when no path was given at all; a path to a missing file means
                // datas is ignored.
                try
                {
                    // GetTempFileName creates an empty file with a unique name, and
                    // FileMode.Create then overwrites it with datas. The file is not deleted here,
                    // because its path is stored as local_path.
                    var tmpFile = Path.GetTempFileName();
                    using (FileStream fs = new FileStream(tmpFile, FileMode.Create))
                    {
                        fs.Write(datas, 0, datas.Length);
                        using (MemoryStream stream = new MemoryStream(datas))
                        {
                            // The size is read from the byte array, not from the file, while the
                            // file stream is still open.
                            ImageUtils.GetImageSizeFromMetaData(stream, ref photoWidth, ref photoHeight);
                        }
                        filePath = tmpFile;
                    }
                }
                catch (Exception ex)
                {
                    // A failure is reported to AppCenter, not thrown. The message is still built
                    // with whatever size and path were set before the failure; a failure before
                    // the path is assigned leaves local_path null.
                    AppCenter.BasicServiceBase<AppCenter.AppCenterHelper>.Instance.TrackError(ex);
                }
            }

            JObject edata = new JObject();
            edata.Add(new JProperty("buid", sendMsg.Buid));
            edata.Add(new JProperty("msg", string.Empty));
            JObject imdata = sendMsg.Imdata ?? new JObject();
            if (string.IsNullOrEmpty(imdata.Value<string>("trace_id")) && !string.IsNullOrEmpty(traceId))
            {
                imdata.Add(new JProperty("trace_id", traceId));
            }
            if (string.IsNullOrEmpty(imdata.Value<string>("type")))
            {
                // isNervBatch wins: a batch gives "photo_uploaded" even when isNerv is true,
                // isNerv alone gives "photo_uploaded_2", and neither gives "photo_uploaded".
                imdata.Add(new JProperty("type", isNervBatch? "photo_uploaded" : isNerv ? "photo_uploaded_2" : "photo_uploaded"));
            }
            imdata.Add(new JProperty("local_path", filePath));
            // Casting to int truncates the double size, so 320.9 becomes 320. The same values are
            // written again below as original_width and original_height in objects.
            imdata.Add(new JProperty("width", (int)photoWidth));
            imdata.Add(new JProperty("height", (int)photoHeight));
            // imdata is still being filled after it is placed in edata. This works because edata
            // holds the same JObject, which Newtonsoft.Json does only when imdata has no parent
            // yet; a token that already has a parent is copied when added.
            edata.Add(new JProperty("imdata",imdata));
            JArray objs = new JArray();
            JObject obj = new JObject();
            JObject typeParams = new JObject();
            typeParams.Add(new JProperty("original_width", (int)photoWidth));
            typeParams.Add(new JProperty("original_height", (int)photoHeight));
            obj.Add(new JProperty("type_specific_params", typeParams));
            obj.Add(new JProperty("type", "image"));
            objs.Add(obj);
            imdata.Add(new JProperty("objects", objs));
            // The origin is fixed at SendTextMessage here, as in the other builders except
            // MakeNormalMessage, which takes the origin as a parameter.
            PhotoMessage nMsg = new PhotoMessage(MessageOrigin.SendTextMessage);
            nMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
            // After population the text is replaced by the localized sent-photo description, so
            // the empty msg in edata is not what the model keeps.
            nMsg.Msg = Resources.Chat_MsgDescription_SentPhoto;
            nMsg.IsSending = true;
            nMsg.SentTimestamp = TimeHelper.GetSentTimeStampNano();
            return nMsg;
        }

        /// <summary>
        /// Builds a VideoMessage for a local file. When the file exists, size, rotation, duration,
        /// frame rate and whether it is H265 are read from it; otherwise the defaults stay: 160 by
        /// 220, FileInfo.Duration, 0 fps and no rotation. A local thumbnail is made only when
        /// isNervBatch is true, by a method chosen from
        /// ABSettingData.ZaldatoWindowMakeVideoThumbMode. As in the photo builder, sendMsg.Imdata
        /// must not already hold the keys added here.
        /// </summary>
        internal static VideoMessage MakeVideoMessage(MsgSendModel sendMsg, string traceId = null, bool isNerv = false, bool isNervBatch = false)
        {
            int width = 160;
            int height = 220;
            double duration = sendMsg.FileInfo.Duration;
            float fps = 0.0f;
            var thumbnail = string.Empty;
            int rot = 0;
            bool isH265 = false;

            if (!string.IsNullOrEmpty(sendMsg.FileInfo.FullPath) && File.Exists(sendMsg.FileInfo.FullPath))
            {
                // All six out values are overwritten, including duration, so FileInfo.Duration
                // survives only when the file is missing.
                VideoHelper.GetVideoInfoByMediaFile(sendMsg.FileInfo.FullPath, out width, out height, out rot, out duration, out fps, out isH265);
                if (isNervBatch)
                {
                    //check to make thumbnail
                    switch (ABSettingData.ZaldatoWindowMakeVideoThumbMode)
                    {
                        // Mode 0 and any unknown mode use CreatePicFromVideo alone, with the size
                        // and rotation read above. Modes 1 to 3 also use CreatePicFromVideoV2,
                        // which takes only the path.
                        case 0:
                            thumbnail = VideoHelper.CreatePicFromVideo(sendMsg.FileInfo.FullPath, width, height, rot);
                            break;
                        case 1:
                            //if video is H265 video, it only can make its thumbnail by CreatePicFromVideo
                            if (isH265)
                            {
                                LogHelper.Info("Video is H265");
                                thumbnail = VideoHelper.CreatePicFromVideo(sendMsg.FileInfo.FullPath, width, height, rot);
                            }
                            else
                            {
                                thumbnail = VideoHelper.CreatePicFromVideoV2(sendMsg.FileInfo.FullPath);
                            }
                            break;
                        case 2:
                            //if video is H265 video, it only can make its thumbnail by CreatePicFromVideo
                            //otherwise try CreatePicFromVideoV2 first, then fall back to CreatePicFromVideo
                            if (isH265)
                            {
                                LogHelper.Info("Video is H265");
                                thumbnail = VideoHelper.CreatePicFromVideo(sendMsg.FileInfo.FullPath, width, height, rot);
                            }
                            else
                            {
                                thumbnail = VideoHelper.CreatePicFromVideoV2(sendMsg.FileInfo.FullPath);
                                // A thumbnail counts as failed when the returned path is empty or
                                // no file exists there; only then is the other method tried.
                                if (string.IsNullOrEmpty(thumbnail) || !File.Exists(thumbnail))
                                {
                                    thumbnail = VideoHelper.CreatePicFromVideo(sendMsg.FileInfo.FullPath, width, height, rot);
                                }
                            }
                            break;
                        case 3:
                            //try CreatePicFromVideo first, then fall back to CreatePicFromVideoV2
                            thumbnail = VideoHelper.CreatePicFromVideo(sendMsg.FileInfo.FullPath, width, height, rot);
                            if (string.IsNullOrEmpty(thumbnail) || !File.Exists(thumbnail))
                            {
                                thumbnail = VideoHelper.CreatePicFromVideoV2(sendMsg.FileInfo.FullPath);
                            }
                            break;
                        default:
                            thumbnail = VideoHelper.CreatePicFromVideo(sendMsg.FileInfo.FullPath, width, height, rot);
                            break;
                    }
                }
            }
            
            JObject edata = new JObject();
            edata.Add(new JProperty("buid", sendMsg.Buid));
            edata.Add(new JProperty("msg", string.Empty));
            JObject imdata = sendMsg.Imdata ?? new JObject();
            if (string.IsNullOrEmpty(imdata.Value<string>("trace_id")) && !string.IsNullOrEmpty(traceId))
            {
                imdata.Add(new JProperty("trace_id", traceId));
            }
            if (string.IsNullOrEmpty(imdata.Value<string>("type")))
            {
                // Same precedence as for photos: isNervBatch gives "video_uploaded" even when
                // isNerv is set.
                imdata.Add(new JProperty("type", isNervBatch ? "video_uploaded" : isNerv ? "video_uploaded_2" : "video_uploaded"));
            }
            // local_path is the given path even when that file was missing, whereas the photo
            // builder leaves it null in that case.
            imdata.Add(new JProperty("local_path", sendMsg.FileInfo.FullPath));
            imdata.Add(new JProperty("width", width));
            imdata.Add(new JProperty("height", height));
            // quality.duration is duration times 1000, so 12.5 becomes 12500.0, while
            // type_specific_params and the object keep the unscaled value.
            JObject qualityParams = new JObject { new JProperty("duration", duration * 1000) };
            imdata.Add(new JProperty("quality", qualityParams));
            edata.Add(new JProperty("imdata", imdata));
            JArray objs = new JArray();
            JObject obj = new JObject();
            JObject typeParams = new JObject();
            typeParams.Add(new JProperty("width", width));
            typeParams.Add(new JProperty("height", height));
            typeParams.Add(new JProperty("duration", duration));
            obj.Add(new JProperty("type_specific_params", typeParams));
            obj.Add(new JProperty("duration", duration));
            obj.Add(new JProperty("type", "video"));
            objs.Add(obj);
            imdata.Add(new JProperty("objects", objs));
            VideoMessage nMsg = new VideoMessage(MessageOrigin.SendTextMessage);
            nMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
            nMsg.Msg = Resources.Chat_MsgDescription_SentVideo;
            nMsg.IsSending = true;
            nMsg.SentTimestamp = TimeHelper.GetSentTimeStampNano();
            // Frame rate and local thumbnail are set on the model only, after population, and are
            // not written to edata. The rotation is used only for making the thumbnail.
            nMsg.FrameRate = fps;
            nMsg.LocalThumbUrl = thumbnail;
            return nMsg;
        }

        /// <summary>
        /// Builds an AudioMessage for a local recording. Unlike the photo and video builders it
        /// reads nothing from the file: duration and amplitude values come from sendMsg.FileInfo as
        /// given. isNerv switches the type to "audio_uploaded_2" unless imdata already has a type.
        /// </summary>
        internal static AudioMessage MakeAudioMessage(MsgSendModel sendMsg, string traceId = null, bool isNerv = false)
        {
            JObject edata = new JObject();
            edata.Add(new JProperty("buid", sendMsg.Buid));
            edata.Add(new JProperty("msg", string.Empty));
            JObject imdata = sendMsg.Imdata ?? new JObject();
            if (string.IsNullOrEmpty(imdata.Value<string>("trace_id")) && !string.IsNullOrEmpty(traceId))
            {
                imdata.Add(new JProperty("trace_id", traceId));
            }
            if (string.IsNullOrEmpty(imdata.Value<string>("type")))
            {
                imdata.Add(new JProperty("type", isNerv ? "audio_uploaded_2" : "audio_uploaded"));
            }
            imdata.Add(new JProperty("local_path", sendMsg.FileInfo.FullPath));

            //Make a msg_id
            imdata.Add(new JProperty("msg_id", Utils.GetRandomString(8)));
            imdata.Add(new JProperty("amps", new JArray(sendMsg.FileInfo.Amps)));
            edata.Add(new JProperty("imdata", imdata));
            JArray objs = new JArray();
            JObject obj = new JObject();
            JObject typeParams = new JObject();
            // The single object has no type and an empty type_specific_params; duration is placed
            // on imdata itself below.
            obj.Add(new JProperty("type_specific_params", typeParams));
            objs.Add(obj);
            imdata.Add(new JProperty("objects", objs));
            imdata.Add(new JProperty("duration", sendMsg.FileInfo.Duration));
            AudioMessage nMsg = new AudioMessage(MessageOrigin.SendTextMessage);
            nMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
            // Amps is set directly from FileInfo after population, whatever PopulateFromEdata read
            // from the amps array.
            nMsg.Amps = sendMsg.FileInfo.Amps;
            nMsg.Msg = Resources.Chat_MsgDescription_SentVoice;
            nMsg.IsSending = true;
            nMsg.SentTimestamp = TimeHelper.GetSentTimeStampNano();
            return nMsg;
        }

        /// <summary>
        /// Builds a FileMessage that is waiting for upload. An empty FileInfo.FullPath marks a
        /// resend: name and size then come from FileInfo. Otherwise they come from the file on
        /// disk, and FileInfo.Length throws if that file does not exist.
        /// </summary>
        internal static FileMessage MakeFileMessage(MsgSendModel sendMsg, string traceId = null)
        {
            var isResend = string.IsNullOrEmpty(sendMsg.FileInfo.FullPath);

            JObject edata = new JObject();
            edata.Add(new JProperty("buid", sendMsg.Buid));
            // This fixed English text is only the JSON msg value; the model's Msg is replaced by
            // the localized description after population.
            edata.Add(new JProperty("msg", "I sent you a file through zaldato"));
            JObject imdata = sendMsg.Imdata ?? new JObject();
            if (string.IsNullOrEmpty(imdata.Value<string>("trace_id")) && !string.IsNullOrEmpty(traceId))
            {
                imdata.Add(new JProperty("trace_id", traceId));
            }
            // The type is always "zensalio_uploaded", and JObject.Add throws if the caller's Imdata
            // already has a "type".
            imdata.Add(new JProperty("type", "zensalio_uploaded"));
            imdata.Add(new JProperty("url", sendMsg.FileInfo.FileUrl));
            // For a new file the name is the last segment of the path; a path ending in report.pdf
            // gives report.pdf.
            imdata.Add(new JProperty("file_name", isResend ? sendMsg.FileInfo.FileName : Path.GetFileName(sendMsg.FileInfo.FullPath)));
            string ext = Path.GetExtension(sendMsg.FileInfo.FullPath);
            // Path.GetExtension keeps the dot, so Remove(0,1) turns ".pdf" into "pdf". With no
            // extension, as on a resend, FileInfo.FileExt is used instead, or an empty string when
            // that is null.
            imdata.Add(new JProperty("ext", !string.IsNullOrEmpty(ext) ? ext.Remove(0,1) : sendMsg.FileInfo.FileExt ?? ""));
            imdata.Add(new JProperty("file_size", isResend ? sendMsg.FileInfo.FileSize : (new FileInfo(sendMsg.FileInfo.FullPath)).Length));
            edata.Add(new JProperty("imdata", imdata));
            FileMessage nMsg = new FileMessage(MessageOrigin.SendTextMessage);
            nMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
            nMsg.LocalFilePath = sendMsg.FileInfo.FullPath;
            // The status and LocalFilePath are set on the model after population; on a resend
            // LocalFilePath is the empty or null path.
            nMsg.FileStatus = FileStatusEnum.Wait;
            nMsg.Msg = Resources.Chat_MsgDescription_SentFile;
            nMsg.IsSending = true;
            nMsg.SentTimestamp = TimeHelper.GetSentTimeStampNano();
            return nMsg;
        }

        /// <summary>
        /// Builds a GifMessage from the GifModel in sendMsg.Model: the tiny GIF supplies URL, size
        /// and dimensions, and the nano GIF supplies the thumbnail. If Model is not a GifModel, the
        /// cast gives null and the first property read throws NullReferenceException. The type is
        /// always added as "photo_uploaded_2", so Imdata must not already have one.
        /// </summary>
        internal static GifMessage MakeGifMessage(MsgSendModel sendMsg, string traceId = null)
        {
            GifModel gifModel = sendMsg.Model as GifModel;
            JObject edata = new JObject();
            edata.Add(new JProperty("buid", sendMsg.Buid));
            edata.Add(new JProperty("msg", Constants.UNSUPPORT_MESSAGE_CONTENT));
            JObject imdata = sendMsg.Imdata ?? new JObject();
            if (string.IsNullOrEmpty(imdata.Value<string>("trace_id")) && !string.IsNullOrEmpty(traceId))
            {
                imdata.Add(new JProperty("trace_id", traceId));
            }
            imdata.Add(new JProperty("type", "photo_uploaded_2"));
            imdata.Add(new JProperty("thumb_url", gifModel.NanoGifUrl));
            edata.Add(new JProperty("imdata", imdata));
            JArray objs = new JArray();
            JObject obj = new JObject();
            JObject typeParams = new JObject();
            // Original and display sizes are both set from the tiny GIF, so a 200 by 150 tiny GIF
            // fills both pairs with 200 and 150.
            typeParams.Add(new JProperty("original_width", gifModel.TinyGifWidth));
            typeParams.Add(new JProperty("original_height", gifModel.TinyGifHeight));
            typeParams.Add(new JProperty("display_width", gifModel.TinyGifWidth));
            typeParams.Add(new JProperty("display_height", gifModel.TinyGifHeight));
            obj.Add(new JProperty("type", "image"));
            obj.Add(new JProperty("filesize", gifModel.TinyGifSize));
            obj.Add(new JProperty("gif_id", gifModel.KeyID));
            obj.Add(new JProperty("http_url", gifModel.TinyGifUrl));
            obj.Add(new JProperty("ext", "gif"));
            obj.Add(new JProperty("type_specific_params", typeParams));
            objs.Add(obj);
            imdata.Add(new JProperty("objects", objs));
            GifMessage nMsg = new GifMessage(MessageOrigin.SendTextMessage);
            nMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
            nMsg.Msg = Constants.UNSUPPORT_MESSAGE_CONTENT;
            nMsg.IsSending = true;
            nMsg.SentTimestamp = TimeHelper.GetSentTimeStampNano();
            return nMsg;
        }

        /// <summary>
        /// Shares an image that already exists remotely under objectId, without touching any local
        /// file. imdata is new here, so only the given traceId can appear in it.
        /// </summary>
        internal static PhotoMessage MakeSharePhotoMessage(string buid, string objectId, int width, int height, string traceId = null)
        {
            JObject edata = new JObject();
            edata.Add(new JProperty("buid", buid));
            edata.Add(new JProperty("msg", string.Empty));
            JObject imdata = new JObject();
            if (!string.IsNullOrEmpty(traceId))
            {
                imdata.Add(new JProperty("trace_id", traceId));
            }
            imdata.Add(new JProperty("type", "photo_uploaded"));
            edata.Add(new JProperty("imdata", imdata));
            // The single image object carries only object_id and the given size.
            PhotoMessage nMsg = new PhotoMessage(MessageOrigin.SendTextMessage);
            JArray objs = new JArray();
            JObject imgObj = new JObject();
            JObject typeParams = new JObject();
            typeParams.Add(new JProperty("original_width", width));
            typeParams.Add(new JProperty("original_height", height));
            imgObj.Add(new JProperty("object_id", objectId));
            imgObj.Add(new JProperty("type_specific_params", typeParams));
            objs.Add(imgObj);
            imdata.Add(new JProperty("objects", objs));
            nMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
            nMsg.Msg = Resources.Chat_MsgDescription_SentPhoto;
            nMsg.IsSending = true;
            nMsg.SentTimestamp = TimeHelper.GetSentTimeStampNano();
            return nMsg;
        }

        /// <summary>
        /// Forwards a photo that already has a ZensalioUrl to targetBuid, reusing the source's URL,
        /// width, height and text; the source message is only read.
        /// </summary>
        internal static PhotoMessage MakeSharePhotoMessage_Nerv(PhotoMessage sourceMsg, string targetBuid, string traceId = null)
        {
            PhotoMessage nMsg = new PhotoMessage(MessageOrigin.SendTextMessage);
            JObject edata = new JObject();
            edata.Add(new JProperty("buid", targetBuid));
            // The source's Msg goes into edata, and no localized description is assigned after
            // population, unlike MakeSharePhotoMessage.
            edata.Add(new JProperty("msg", sourceMsg.Msg));
            JObject imdata = new JObject();
            if (!string.IsNullOrEmpty(traceId))
            {
                imdata.Add(new JProperty("trace_id", traceId));
            }
            imdata.Add(new JProperty("type", "photo_uploaded_2"));
            JArray objs = new JArray();
            JObject imgObj = new JObject();
            JObject typeParams = new JObject();
            typeParams.Add(new JProperty("original_width", sourceMsg.Width));
            typeParams.Add(new JProperty("original_height", sourceMsg.Height));
            imgObj.Add(new JProperty("zensalio_url", sourceMsg.ZensalioUrl));
            imgObj.Add(new JProperty("type", "image"));
            imgObj.Add(new JProperty("type_specific_params", typeParams));
            objs.Add(imgObj);
            imdata.Add(new JProperty("objects", objs));
            edata.Add(new JProperty("imdata", imdata));
            nMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
            nMsg.IsSending = true;
            nMsg.SentTimestamp = TimeHelper.GetSentTimeStampNano();
            return nMsg;
        }

        /// <summary>
        /// Shares a video by local path, defaulting to 280 by 200 and the given duration. When
        /// filePath is set, GetVideoInfoByFFmpeg replaces width, height, duration and rotation, so
        /// the duration argument then has no effect.
        /// </summary>
        internal static VideoMessage MakeShareVideoMessage(string buid, string filePath = null, double duration = 0.0, string traceId = null)
        {
            int width = 280;
            int height = 200;
            var rotate = 0;
            if (!string.IsNullOrEmpty(filePath))
            {
                VideoHelper.GetVideoInfoByFFmpeg(filePath, out width, out height, out duration, out rotate);
            }
            JObject edata = new JObject();
            edata.Add(new JProperty("buid", buid));
            edata.Add(new JProperty("msg", string.Empty));
            JObject imdata = new JObject();
            if (!string.IsNullOrEmpty(traceId))
            {
                imdata.Add(new JProperty("trace_id", traceId));
            }
            imdata.Add(new JProperty("type", "video_uploaded"));
            // local_path is null when no filePath was given.
            imdata.Add(new JProperty("local_path", filePath));
            edata.Add(new JProperty("imdata", imdata));
            JArray objs = new JArray();
            JObject videoObj = new JObject();
            JObject typeParams = new JObject();
            typeParams.Add(new JProperty("width", width));
            typeParams.Add(new JProperty("height", height));
            typeParams.Add(new JProperty("duration", duration));
            videoObj.Add(new JProperty("type_specific_params", typeParams));
            objs.Add(videoObj);
            imdata.Add(new JProperty("objects", objs));
            VideoMessage nMsg = new VideoMessage(MessageOrigin.SendTextMessage);
            nMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
            nMsg.Msg = Resources.Chat_MsgDescription_SentVideo;
            nMsg.IsSending = true;
            nMsg.SentTimestamp = TimeHelper.GetSentTimeStampNano();
            return nMsg;
        }

        /// <summary>
        /// Forwards a video by its ZensalioUrl, copying duration, thumbnail URL and size from the
        /// source. quality.duration is the source's Duration times 1000, as in MakeVideoMessage.
        /// </summary>
        internal static VideoMessage MakeShareVideoMessage_Nerv(VideoMessage sourceMsg, string targetBuid, string traceId = null)
        {
            VideoMessage nMsg = new VideoMessage(MessageOrigin.SendTextMessage);
            JObject edata = new JObject();
            edata.Add(new JProperty("buid", targetBuid));
            edata.Add(new JProperty("msg", sourceMsg.Msg));
            JObject imdata = new JObject();
            if (!string.IsNullOrEmpty(traceId))
            {
                imdata.Add(new JProperty("trace_id", traceId));
            }
            imdata.Add(new JProperty("type", "video_uploaded_2"));
            JArray objs = new JArray();
            JObject videoObj = new JObject();
            JObject typeParams = new JObject();
            typeParams.Add(new JProperty("duration", sourceMsg.Duration));
            typeParams.Add(new JProperty("thumbnailUrl", sourceMsg.ThumbnailUrl));
            typeParams.Add(new JProperty("width", sourceMsg.Width));
            typeParams.Add(new JProperty("height", sourceMsg.Height));
            videoObj.Add(new JProperty("zensalio_url", sourceMsg.ZensalioUrl));
            videoObj.Add(new JProperty("type", "video"));
            videoObj.Add(new JProperty("type_specific_params", typeParams));
            objs.Add(videoObj);
            imdata.Add(new JProperty("objects", objs));
            JObject qualityParams = new JObject { new JProperty("duration", sourceMsg.Duration * 1000) };
            imdata.Add(new JProperty("quality", qualityParams));
            edata.Add(new JProperty("imdata", imdata));
            nMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
            nMsg.IsSending = true;
            nMsg.SentTimestamp = TimeHelper.GetSentTimeStampNano();
            return nMsg;
        }

        /// <summary>
        /// Forwards a GIF by rebuilding the same JSON shape as MakeGifMessage from the source
        /// message's fields instead of a GifModel. Msg comes from the source, both in edata and on
        /// the model after population.
        /// </summary>
        internal static GifMessage MakeShareGifMessage(GifMessage sourceMsg, string targetBuid, string traceId = null)
        {
            GifMessage nMsg = new GifMessage(MessageOrigin.SendTextMessage);
            JObject edata = new JObject();
            edata.Add(new JProperty("buid", targetBuid));
            edata.Add(new JProperty("msg", sourceMsg.Msg));
            JObject imdata = new JObject();
            if (!string.IsNullOrEmpty(traceId))
            {
                imdata.Add(new JProperty("trace_id", traceId));
            }
            imdata.Add(new JProperty("type", "photo_uploaded_2"));
            imdata.Add(new JProperty("thumb_url", sourceMsg.Thumb_url));
            edata.Add(new JProperty("imdata", imdata));
            JArray objs = new JArray();
            JObject obj = new JObject();
            JObject typeParams = new JObject();
            typeParams.Add(new JProperty("original_width", sourceMsg.Width));
            typeParams.Add(new JProperty("original_height", sourceMsg.Height));
            typeParams.Add(new JProperty("display_width", sourceMsg.Width));
            typeParams.Add(new JProperty("display_height", sourceMsg.Height));
            obj.Add(new JProperty("type", "image"));
            obj.Add(new JProperty("filesize", sourceMsg.GifSize));
            obj.Add(new JProperty("gif_id", sourceMsg.GifId));
            obj.Add(new JProperty("http_url", sourceMsg.HttpUrl));
            obj.Add(new JProperty("ext", "gif"));
            obj.Add(new JProperty("type_specific_params", typeParams));
            objs.Add(obj);
            imdata.Add(new JProperty("objects", objs));
            nMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
            nMsg.Msg = sourceMsg.Msg;
            nMsg.IsSending = true;
            nMsg.SentTimestamp = TimeHelper.GetSentTimeStampNano();
            return nMsg;
        }

        /// <summary>
        /// Forwards a new-style sticker by copying every top-level imdata property of the source
        /// except trace_id, so the new traceId, when given, is the only trace id. The name is
        /// lower-cased before the test, so "Trace_Id" is skipped too. The copied values already
        /// belong to the source's ImData, so Newtonsoft.Json clones them on add and the source is
        /// left unchanged.
        /// </summary>
        internal static NewStikcerMessage MakeShareNewStikcerMessage(NewStikcerMessage sourceMsg, string targetBuid, string traceId = null)
        {
            NewStikcerMessage nMsg = new NewStikcerMessage(MessageOrigin.SendTextMessage);
            JObject edata = new JObject();
            edata.Add(new JProperty("buid", targetBuid));
            edata.Add(new JProperty("msg", Constants.UNSUPPORT_MESSAGE_CONTENT));
            JObject imdata = new JObject();
            if (!string.IsNullOrEmpty(traceId))
            {
                imdata.Add(new JProperty("trace_id", traceId));
            }
            // imdata is placed in edata before it is filled. The properties added in the loop
            // still show up there because edata holds this same fresh JObject.
            edata.Add(new JProperty("imdata", imdata));
            foreach (var jpk in sourceMsg.ImData.Properties())
            {
                if(!jpk.Name.ToLower().Equals("trace_id"))
                {
                    imdata.Add(jpk.Name, jpk.Value);
                }
            }
            nMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
            nMsg.Msg = sourceMsg.Msg;
            nMsg.IsSending = true;
            nMsg.SentTimestamp = TimeHelper.GetSentTimeStampNano();
            return nMsg;
        }

        /// <summary>
        /// Shares audio already stored remotely under shareMsg.ObjectId, with the type fixed to
        /// "audio_uploaded". Amps and duration come from shareMsg, and duration is written both on
        /// imdata and in type_specific_params.
        /// </summary>
        internal static AudioMessage MakeShareAudioMessage(string buid, AudioMessage shareMsg, string traceId = null)
        {
            JObject edata = new JObject();
            edata.Add(new JProperty("buid", buid));
            edata.Add(new JProperty("msg", string.Empty));
            JObject imdata = new JObject();
            if (!string.IsNullOrEmpty(traceId))
            {
                imdata.Add(new JProperty("trace_id", traceId));
            }
            imdata.Add(new JProperty("type", "audio_uploaded"));
            imdata.Add(new JProperty("amps", new JArray(shareMsg.Amps)));
            edata.Add(new JProperty("imdata", imdata));
            JArray objs = new JArray();
            JObject audioObj = new JObject();
            JObject typeParams = new JObject();
            typeParams.Add(new JProperty("duration", shareMsg.Duration));
            audioObj.Add(new JProperty("object_id", shareMsg.ObjectId));
            audioObj.Add(new JProperty("type", "audio"));
            audioObj.Add(new JProperty("type_specific_params", typeParams));
            objs.Add(audioObj);
            imdata.Add(new JProperty("objects", objs));
            imdata.Add(new JProperty("duration", shareMsg.Duration));
            AudioMessage nMsg = new AudioMessage(MessageOrigin.SendTextMessage);
            nMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
            nMsg.Amps = shareMsg.Amps;
            nMsg.Msg = Resources.Chat_MsgDescription_SentVoice;
            nMsg.IsSending = true;
            nMsg.SentTimestamp = TimeHelper.GetSentTimeStampNano();
            return nMsg;
        }

        /// <summary>
        /// Forwards audio by the source's ZensalioUrl as "audio_uploaded_2". The edata text is the
        /// source's Msg, but the model's Msg is then set to the localized sent-voice description.
        /// </summary>
        internal static AudioMessage MakeShareAudioMessage_Nerv(AudioMessage sourceMsg, string targetBuid, string traceId = null)
        {
            AudioMessage nMsg = new AudioMessage(MessageOrigin.SendTextMessage);
            JObject edata = new JObject();
            edata.Add(new JProperty("buid", targetBuid));
            edata.Add(new JProperty("msg", sourceMsg.Msg));
            JObject imdata = new JObject();
            if (!string.IsNullOrEmpty(traceId))
            {
                imdata.Add(new JProperty("trace_id", traceId));
            }
            imdata.Add(new JProperty("type", "audio_uploaded_2"));
            imdata.Add(new JProperty("amps", new JArray(sourceMsg.Amps)));
            imdata.Add(new JProperty("duration", sourceMsg.Duration));
            JArray objs = new JArray();
            JObject obj = new JObject();
            JObject typeParams = new JObject();
            typeParams.Add(new JProperty("duration", sourceMsg.Duration));
            obj.Add(new JProperty("zensalio_url", sourceMsg.ZensalioUrl));
            obj.Add(new JProperty("type", "audio"));
            obj.Add(new JProperty("type_specific_params", typeParams));
            objs.Add(obj);
            imdata.Add(new JProperty("objects", objs));
            edata.Add(new JProperty("imdata", imdata));
            nMsg.PopulateFromEdata(edata, ZALDATO.Instance.User);
            nMsg.Amps = sourceMsg.Amps;
            nMsg.Msg = Resources.Chat_MsgDescription_SentVoice;
            nMsg.IsSending = true;
            nMsg.SentTimestamp = TimeHelper.GetSentTimeStampNano();
            return nMsg;
        }

        #region Message update
        /// <summary>
        /// Replaces msg's edata with one rebuilt from its current properties: the file's url, name,
        /// size and extension under type "zensalio_uploaded", keeping the trace id when there is
        /// one. PopulateFromEdata is not called here; SetEdata receives the new JSON.
        /// </summary>
        internal static void UpdateFileEdata(FileMessage msg)
        {
            JObject edata = new JObject
            {
                {"buid", msg.ConvBuid},
                {"msg", Constants.UNSUPPORT_MESSAGE_CONTENT}
            };
            JObject imdata = new JObject();
            if (!string.IsNullOrEmpty(msg.TraceId))
            {
                imdata.Add(new JProperty("trace_id", msg.TraceId));
            }
            imdata.Add(new JProperty("type", "zensalio_uploaded"));
            imdata.Add(new JProperty("url", msg.FileUrl));
            imdata.Add(new JProperty("file_name", msg.FileName));
            imdata.Add(new JProperty("file_size", msg.FileSize));
            imdata.Add(new JProperty("ext", msg.FileExt));
            edata.Add(new JProperty("imdata", imdata));
            // Msg is assigned after SetEdata, so the placeholder is what msg holds on return,
            // whatever SetEdata did with the text.
            msg.SetEdata(edata);
            msg.Msg = Constants.UNSUPPORT_MESSAGE_CONTENT;
        }

        /// <summary>
        /// Rebuilds edata for a photo that now has a ZensalioUrl, as "photo_uploaded_2", with the
        /// URL and size inside a single image object.
        /// </summary>
        internal static void UpdatePhotoEdata(PhotoMessage msg)
        {
            JObject edata = new JObject
            {
                {"buid", msg.ConvBuid},
                {"msg", Constants.UNSUPPORT_MESSAGE_CONTENT}
            };
            JObject imdata = new JObject();
            if (!string.IsNullOrEmpty(msg.TraceId))
            {
                imdata.Add(new JProperty("trace_id", msg.TraceId));
            }
            imdata.Add(new JProperty("type", "photo_uploaded_2"));
            JArray objs = new JArray();
            JObject obj = new JObject();
            JObject typeParams = new JObject();
            typeParams.Add(new JProperty("original_width", msg.Width));
            typeParams.Add(new JProperty("original_height", msg.Height));
            obj.Add(new JProperty("zensalio_url", msg.ZensalioUrl));
            obj.Add(new JProperty("type", "image"));
            obj.Add(new JProperty("type_specific_params", typeParams));
            objs.Add(obj);
            imdata.Add(new JProperty("objects", objs));
            edata.Add(new JProperty("imdata", imdata));
            msg.SetEdata(edata);
            msg.Msg = Constants.UNSUPPORT_MESSAGE_CONTENT;
        }

        /// <summary>
        /// Rebuilds edata for a photo sent as part of a batch, using the object in dataObj. width,
        /// height and ZensalioUrl go on imdata itself. dataObj's type_specific_params is used when
        /// present; otherwise one is built from msg.Width and msg.Height. object_id,
        /// timestamp_nano, type and filesize are copied only when set: empty strings and numbers of
        /// 0 or less are left out.
        /// </summary>
        internal static void UpdatePhotoEdata_NervBatch(PhotoMessage msg, JObject dataObj)
        {
            JObject edata = new JObject();
            edata.Add(new JProperty("buid", msg.ConvBuid));
            edata.Add(new JProperty("msg", Constants.UNSUPPORT_MESSAGE_CONTENT));
            JObject imdata = new JObject();
            if (!string.IsNullOrEmpty(msg.TraceId))
            {
                imdata.Add(new JProperty("trace_id", msg.TraceId));
            }
            // Batch messages use the unsuffixed type, matching MakePhotoMessage when isNervBatch
            // is true.
            imdata.Add(new JProperty("type", "photo_uploaded"));
            imdata.Add(new JProperty("width", msg.Width));
            imdata.Add(new JProperty("height", msg.Height));

            imdata.Add(new JProperty("zensalio_url", msg.ZensalioUrl));
            JArray objs = new JArray();
            JObject obj = new JObject();
            // This token already has dataObj as its parent, so Newtonsoft.Json adds a copy and
            // dataObj is not modified.
            JObject typeParams = dataObj.Value<JObject>("type_specific_params");
            if (typeParams != null)
            {
                obj.Add(new JProperty("type_specific_params", typeParams));
            }
            else
            {
                JObject fallbackParams = new JObject();
                fallbackParams.Add(new JProperty("original_width", msg.Width));
                fallbackParams.Add(new JProperty("original_height", msg.Height));
                obj.Add(new JProperty("type_specific_params", fallbackParams));
            }
            var thisObjId = dataObj.Value<string>("object_id");
            if (!string.IsNullOrEmpty(thisObjId))
            {
                obj.Add(new JProperty("object_id", thisObjId));
                // Besides going into the JSON, the object id is written back to msg.ObjectId.
                msg.ObjectId = thisObjId;
            }
            // Value<long> reads a missing key as 0, so a missing value is skipped in the same way
            // as a zero.
            var timestamp_nano = dataObj.Value<long>("timestamp_nano");
            if (timestamp_nano > 0)
            {
                obj.Add(new JProperty("timestamp_nano", timestamp_nano));
            }
            var type = dataObj.Value<string>("type");
            if(!string.IsNullOrEmpty(type))
            {
                obj.Add(new JProperty("type", type));
            }
            var filesize = dataObj.Value<long>("filesize");
            if (filesize > 0)
            {
                obj.Add(new JProperty("filesize", filesize));
            }
            objs.Add(obj);
            imdata.Add(new JProperty("objects", objs));
            edata.Add(new JProperty("imdata", imdata));
            msg.SetEdata(edata);
            msg.Msg = Constants.UNSUPPORT_MESSAGE_CONTENT;
        }

        /// <summary>
        /// Rebuilds edata for audio now stored at ZensalioUrl, as "audio_uploaded_2", with amps and
        /// duration on imdata and duration again in the object.
        /// </summary>
        internal static void UpdateAudioEdata(AudioMessage msg)
        {
            JObject edata = new JObject
            {
                {"buid", msg.ConvBuid},
                {"msg", Constants.UNSUPPORT_MESSAGE_CONTENT}
            };
            JObject imdata = new JObject();
            if (!string.IsNullOrEmpty(msg.TraceId))
            {
                imdata.Add(new JProperty("trace_id", msg.TraceId));
            }
            imdata.Add(new JProperty("type", "audio_uploaded_2"));
            imdata.Add(new JProperty("amps", new JArray(msg.Amps)));
            imdata.Add(new JProperty("duration", msg.Duration));
            JArray objs = new JArray();
            JObject obj = new JObject();
            JObject typeParams = new JObject();
            typeParams.Add(new JProperty("duration", msg.Duration));
            obj.Add(new JProperty("zensalio_url", msg.ZensalioUrl));
            obj.Add(new JProperty("type", "audio"));
            obj.Add(new JProperty("type_specific_params", typeParams));
            objs.Add(obj);
            imdata.Add(new JProperty("objects", objs));
            edata.Add(new JProperty("imdata", imdata));
            msg.SetEdata(edata);
            msg.Msg = Constants.UNSUPPORT_MESSAGE_CONTENT;
        }

        /// <summary>
        /// Rebuilds edata for a video now stored at ZensalioUrl, as "video_uploaded_2".
        /// thumbnailUrl is included only when msg has one, and quality.duration is Duration times
        /// 1000.
        /// </summary>
        internal static void UpdateVideoEdata(VideoMessage msg)
        {
            JObject edata = new JObject
            {
                {"buid", msg.ConvBuid},
                {"msg", Constants.UNSUPPORT_MESSAGE_CONTENT}
            };
            JObject imdata = new JObject();
            if (!string.IsNullOrEmpty(msg.TraceId))
            {
                imdata.Add(new JProperty("trace_id", msg.TraceId));
            }
            imdata.Add(new JProperty("type", "video_uploaded_2"));
            JArray objs = new JArray();
            JObject obj = new JObject();
            JObject typeParams = new JObject();
            if (!string.IsNullOrEmpty(msg.ThumbnailUrl))
            {
                typeParams.Add(new JProperty("thumbnailUrl", msg.ThumbnailUrl));
            }
            typeParams.Add(new JProperty("duration", msg.Duration));
            typeParams.Add(new JProperty("width", msg.Width));
            typeParams.Add(new JProperty("height", msg.Height));
            obj.Add(new JProperty("zensalio_url", msg.ZensalioUrl));
            obj.Add(new JProperty("type", "video"));
            obj.Add(new JProperty("type_specific_params", typeParams));
            objs.Add(obj);
            imdata.Add(new JProperty("objects", objs));
            JObject qualityParams = new JObject { new JProperty("duration", msg.Duration * 1000) };
            imdata.Add(new JProperty("quality", qualityParams));
            edata.Add(new JProperty("imdata", imdata));
            msg.SetEdata(edata);
            msg.Msg = Constants.UNSUPPORT_MESSAGE_CONTENT;
        }
        /// <summary>
        /// The video counterpart of UpdatePhotoEdata_NervBatch: type "video_uploaded", with size,
        /// ZensalioUrl and ThumbnailUrl (as zensalio_thumbnail_url) on imdata, and the object taken
        /// from dataObj. When dataObj has no type_specific_params, the fallback holds duration,
        /// height, width and, if set, dataObj's type.
        /// </summary>
        internal static void UpdateVideoEdata_NervBatch(VideoMessage msg, JObject dataObj)
        {
            JObject edata = new JObject();
            edata.Add(new JProperty("buid", msg.ConvBuid));
            edata.Add(new JProperty("msg", Constants.UNSUPPORT_MESSAGE_CONTENT));
            JObject imdata = new JObject();
            if (!string.IsNullOrEmpty(msg.TraceId))
            {
                imdata.Add(new JProperty("trace_id", msg.TraceId));
            }
            // Batch messages use the unsuffixed type, matching MakeVideoMessage when isNervBatch
            // is true.
            imdata.Add(new JProperty("type", "video_uploaded"));
            imdata.Add(new JProperty("width", msg.Width));
            imdata.Add(new JProperty("height", msg.Height));
            imdata.Add(new JProperty("zensalio_url", msg.ZensalioUrl));
            imdata.Add(new JProperty("zensalio_thumbnail_url", msg.ThumbnailUrl));
            JArray objs = new JArray();
            JObject obj = new JObject();
            JObject typeParams = dataObj.Value<JObject>("type_specific_params");
            // type is read before the branch because it is used twice: in the fallback params and
            // on the object itself.
            var type = dataObj.Value<string>("type");
            if (typeParams != null)
            {
                obj.Add(new JProperty("type_specific_params", typeParams));
            }
            else
            {
                JObject fallbackParams = new JObject();
                fallbackParams.Add(new JProperty("duration", msg.Duration));
                fallbackParams.Add(new JProperty("height", msg.Height));
                fallbackParams.Add(new JProperty("width", msg.Width));
                if (!string.IsNullOrEmpty(type))
                {
                    fallbackParams.Add(new JProperty("type", type));
                }
                obj.Add(new JProperty("type_specific_params", fallbackParams));
            }
            var thisObjId = dataObj.Value<string>("object_id");
            if (!string.IsNullOrEmpty(thisObjId))
            {
                obj.Add(new JProperty("object_id", thisObjId));
            }
            var timestamp_nano = dataObj.Value<long>("timestamp_nano");
            if (timestamp_nano > 0)
            {
                obj.Add(new JProperty("timestamp_nano", timestamp_nano));
            }
            if (!string.IsNullOrEmpty(type))
            {
                obj.Add(new JProperty("type", type));
            }
            var filesize = dataObj.Value<long>("filesize");
            if (filesize > 0)
            {
                obj.Add(new JProperty("filesize", filesize));
            }
            objs.Add(obj);
            imdata.Add(new JProperty("objects", objs));
            edata.Add(new JProperty("imdata", imdata));
            msg.SetEdata(edata);
            msg.Msg = Constants.UNSUPPORT_MESSAGE_CONTENT;
        }
        #endregion

        #region Story
        /// <summary>
        /// Copies fields from story JSON onto story, changing only those whose keys are present, so
        /// a partial update leaves the other fields as they were. It then resolves the contact
        /// through ForChatersTask, derives IsMine, IsOwn and IsFriendOfFriends, and rebuilds
        /// Viewers when a view list is given.
        /// </summary>
        internal static void UpdateStoryFromJson(Story story, JObject jObj)
        {
            if (jObj["timestamp"] != null)
            {
                story.Timestamp = jObj.Value<long>("timestamp");
            }
            if (jObj["object_id"] != null)
            {
                var objId = jObj.Value<string>("object_id");
                // A different object_id is logged as an error but still applied, so the story
                // takes the new id.
                if (story.ObjectId != null && story.ObjectId != objId)
                {
                    LogHelper.Error("Changing object_id");
                }
                story.ObjectId = objId;
            }

            if (jObj["type"] != null)
            {
                story.Type = jObj.Value<string>("type");
            }

            // alias is held back until the contact is known, because it is used only to fill a
            // contact that has no alias.
            string alias = null;
            if (jObj["imdata"] != null)
            {
                var imDataObj = jObj.Value<JObject>("imdata");
                if (imDataObj["original_id"] != null)
                {
                    story.OriginalId = imDataObj.Value<string>("original_id");
                }

                if (imDataObj["sender"] != null)
                {
                    story.Buid = imDataObj.Value<string>("sender");
                }

                if (imDataObj["desc"] != null)
                {
                    story.Description = imDataObj.Value<string>("desc");
                }

                if (imDataObj["title"] != null)
                {
                    story.Title = imDataObj.Value<string>("title");
                }

                if (imDataObj["link"] != null)
                {
                    story.Link = imDataObj.Value<string>("link");
                }

                if (imDataObj["alias"] != null)
                {
                    alias = imDataObj.Value<string>("alias");
                }
            }

            // imdata.sender takes priority. The top-level buid is used only when story.Buid is
            // still null, so a Buid already on the story, from sender or from an earlier call, is
            // kept.
            if (story.Buid == null)
            {
                story.Buid = jObj.Value<string>("buid");
            }

            // Contact can be null, or not a UserModel. The lines that follow check it for null
            // before reading it.
            story.Contact = ForChatersTask.Instance.GetHeadModelById(story.Buid) as UserModel;
            // IsMine compares the contact's KeyID with the user's Uid and is false when no
            // UserModel contact was found. IsOwn compares story.Buid directly, so the two can
            // differ when the lookup fails.
            story.IsMine = story.Contact != null && story.Contact.KeyID == ZALDATO.Instance.User.Uid;
            story.IsOwn = ZALDATO.Instance.User.Uid == story.Buid;
            // Only a null Alias is filled; an empty string counts as set.
            if (alias != null && story.Contact != null && story.Contact.Alias == null)
            {
                story.Contact.Alias = alias;
            }
            // Friend-of-friends needs the literal top-level buid "fof" and a contact that is
            // neither a buddy nor the user. With no contact found both null-aware checks pass, so
            // buid "fof" with Contact null gives true. Without imdata.sender, the fallback above
            // also sets story.Buid to "fof".
            story.IsFriendOfFriends = jObj.Value<string>("buid") == "fof" && story.Contact?.IsBuddy != true &&
                                        story.Contact?.KeyID != ZALDATO.Instance.User.Uid;
            if (jObj["view"] != null)
            {
                // Viewers is cleared and refilled only when view is present. Each entry's text is
                // looked up as an id, and any result that is not a UserModel is added as null.
                story.Viewers.Clear();
                foreach (var viewerBuidObj in jObj["view"].AsJEnumerable())
                {
                    story.Viewers.Add(ForChatersTask.Instance.GetHeadModelById(viewerBuidObj.ToString()) as UserModel);
                }
            }
        }
        #endregion
        
        /// <summary>
        /// Uses reflection to copy every public instance property of T that is writable and whose
        /// name also exists on MessageModel, reading each value from source and writing it to
        /// target. Properties defined only by the subclass are not copied. Null values are skipped,
        /// so target keeps its constructor values for those properties. Nothing happens when source
        /// is null, and reflection exceptions reach the caller; ConvertToMessage logs them and
        /// returns null.
        /// </summary>
        private static void Update<T>(MessageModel source, T target)
        {
            if (source != null)
            {
                Type tt = typeof(T);
                Type mt = typeof(MessageModel);
                PropertyInfo[] properties = tt.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                foreach (PropertyInfo p in properties)
                {
                    if (p.CanWrite && mt.GetProperty(p.Name) != null)
                    {
                        object o = tt.GetProperty(p.Name).GetValue(source, null);
                        if (o != null)
                            p.SetValue(target, o, null);
                    }
                }
            }
        }
    }
}
