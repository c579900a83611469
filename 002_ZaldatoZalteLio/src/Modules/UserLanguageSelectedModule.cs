/*
 * Records choosing a chat language, in settings or at install, and which step of the choice
 * happened: show, choose, use or cancel.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// 选择聊天语言统计模块
    /// </summary>
    [ZensalioDataStatistic(eventName: "01000029")]
    public class UserLanguageSelectedModule : BaseModule
    {
        public enum OperationEnum
        {
            [ZensalioDataStatistic(name: "show")]
            Show = 0,
            [ZensalioDataStatistic(name: "choose")]
            Choose = 1,
            [ZensalioDataStatistic(name: "use")]
            Use = 2,
            [ZensalioDataStatistic(name: "cancel")]
            Cancel = 3
        }

        public enum SceneEnum
        {
            [ZensalioDataStatistic(name: "setting")]
            Setting = 0,
            [ZensalioDataStatistic(name: "install")]
            Install = 1
        }

        #region Message fields
        private SceneEnum scene = SceneEnum.Setting;
        private OperationEnum operation = OperationEnum.Show;
        /// <summary>
        /// Holds the chosen language as text, null until set; scene and operation start at Setting
        /// and Show, the 0 members.
        /// </summary>
        private string language = null;
        #endregion
    }
}
