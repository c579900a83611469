namespace Zaldato.CommonControls
{
    /// <summary>
    /// 指定按钮的样式类型
    /// </summary>
    public enum ZaldatoDialogButtonStyle
    {
        /// <summary>
        /// 具有背景填充的主按钮样式
        /// </summary>
        Filled = 0,

        /// <summary>
        /// 具有柔和背景的次级按钮样式
        /// </summary>
        Tonal = 1,

        /// <summary>
        /// 仅有边框的描边按钮样式
        /// </summary>
        Outline = 2,

        /// <summary>
        /// 无背景、无边框的文本按钮样式
        /// </summary>
        Borderless = 3
    }
}
