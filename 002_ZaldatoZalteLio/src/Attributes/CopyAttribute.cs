using System;

namespace Zaldato.ZalteLio.Attributes
{
    /// <summary>
    /// 复制使用的类
    /// </summary>
    public class CopyAttribute :Attribute
    {
        /// <summary>
        /// 是否忽略copy的时候所以设置为true
        /// </summary>
        public bool Ignore { get; private set; }

        /// <summary>
        /// 是否需要启动时间在应用
        /// </summary>
        public bool CurTimeSpan { get; private set; }

        /// <summary>
        /// 默认构造
        /// </summary>
        public CopyAttribute()
        {
        }

        /// <summary>
        /// 是否需要重新计算时spanTime
        /// </summary>
        /// <param name="ignore">是否忽略该属性</param>
        /// <param name="curTimeSpan">是否需要以当前时间计算启动spanTime</param>
        public CopyAttribute( bool ignore = false, bool curTimeSpan = false)
        {
            // With both flags false the property is copied as is.
            Ignore = ignore;
            // When true, the copy logic sets this field from the current time rather than copying
            // the old value, as logTime in BaseAVLinkActionModel does.
            CurTimeSpan = curTimeSpan;
        }
    }
}
