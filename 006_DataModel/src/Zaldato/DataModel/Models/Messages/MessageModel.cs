using System;
using Zaldato.CommonHelper;
using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models.Messages;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Models
{
    /// <summary>
    /// Base of all messages. PopulateFromEdata reads the server's "edata" object:
    /// { buid, msg, timestamp_nano, sender_timestamp_nano, author, alias, icon, author_alias,
    ///   author_icon, is_sent, message_type, imdata: { type, trace_id, local_path, objects: [ {
    ///   object_id, zensalio_url, http_url, type_specific_params } ] } },
    /// then each class reads its own part of imdata in Init. All kinds share this class's table.
    /// </summary>
    [DB]
    public class MessageModel : BaseModel
    {
        private const string AuthorSuffix = ";zaldato";

        /// <summary>
        /// The "imdata" object of Edata.
        /// </summary>
        protected JObject imdata;

        private string msg;
        private bool acked;
        private bool isSending;
        private bool sendFailed;
        private bool isUnread;
        private bool isUnListened;
        private bool messageDeleted;
        private long timestampNano;
        private long sentTimestamp;
        private string localFilePath;
        private string localThumbUrl;
        private FileStatusEnum fileStatus;
        private bool hadDownloaded;
        private UserModel sender;

        public MessageModel(MessageOrigin origin)
        {
            Origin = origin;
            MessageContentType = GetContentType();
        }

        #region edata

        [DBIgnore]
        public MessageOrigin Origin { get; set; }

        public MessageContentType MessageContentType { get; set; }

        public MessageType MessageType { get; set; }

        /// <summary>
        /// The whole payload; the stored form of the message, turned back into one by PopulateFromEdata.
        /// </summary>
        public JObject Edata { get; set; }

        public JObject ImData
        {
            get { return imdata; }
        }

        /// <summary>
        /// The chat: the other user's buid, or the group's.
        /// </summary>
        public string ConvBuid { get; set; }

        /// <summary>
        /// The author's buid; in a chat without an author, the chat's buid.
        /// </summary>
        public string Sender_buid { get; set; }

        public bool IsMyMessage { get; set; }

        public bool IsGroup
        {
            get { return Utils.IsGroupBuid(ConvBuid); }
        }

        public string Msg
        {
            get { return msg; }
            set { SetProperty(ref msg, value); }
        }

        /// <summary>
        /// The server's time of the message; -1 while sending, -2 when sending failed.
        /// </summary>
        public long TimestampNano
        {
            get { return timestampNano; }
            set { SetProperty(ref timestampNano, value); }
        }

        /// <summary>
        /// The sender's time of the message ("sender_timestamp_nano"). The message's key is made
        /// of the author and this time, so the server's copy of an own message finds the local one.
        /// </summary>
        public long SentTimestamp
        {
            get { return sentTimestamp; }
            set
            {
                SetProperty(ref sentTimestamp, value);
                KeyID = Constants.GetMessageKeyId(Sender_buid, value);
            }
        }

        /// <summary>
        /// The time of the message before this one in the chat ("prev_im_ts").
        /// </summary>
        public long PreMessageTs { get; set; }

        /// <summary>
        /// The chat's alias and icon ("alias", "icon").
        /// </summary>
        public string Alias { get; set; }

        public string Icon { get; set; }

        public string AuthorAlias { get; set; }

        public string AuthorIcon { get; set; }

        public string TraceId { get; set; }

        public string ObjectId { get; set; }

        public string ZensalioUrl { get; set; }

        public string HttpUrl { get; set; }

        /// <summary>
        /// The key of the message a reply quotes.
        /// </summary>
        public string ReplySourceKeyID { get; set; }

        /// <summary>
        /// The author of the story or object a reply refers to.
        /// </summary>
        [DBIgnore]
        public HeadModel SourceSender { get; set; }

        [DBIgnore]
        public UserModel Sender
        {
            get { return sender; }
            set { SetProperty(ref sender, value); }
        }

        #endregion

        #region local state

        public bool Acked
        {
            get { return acked; }
            set { SetProperty(ref acked, value); }
        }

        public bool IsSending
        {
            get { return isSending; }
            set { SetProperty(ref isSending, value); }
        }

        public bool SendFailed
        {
            get { return sendFailed; }
            set { SetProperty(ref sendFailed, value); }
        }

        public bool IsUnread
        {
            get { return isUnread; }
            set { SetProperty(ref isUnread, value); }
        }

        public bool IsUnListened
        {
            get { return isUnListened; }
            set { SetProperty(ref isUnListened, value); }
        }

        public bool MessageDeleted
        {
            get { return messageDeleted; }
            set { SetProperty(ref messageDeleted, value); }
        }

        /// <summary>
        /// Not shown in the chat.
        /// </summary>
        public bool MessageHide { get; set; }

        /// <summary>
        /// A "delete_im" notice: it deletes another message.
        /// </summary>
        public bool SysDeleteMessage { get; set; }

        /// <summary>
        /// Made on this client, never sent to the server.
        /// </summary>
        public bool LocalMsg { get; set; }

        public string LocalFilePath
        {
            get { return localFilePath; }
            set { SetProperty(ref localFilePath, value); }
        }

        public string LocalThumbUrl
        {
            get { return localThumbUrl; }
            set { SetProperty(ref localThumbUrl, value); }
        }

        public FileStatusEnum FileStatus
        {
            get { return fileStatus; }
            set { SetProperty(ref fileStatus, value); }
        }

        public bool HadDownloaded
        {
            get { return hadDownloaded; }
            set { SetProperty(ref hadDownloaded, value); }
        }

        #endregion

        #region populate

        /// <summary>
        /// Reads the payload. Keys it lacks leave their values as they are, so a message loaded
        /// from the store keeps its local times and key.
        /// </summary>
        public void PopulateFromEdata(JObject edata, User user, bool isNew = false)
        {
            SetEdata(edata);
            ConvBuid = edata.Value<string>("buid") ?? ConvBuid;
            Msg = edata.Value<string>("msg") ?? Msg;
            long? timestamp = edata.Value<long?>("timestamp_nano");
            if (timestamp.HasValue)
            {
                TimestampNano = timestamp.Value;
            }
            PreMessageTs = edata.Value<long?>("prev_im_ts") ?? PreMessageTs;
            Alias = edata.Value<string>("alias");
            Icon = edata.Value<string>("icon");
            AuthorAlias = edata.Value<string>("author_alias");
            AuthorIcon = edata.Value<string>("author_icon");

            bool hasType = Enum.TryParse(edata.Value<string>("message_type"), true, out MessageType type);
            if (hasType)
            {
                MessageType = type;
            }
            bool isSent = edata.Value<bool?>("is_sent") ?? edata.Value<bool?>("sent")
                ?? (Origin == MessageOrigin.SEND || Origin == MessageOrigin.SendTextMessage
                    || hasType && (type == MessageType.Sent || type == MessageType.My || type == MessageType.Text));
            string author = edata.Value<string>("author");
            if (!string.IsNullOrEmpty(author) && author.EndsWith(AuthorSuffix))
            {
                author = author.Substring(0, author.Length - AuthorSuffix.Length);
            }
            Sender_buid = !string.IsNullOrEmpty(author) ? author : isSent ? user?.Uid : ConvBuid;
            IsMyMessage = user != null && Sender_buid == user.Uid;

            if (imdata != null)
            {
                TraceId = imdata.Value<string>("trace_id");
                LocalFilePath = imdata.Value<string>("local_path") ?? LocalFilePath;
                JObject firstObject = FirstObject;
                ObjectId = firstObject?.Value<string>("object_id") ?? ObjectId;
                ZensalioUrl = firstObject?.Value<string>("zensalio_url") ?? imdata.Value<string>("zensalio_url") ?? ZensalioUrl;
                HttpUrl = firstObject?.Value<string>("http_url") ?? HttpUrl;
            }

            long? sentTime = edata.Value<long?>("sender_timestamp_nano") ?? timestamp;
            if (sentTime.HasValue)
            {
                SentTimestamp = sentTime.Value;
            }
            else if (KeyID == null)
            {
                KeyID = Constants.GetMessageKeyId(Sender_buid, sentTimestamp);
            }
            Init(user, isNew);
        }

        /// <summary>
        /// Takes a rebuilt payload; the fields already read stay as they are.
        /// </summary>
        public void SetEdata(JObject edata)
        {
            Edata = edata;
            imdata = edata?.Value<JObject>("imdata");
        }

        public void SetPreTs(long prevTs)
        {
            PreMessageTs = prevTs;
        }

        /// <summary>
        /// The first entry of imdata "objects", the uploaded file the message carries.
        /// </summary>
        protected JObject FirstObject
        {
            get
            {
                JArray objects = imdata?.Value<JArray>("objects");
                return objects != null && objects.Count > 0 ? objects[0] as JObject : null;
            }
        }

        /// <summary>
        /// Takes the server's id of the uploaded object and writes it (and its
        /// type_specific_params, when given) into the first object, so the stored payload has it.
        /// </summary>
        protected void SetObject(string objectId, JObject typeParams)
        {
            ObjectId = objectId;
            if (imdata == null)
            {
                imdata = new JObject();
                if (Edata != null)
                {
                    Edata["imdata"] = imdata;
                }
            }
            JObject firstObject = FirstObject;
            if (firstObject == null)
            {
                firstObject = new JObject();
                imdata["objects"] = new JArray(firstObject);
            }
            firstObject["object_id"] = objectId;
            if (typeParams != null)
            {
                firstObject["type_specific_params"] = typeParams;
            }
        }

        protected virtual void Init(User currentUser, bool isNew)
        {
            Init();
        }

        /// <summary>
        /// Reads the class's own part of imdata.
        /// </summary>
        protected virtual void Init()
        {
        }

        #endregion

        #region content text

        public virtual MessageContentType GetContentType()
        {
            return MessageContentType.Text;
        }

        public virtual string ForCopyMessage
        {
            get { return Msg; }
        }

        public virtual string ReplyQuoteContent
        {
            get { return Msg; }
        }

        public virtual MessageContentText GetContentTextOfNotification()
        {
            return new MessageContentText(Msg, 0);
        }

        public virtual MessageContentText GetContentTextOfCopy()
        {
            return new MessageContentText(ForCopyMessage, 0);
        }

        #endregion
    }
}
