using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Zaldato.Language;
using Zaldato.Language.Converters;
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
        /// <summary>
        /// Each flag is separate, so more than one can be true at once; nothing here makes them
        /// exclusive.
        /// </summary>
        private bool _hitTimeChanged;
        private bool _hitCallEnded;
        private bool _hitGroupOperation;
        private bool _hitGroupAdminChanged;
        private bool _hitMessageSecurityStatusChanged;
        private bool _hitGroupInviteJoined;
        private bool _hitRoomInfoChanged;
        private bool _hitCallFailed;
        private bool _hitCallOngoing;
    }
}
