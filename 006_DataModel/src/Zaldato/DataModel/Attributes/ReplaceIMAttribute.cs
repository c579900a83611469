/*
 * Declares an empty marker attribute that holds no data and has no AttributeUsage limit.
 */
using System;

namespace Zaldato.DataModel.Attributes
{
    /// <summary>
    /// 替换特定属性必备的属性
    /// </summary>
    public class ReplaceIMAttribute : Attribute
    {
        public ReplaceIMAttribute() : base() { }
    }
}
