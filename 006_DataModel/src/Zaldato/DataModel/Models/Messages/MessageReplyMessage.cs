/*
 * Models a chat message that quotes an earlier message. Init pulls the "replyTo" object out of
 * imdata, deserializes it into the nested QuoteMessageModel, and derives ReplySourceKeyID from the
 * quoted author and a timestamp. QuoteMessageModel carries the quoted fields as read from JSON and
 * computes display values from them: photo and thumbnail URLs through FileHelper, and a
 * MessageContentType chosen from its QuoteType. Its MessageData holds the quoted media duration.
 */
using Zaldato.CommonHelper;
using Zaldato.CommonHelper.Extension;
using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Models.Messages {
    [DBIgnore]
    [DBTypeName("MessageModel")]
    public class MessageReplyMessage : MessageModel {
        /// <summary>
        /// when MessageContentType == MessageReply. origin type
        /// </summary>
        public QuoteMessageModel QuoteMessage { get; set; }

        public MessageReplyMessage(MessageOrigin origin) : base(origin) {
            MessageContentType = MessageContentType.MessageReply;
        }
        #region implement
        /// <summary>
        /// When imdata has no "replyTo" object, QuoteMessage stays null and ReplySourceKeyID is
        /// left as it was.
        /// </summary>
        protected override void Init() {
            var json = imdata.Value<JObject>("replyTo");
            if (json != null) {
                // Serializing the JObject back to text and deserializing it applies the
                // JsonProperty names and the lowercase enum converter declared on
                // QuoteMessageModel.
                QuoteMessage = JsonConvert.DeserializeObject<QuoteMessageModel>(json.ToString());

                // The "timestamp" string wins when it parses as a long, e.g. "1700" gives
                // GetMessageKeyId(author, 1700); a null or non-numeric value falls through to the
                // nanosecond field, and if neither parses ReplySourceKeyID is not set.
                if (long.TryParse(QuoteMessage.TimeStamp, out long timestamp)) {
                    ReplySourceKeyID = Constants.GetMessageKeyId(QuoteMessage.AuthorUid, timestamp);
                }
                else if (long.TryParse(QuoteMessage.SenderTimeStampNano, out long messageId)) {
                    ReplySourceKeyID = Constants.GetMessageKeyId(QuoteMessage.AuthorUid, messageId);
                }
            }
        }
        #endregion
        #region innerModel
        public class QuoteMessageModel {
            [JsonProperty("timestamp")]
            public string TimeStamp { get; set; }

            [JsonProperty("message")]
            public string Content { get; set; }

            [JsonProperty("author")]
            public string AuthorUid { get; set; }

            [JsonProperty("sender_timestamp_nano")]
            public string SenderTimeStampNano { get; set; }

            [JsonProperty("authorAlias")]
            public string AuthorAlias { get; set; }

            [JsonProperty("photo")]
            public string Photo { get; set; }

            /// <summary>
            /// When "type" is absent the property keeps the enum default None, which MergeQuoteType
            /// maps to Text.
            /// </summary>
            [JsonProperty(PropertyName = "type")]
            [JsonConverter(typeof(LowercaseEnumConverter))]
            public QuoteType QuoteMessageType { get; set; }

            [JsonProperty("sticker")]
            public JObject StickerJobj { get; set; }

            /// <summary>
            /// Built from StickerJobj on each read, so a changed StickerJobj shows up on the next
            /// access.
            /// </summary>
            public Sticker Sticker {
                get {
                    return Sticker.GetSticker(this.StickerJobj);
                }
            }

            [JsonProperty("call_end_reason")]//for QuoteType is call_log
            public string CallEndReason { get; set; }

            [JsonProperty("is_audio")]
            public bool IsAudio { get; set; }

            [JsonProperty("permission_disallowed_reason")]//for QuoteType is permission_disallowed..
            public string PermissionDisallowedReason { get; set; }

            /// <summary>
            /// Only photo_uploaded and video_uploaded treat Photo as an id and expand it to an
            /// original-size URL; every other type, the _2 variants included, returns Photo
            /// unchanged.
            /// </summary>
            public string PhotoUrl {
                get {
                    switch (this.QuoteMessageType) {
                        case QuoteType.photo_uploaded:
                            return FileHelper.GetPhotoUrlFromId(this.Photo, PictureSize.Original);
                        case QuoteType.video_uploaded:
                            return FileHelper.GetPhotoUrlFromId(this.Photo, PictureSize.Original);
                        default:
                            return this.Photo;
                    };
                }
            }

            public string ThumbnailUrl {
                get {
                    // Photo is returned as it stands when FileHelper recognises it as an http
                    // address; otherwise it is taken as an id and turned into a medium thumbnail
                    // URL.
                    if (FileHelper.CheckIdIsHttp(this.Photo)) {
                        return this.Photo;
                    }
                    return FileHelper.GetPhotoUrlFromId(this.Photo, PictureSize.ThumbnailMedium2);
                }
            }

            /// <summary>
            /// Maps the quoted type onto the content types used for rendering; paired kinds such as
            /// video_uploaded and video_uploaded_2 land on the same value.
            /// </summary>
            public MessageContentType MergeQuoteType {
                get {
                    switch (this.QuoteMessageType) {
                        case QuoteType.reply:
                            return MessageContentType.Text;
                        case QuoteType.text:
                            return MessageContentType.Text;
                        case QuoteType.photo_uploaded:
                            return MessageContentType.Photo;
                        case QuoteType.photo_uploaded_2:
                            // The _2 photo kind and sticker look at the Photo URL itself to tell
                            // an animated GIF from a still image.
                            return this.Photo.UrlIsGif() ? MessageContentType.Gif : MessageContentType.Photo;
                        case QuoteType.video_uploaded:
                            return MessageContentType.Video;
                        case QuoteType.video_uploaded_2:
                            return MessageContentType.Video;
                        case QuoteType.audio_uploaded:
                            return MessageContentType.Audio;
                        case QuoteType.audio_uploaded_2:
                            return MessageContentType.Audio;
                        case QuoteType.file_uploaded:
                            return MessageContentType.File;
                        case QuoteType.zensalio_uploaded:
                            return MessageContentType.File;
                        case QuoteType.sticker:
                            return this.Photo.UrlIsGif() ? MessageContentType.GifSticker : MessageContentType.Sticker;
                        case QuoteType.call_log:
                            return MessageContentType.CallLog;
                        case QuoteType.group_call_invite:
                            return MessageContentType.GroupCall;
                    };
                    // None, dice and any type without a case fall back to Text.
                    return MessageContentType.Text;
                }
            }

            /// <summary>
            /// Initialised so MessageData is not null when the JSON has no "messageData" key.
            /// </summary>
            [JsonProperty(PropertyName = "messageData")]
            public MessageData MessageData { get; set; } = new MessageData();
        }
        /// <summary>
        /// Member names are lowercase to match the "type" strings; photo_uploaded_2 and sticker are
        /// also the strings NewStikcerMessage.ReplyType produces.
        /// </summary>
        public enum QuoteType {
            None = 0,
            reply,
            photo_uploaded,
            photo_uploaded_2,
            video_uploaded,
            video_uploaded_2,
            audio_uploaded,
            audio_uploaded_2,
            file_uploaded,
            zensalio_uploaded,
            sticker,
            text,
            dice,
            call_log,
            group_call_invite
        }

        public class MessageData {
            [JsonProperty(PropertyName = "duration")]
            public double Duration { get; set; }//msg_data:video/voice duration  记录视频语音时长(秒)
        }
        #endregion
    }
}
