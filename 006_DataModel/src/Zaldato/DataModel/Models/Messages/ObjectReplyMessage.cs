/*
 * Message model for a reply to a shared object, with the content type fixed to ObjectReply in the
 * constructor. Init reads the reply type, object id, object type, original sender and view type
 * from imdata, but only when imdata is present. IsStory compares the object type that was read
 * with "story".
 */
using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Zaldato.Language;
using Newtonsoft.Json;

namespace Zaldato.DataModel.Models.Messages
{
    /// <summary>
    /// 快照或视频消息Model
    /// </summary>
    [DBIgnore]
    [DBTypeName("MessageModel")]
    public class ObjectReplyMessage : MessageModel
    {
        private string objectType;
        private string sourceSenderBuid;
        private string type;
        private string viewType;
        private bool _hasDownloaded;

        public ObjectReplyMessage(MessageOrigin origin) : base(origin)
        {
            MessageContentType = MessageContentType.ObjectReply;
        }

        /// <summary>
        /// The author of the object replied to (imdata "sender_uid").
        /// </summary>
        public string SourceSenderBuid
        {
            get { return sourceSenderBuid; }
        }

        /// <summary>
        /// Not read from imdata; callers set it.
        /// </summary>
        public bool SourceIsMy { get; set; }

        public bool IsStory
        {
            get { return objectType == "story"; }
        }

        protected override void Init()
        {
            if (imdata != null)
            {
                type = imdata.Value<string>("type");
                // ObjectId is the base class property. A null imdata leaves it and every field
                // here untouched.
                ObjectId = imdata.Value<string>("object_id");
                objectType = imdata.Value<string>("object_type");
                sourceSenderBuid = imdata.Value<string>("sender_uid");
                viewType = imdata.Value<string>("view_type");
            }
        }
    }
}
