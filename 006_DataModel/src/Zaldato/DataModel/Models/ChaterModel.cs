using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;

namespace Zaldato.DataModel.Models
{
    /// <summary>
    /// Marked for storage; fields that hold a whole model, such as the chat target and last
    /// message, refer to separate models.
    /// </summary>
    [DB]
    public class ChaterModel : BaseModel
    {
        private string contactName;
        private string lastMessageContent;
        private long lastMessageTime;
        /// <summary>
        /// Uses ChatTypes, so -1 means unknown and values skip 1.
        /// </summary>
        private ChatTypes _chatType;
        private long lastActivityTimestamp;
        private bool showInChatsList;
        private long lastActivity;
        private HeadModel _chatTarget;
        /// <summary>
        /// Display text kept next to the raw lastMessageTime.
        /// </summary>
        private string lastMessageTimeUI;

        private string lastMessageShowIconType;
        private MessageModel _lastMsg;
        private int unreadMessagesCount;
    }
}
