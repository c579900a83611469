namespace Zaldato.DataModel.Models.Messages
{
    /// <summary>
    /// 系统消息片段类型
    /// </summary>
    public enum SystemMessagePartType
    {
        /// <summary>
        /// 文本
        /// </summary>
        Text = 0,

        /// <summary>
        /// 用户
        /// </summary>
        User = 1
    }
}
