using System.Windows;

namespace Zaldato.CommonControls;

/// <summary>
/// 定义对话框中操作的布局方向。
/// </summary>
public enum ZaldatoDialogActionDirection
{
    /// <summary>
    /// 操作按钮按水平排列
    /// </summary>
    Horizontal = 0,

    /// <summary>
    /// 操作按钮按垂直排列
    /// </summary>
    Vertical = 1
}
