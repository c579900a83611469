namespace Zaldato.Message.AV
{
    /// <summary>
    /// Numeric values are explicit, so existing members must keep their numbers when the enum
    /// changes.
    /// </summary>
    public enum AVDeviceKind
    {
        /// <summary>
        /// 声音输出
        /// </summary>
        AudioOutput = 0,

        /// <summary>
        /// 声音输入
        /// </summary>
        AudioInput = 1,

        /// <summary>
        /// 相机
        /// </summary>
        Camera = 2,
    }
}
