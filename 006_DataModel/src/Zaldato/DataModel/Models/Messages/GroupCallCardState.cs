namespace Zaldato.DataModel.Models.Messages
{
    /// <summary>
    /// 群通话卡片状态
    /// </summary>
    public enum GroupCallCardState
    {
        /// <summary>
        /// 等待中
        /// </summary>
        Waiting = 0,

        /// <summary>
        /// 通话中
        /// </summary>
        Talking = 1,

        /// <summary>
        /// 已结束
        /// </summary>
        Ended = 2,

        /// <summary>
        /// 未接
        /// </summary>
        Missed = 3
    }
}
