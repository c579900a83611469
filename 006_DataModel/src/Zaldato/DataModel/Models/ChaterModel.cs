/*
 * Holds the state of one chat-list entry: its target and type, last message preview and time,
 * unread count and pinning. Every stored property setter goes through SetProperty, so each change
 * raises PropertyChanged. The DBIgnore-marked target and last message object stay out of the
 * table. The last message is kept there only as its key in Key_LastMsg, which the LastMsg setter
 * fills in.
 */
using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models.Messages;

namespace Zaldato.DataModel.Models
{
    [DB]
    public class ChaterModel : BaseModel
    {
        private string contactName;
        private string lastMessageContent;
        private long lastMessageTime;
        /// <summary>
        /// Starts as Person_Chat, the zero value of ChatTypes, until a type is assigned.
        /// </summary>
        private ChatTypes _chatType;
        private long lastActivityTimestamp;
        private bool showInChatsList;
        private long lastActivity;
        private HeadModel _chatTarget;
        private string lastMessageTimeUI;

        private string lastMessageShowIconType;
        private MessageModel _lastMsg;
        private int unreadMessagesCount;
        private bool _isTopMost;
        private long _topMostTs;

        public ChatTypes ChatType
        {
            get { return _chatType; }
            set { SetProperty(ref _chatType, value); }
        }

        [DBIgnore]
        public HeadModel ChatTarget
        {
            get { return _chatTarget; }
            set { SetProperty(ref _chatTarget, value); }
        }

        /// <summary>
        /// Sets the chat target and the chat type that goes with it.
        /// </summary>
        public void UpdateChatTarget(HeadModel target)
        {
            // The checks run in order (group, file helper, story), and the first match wins. Any
            // other target, null included, gives Person_Chat, so Unknow and Myself are never
            // chosen here. The type is set before the target, so listeners of ChatTarget already
            // see the matching type.
            ChatType = target is GroupModel ? ChatTypes.Group_Chat
                : target is FileHelperModel ? ChatTypes.FileHelper_Chat
                : target is StoryModel ? ChatTypes.Story_Chat
                : ChatTypes.Person_Chat;
            ChatTarget = target;
        }

        /// <summary>
        /// Setting it also sets Key_LastMsg, the preview text and icon, and moves LastMessageTime
        /// up to the message's time.
        /// </summary>
        [DBIgnore]
        public MessageModel LastMsg
        {
            get { return _lastMsg; }
            set
            {
                // The LastMsg change event fires before Key_LastMsg is updated, so listeners still
                // see the old key. Assigning null clears the key but leaves the preview, icon and
                // time as they were.
                SetProperty(ref _lastMsg, value);
                Key_LastMsg = value?.KeyID;
                if (value != null)
                {
                    LastMessageContent = value.Msg;
                    // A call log message supplies its icon through a method and a group call
                    // message through a property. Any other message, or a null result, gives an
                    // empty string.
                    LastMessageShowIconType = (value as CallLogMessage)?.GetLastMessageShowIconType() ?? (value as GroupCallMessage)?.LastMessageIconType ?? string.Empty;
                    // The time only moves forward: a message sent at 100 leaves a stored 150
                    // unchanged, while one sent at 200 sets it to 200.
                    if (value.SentTimestamp > LastMessageTime)
                    {
                        LastMessageTime = value.SentTimestamp;
                    }
                }
            }
        }

        /// <summary>
        /// A plain auto-property, so setting it raises no change event.
        /// </summary>
        public string Key_LastMsg { get; set; }

        public string LastMessageContent
        {
            get { return lastMessageContent; }
            set { SetProperty(ref lastMessageContent, value); }
        }

        public string LastMessageShowIconType
        {
            get { return lastMessageShowIconType; }
            set { SetProperty(ref lastMessageShowIconType, value); }
        }

        public long LastMessageTime
        {
            get { return lastMessageTime; }
            set { SetProperty(ref lastMessageTime, value); }
        }

        public long LastActivity
        {
            get { return lastActivity; }
            set { SetProperty(ref lastActivity, value); }
        }

        public bool ShowInChatsList
        {
            get { return showInChatsList; }
            set { SetProperty(ref showInChatsList, value); }
        }

        public int UnreadMessagesCount
        {
            get { return unreadMessagesCount; }
            set { SetProperty(ref unreadMessagesCount, value); }
        }

        public bool IsTopMost
        {
            get { return _isTopMost; }
            set { SetProperty(ref _isTopMost, value); }
        }

        public long TopMostTs
        {
            get { return _topMostTs; }
            set { SetProperty(ref _topMostTs, value); }
        }
    }
}
