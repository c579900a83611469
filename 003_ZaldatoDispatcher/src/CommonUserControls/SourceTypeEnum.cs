namespace Zaldato.Dispatcher.CommonUserControls
{
    /// <summary>
    /// 文件类型枚举
    /// </summary>
    public enum SourceTypeEnum
    {
        /// <summary>
        /// 空
        /// </summary>
        None,

        /// <summary>
        /// gif
        /// </summary>
        Gif,

        /// <summary>
        /// webp
        /// </summary>
        Webp
    }
}
