/*
 * Records how a file was brought into the send box: the scene, the operation and, optionally, the
 * send source, each an enum mapped to an attribute name under the class's event name.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// 发送文件操作性能监控统计模块
    /// </summary>
    [ZensalioDataStatistic(eventName: "01000061")]
    public class InputBoxOperationModule : BaseModule
    {
        public enum OperationEnum
        {
            [ZensalioDataStatistic(name: "click_file")]
            ClickFileIcon = 0,
            [ZensalioDataStatistic(name: "paste_file")]
            PasteFile = 1,
            [ZensalioDataStatistic(name: "drag_file")]
            DragFile = 2,
            [ZensalioDataStatistic(name: "send_file")]
            ConfirmDialogSendFile = 3
        }

        public enum SceneEnum
        {
            [ZensalioDataStatistic(name: "chat")]
            Chat = 0,
            [ZensalioDataStatistic(name: "Group")]
            Group = 1,
            [ZensalioDataStatistic(name: "FileTransfer")]
            FileTransfer = 2
        }

        /// <summary>
        /// Members 0 to 2 line up by number with the first three OperationEnum members but carry
        /// shorter names, such as "click" instead of "click_file".
        /// </summary>
        public enum SendSourceEnum
        {
            /// <summary>
            /// 点击发送图片按钮
            /// </summary>
            [ZensalioDataStatistic(name: "click")]
            ClickFileIcon = 0,
            /// <summary>
            /// 粘贴图片到发送框
            /// </summary>
            [ZensalioDataStatistic(name: "paste")]
            Paste = 1,
            /// <summary>
            /// 拖动文件到发送区
            /// </summary>
            [ZensalioDataStatistic(name: "drag")]
            Drag = 2
        }

        #region Message fields
        private SceneEnum scene = SceneEnum.Chat;
        private OperationEnum operation = OperationEnum.ClickFileIcon;
        /// <summary>
        /// Nullable, unlike scene and operation, so it starts with no value instead of
        /// ClickFileIcon (0).
        /// </summary>
        private SendSourceEnum? sendSource = null;
        #endregion
    }
}
