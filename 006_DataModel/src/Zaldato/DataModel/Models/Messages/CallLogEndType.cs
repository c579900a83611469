/*
 * Lists nine ways a call log can end, numbered 0 to 8, with none as the zero default.
 */
namespace Zaldato.DataModel.Models.Messages
{
    /// <summary>
    /// 通话结束类型
    /// </summary>
    public enum CallLogEndType
    {
        none = 0,

        success = 1,

        buddy_busy = 2,

        buddy_rejected = 3,

        initiator_blocked_by_buddy = 4,

        initiator_calls_reach_limit = 5,

        buddy_no_answered = 6,

        initiator_cancelled = 7,

        Outing = 8
    }
}
