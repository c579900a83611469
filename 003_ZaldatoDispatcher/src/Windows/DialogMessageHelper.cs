using System.Windows;
using System.Windows.Controls;
using Zaldato.Language;

namespace Zaldato.Dispatcher.Windows
{
    /// <summary>
    /// ZaldatoMessageBoxButton 消息框按钮显示
    /// </summary>
    public enum ZaldatoMessageBoxButton
    {
        /// <summary>
        /// 确认
        /// </summary>
        OK,

        /// <summary>
        /// 确认和取消
        /// </summary>
        OKCancel,

        /// <summary>
        /// 是、否、取消
        /// </summary>
        YesNoCancel,

        /// <summary>
        /// 是、否
        /// </summary>
        YesNo,

        /// <summary>
        /// 文本
        /// </summary>
        Text = 5
    }

    /// <summary>
    /// 页面消息框结果枚举
    /// </summary>
    public enum ZaldatoMessageBoxResultType
    {
        /// <summary>
        /// 关闭提示框没有任何操作
        /// </summary>
        None,

        /// <summary>
        /// 确认
        /// </summary>
        OK,

        /// <summary>
        /// 取消
        /// </summary>
        Cancel,

        /// <summary>
        /// 是
        /// </summary>
        Yes,

        /// <summary>
        /// 否
        /// </summary>
        No,

        /// <summary>
        /// 文本
        /// </summary>
        Text = 5
    }
}
