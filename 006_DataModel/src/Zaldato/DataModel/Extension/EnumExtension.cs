/*
 * Maps any enum value to display text: the EnumDisplayAttribute text on its field when present,
 * otherwise the member name.
 */
using Zaldato.DataModel.Attributes;
using System;
using System.Linq;

namespace Zaldato.DataModel.Extension
{
    public static class EnumExtension
    {
        /// <summary>
        /// 扩展方法
        /// </summary>
        /// <param name="t"></param>
        /// <returns>显示的文本</returns>
        public static string Display(this Enum t)
        {
            Type type = t.GetType();
            string name = Enum.GetName(type, t);
            // Values with no named member, such as (ChatAtType)5, fall back to ToString and give
            // "5".
            if (string.IsNullOrEmpty(name))
            {
                return t.ToString();
            }
            var fieldInfo = type.GetField(name);
            // Only an attribute of exactly EnumDisplayAttribute type matches here, not a subclass.
            if (fieldInfo.GetCustomAttributes(false).FirstOrDefault(p => p.GetType().Equals(typeof(EnumDisplayAttribute))) is EnumDisplayAttribute enumDisplayAttribute)
            {
                return enumDisplayAttribute.Display;
            }
            return name;
        }
    }
}
