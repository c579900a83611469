/*
 * Records clicks on the file transfer feature: Scene and Action are public properties tagged with
 * the field names "scene" and "action", and they start at Chat and Show.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// 统计文件传输功能点击情况
    /// </summary>
    [ZensalioDataStatistic(eventName: "01000161")]
    public class FileHelperModule : BaseModule
    {
        public enum ActionEnum
        {
            /// <summary>
            /// The reported names are the strings "101" and "102", not the enum numbers 0 and 1.
            /// </summary>
            [ZensalioDataStatistic(name:"101")]
            Show = 0,
            [ZensalioDataStatistic(name: "102")]
            Click = 1
        }

        public enum SceneEnum
        {
            [ZensalioDataStatistic(name: "chat")]
            Chat = 0,
            [ZensalioDataStatistic(name: "contact")]
            Contact = 1
        }

        #region Message fields
        [ZensalioDataStatistic(field: "scene")]
        public SceneEnum Scene { get; set; } = SceneEnum.Chat;
        [ZensalioDataStatistic(field: "action")]
        public ActionEnum Action { get; set; } = ActionEnum.Show;
        #endregion
    }
}
