/*
 * Models a message that replies to a shared object such as a story. Init copies the referenced
 * object's id, type and sender uid out of imdata, and the properties turn them into a photo URL, a
 * story check and a localized header.
 */
using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Zaldato.Language.Properties;
using Newtonsoft.Json.Linq;
using Zaldato.CommonHelper;

namespace Zaldato.DataModel.Models.Messages {
    [DBIgnore]
    [DBTypeName("MessageModel")]
    public class StoryReplyMessage : MessageModel {
        public StoryReplyMessage(MessageOrigin origin) : base(origin) {
            MessageContentType = MessageContentType.ObjectReply;
        }

        public bool SourceIsMy { get; set; }

        public string PhotoUrl {
            get {
                return FileHelper.GetPhotoUrlFromId(this.ObjectId, PictureSize.EstimateMediumSize);
            }
        }

        /// <summary>
        /// Case-sensitive comparison; when Init found no imdata, objectType is null and this is
        /// false.
        /// </summary>
        public bool IsStory {
            get {
                return (objectType == "story");
            }
        }

        private string objectType;

        /// <summary>
        /// SourceIsMy is checked first, so the user's own story wins even if SourceSender is set;
        /// the alias is formatted into the other-story resource, and with neither the unknown-story
        /// text is used.
        /// </summary>
        public string UIHeader {
            get {
                if (SourceIsMy) {
                    return Resources.Chat_RefStory_YourStory;
                }
                if (SourceSender != null) {
                    return string.Format(Resources.Chat_RefStory_OtherStory, this.SourceSender?.Alias);
                }
                return Resources.Chat_RefStory_UnknowStory;
            }
        }

        private string sourceSenderBuid;
        public string SourceSenderBuid {
            get {
                return this.sourceSenderBuid;
            }
        }

        private string type;
        private string viewType;
        protected override void Init() {
            if (imdata != null) {
                type = imdata.Value<string>("type");
                ObjectId = imdata.Value<string>("object_id");
                objectType = imdata.Value<string>("object_type");
                sourceSenderBuid = imdata.Value<string>("sender_uid");
                viewType = imdata.Value<string>("view_type");
            }
        }
    }
}
