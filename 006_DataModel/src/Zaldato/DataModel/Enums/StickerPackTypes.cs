namespace Zaldato.DataModel.Enums
{
    /// <summary>
    /// 贴纸类型
    /// </summary>
    public enum StickerPackTypes
    {
        /// <summary>
        /// 贴纸
        /// </summary>
        Sticker = 0,

        /// <summary>
        /// 表情
        /// </summary>
        Emoji = 1
    }
}
