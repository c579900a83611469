using System;

namespace Zaldato.DataModel.Attributes
{
    /// <summary>
    /// 枚举类型属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDisplayAttribute : Attribute
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="displayStr">枚举显示的文本</param>
        public EnumDisplayAttribute(string displayStr)
        {
            // The text is given once in the attribute argument and is then read by
            // EnumExtension.Display.
            this.Display = displayStr;
        }

        /// <summary>
        /// 显示的文本
        /// </summary>
        public string Display { get; private set; }
    }
}
