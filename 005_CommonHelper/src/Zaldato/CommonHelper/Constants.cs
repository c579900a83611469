namespace Zaldato.CommonHelper
{
    /// <summary>
    /// Names in the server's JSON: attributes of a push or its edata, push names (the "name" of
    /// MessageManager's pushes) and contact events (ContactsManager's).
    /// </summary>
    public static class Constants
    {
        public const string MSG_ATTR_NAME = "name";
        public const string MSG_ATTR_UID = "uid";
        public const string MSG_ATTR_EDATA = "edata";
        public const string MSG_ATTR_BUID = "buid";
        public const string MSG_ATTR_GID = "gid";
        public const string MSG_ATTR_TYPE = "type";
        public const string MSG_ATTR_TS = "ts";
        public const string MSG_ATTR_TIMESTAMP_NANO = "timestamp_nano";
        public const string MSG_ATTR_LAST_TS_NANO = "last_ts_nano";
        public const string MSG_ATTR_VERSION = "version";
        public const string MSG_ATTR_LIST = "list";
        public const string MSG_ATTR_NOTE = "note";
        public const string MSG_ATTR_CONTACTNOTES = "contact_notes";
        public const string MSG_ATTR_TOPPEDCHATS = "topped_chats";
        public const string MSG_ATTR_OBJECT_IDS = "object_ids";
        public const string MSG_ATTR_MSGS = "msgs";
        public const string MSG_ATTR_MESSAGE = "message";
        public const string MSG_ATTR_AUTHOR = "author";
        public const string MSG_ATTR_IS_SILENT = "is_silent";

        public const string RESPONSE_RECV_IM = "recv_im";
        public const string RESPONSE_RECV_UNREAD_MSGS = "recv_unread_msgs";
        public const string RESPONSE_MARKED_MSGS_AS_READ = "marked_msgs_as_read";
        public const string RESPONSE_TYPING = "typing";
        public const string RESPONSE_NOT_TYPING = "not_typing";
        public const string RESPONSE_TYPED = "typed";
        public const string RESPONSE_REFLECT = "reflect";
        public const string RESPONSE_REFLECT_ASSISTANT_IM = "reflect_assistant_im";
        public const string RESPONSE_MESSAGE_SEEN = "message_seen";
        public const string RESPONSE_GROUP_MESSAGE_SEEN = "group_message_seen";
        public const string RESPONSE_CHAT_OPENED = "chat_opened";
        public const string RESPONSE_CHAT_CLOSED = "chat_closed";
        public const string RESPONSE_GROUP_CHAT_OPENED = "group_chat_opened";
        public const string RESPONSE_GROUP_CHAT_CLOSED = "group_chat_closed";
        public const string RESPONSE_LAST_ACTIVITY = "last_activity";
        public const string RESPONSE_OBJECTS_DELETED = "objects_deleted";

        public const string EVENT_BUDDY_ADDED = "buddy_added";
        public const string EVENT_BUDDY_REMOVED = "buddy_removed";
        public const string EVENT_BUDDY_ICON = "buddy_icon";
        public const string EVENT_BUDDY_STATUS = "buddy_status";
        public const string EVENT_CONTACT_NOTE_UPDATED = "contact_note_updated";
        public const string EVENT_CHAT_DELETED = "chat_deleted";
        public const string EVENT_CHAT_TOPPED = "chat_topped";
        public const string EVENT_CHAT_UNTOPPED = "chat_untopped";

        /// <summary>
        /// The text sent and shown in place of a message kind that the receiving client may not
        /// support.
        /// </summary>
        public const string UNSUPPORT_MESSAGE_CONTENT = "This message is not supported by your version. Please update to view it.";

        /// <summary>
        /// Start of the image path that names a sticker pack's thumbnail rather than a sticker.
        /// </summary>
        public const string STICKER_PACK_THUMBNAIL_PREFIX = "sticker_pack_thumbnail:";

        /// <summary>
        /// A message's key: its sender's id and its timestamp, e.g. "u1" and 42 give "u1_42".
        /// </summary>
        public static string GetMessageKeyId(string senderUid, long timestamp)
        {
            return senderUid + "_" + timestamp;
        }
    }
}
