/*
 * Message model for system notices, with content type System fixed in the constructor. The kind of
 * notice is given by the public flags, which are plain auto-properties that raise no change
 * notice.
 */
using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Zaldato.Language;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Models.Messages
{
    /// <summary>
    /// 系统消息
    /// </summary>
    [DBTypeName("MessageModel")]
    [DBIgnore]
    public class SystemMessage : MessageModel
    {
        private bool _hitTimeChanged;
        private bool _hitCallEnded;
        private bool _hitGroupOperation;
        private bool _hitGroupAdminChanged;
        private bool _hitMessageSecurityStatusChanged;
        private bool _hitGroupInviteJoined;
        private bool _hitRoomInfoChanged;
        private bool _hitCallFailed;
        private bool _hitCallOngoing;

        public SystemMessage(MessageOrigin origin) : base(origin)
        {
            MessageContentType = MessageContentType.System;
        }

        // The kind of notice, set by the one who makes it before PopulateFromEdata.
        public bool IsDeletedPhoto { get; set; }
        /// <summary>
        /// Several flags may be true at once; nothing in this class keeps them exclusive, so
        /// readers decide which one wins.
        /// </summary>
        public bool IsMissedCall { get; set; }
        public bool IsJoinedGroup { get; set; }
        public bool IsJoinedGroupCall { get; set; }
        public bool IsLeftGroup { get; set; }
        public bool IsJustJoined { get; set; }
        public bool IsKickedFromGroup { get; set; }
        public bool IsChangedGroupPicture { get; set; }
        public bool IsFakeSystem { get; set; }
    }
}
