namespace Zaldato.CommonHelper.Collections
{
    /// <summary>
    /// 缓存类型
    /// </summary>
    public enum CacheType
    {
        /// <summary>
        /// 没有缓存
        /// </summary>
        None,

        /// <summary>
        /// 内存缓存
        /// </summary>
        Memory,

        /// <summary>
        /// 磁盘缓存
        /// </summary>
        Disk
    }
}
