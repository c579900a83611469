namespace Zaldato.DataModel.Enums
{
    /// <summary>
    /// 个人名片类型
    /// </summary>
    public enum UserProfileCardType
    {
        /// <summary>
        /// 默认
        /// </summary>
        @default = 0,

        /// <summary>
        /// 默认，带背景图
        /// </summary>
        default_with_bg = 1,

        /// <summary>
        /// 带签名
        /// </summary>
        signature = 2,

        /// <summary>
        /// 带签名和背景图
        /// </summary>
        signature_with_bg = 3,

        // Used by the debug tool of 003.
        Application = 4,
        Audio = 5,
        Image = 6,
        Video = 7
    }
}
