/*
 * Describes an app start for statistics under the event name its class attribute gives.
 * StartFromEnum maps the launch source, and StartTypeEnum maps a cold or warm start, to their
 * attribute names. The two private fields hold the chosen values.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// App启动性能监控统计模块
    /// </summary>
    [ZensalioDataStatistic(eventName: "01000101")]
    public class AppStartModule : BaseModule
    {
        /// <summary>
        /// 启动来源
        /// </summary>
        public enum StartFromEnum
        {
            /// <summary>
            /// Each member has an explicit number from 0 to 7, so moving members around does not
            /// change their values.
            /// </summary>
            [ZensalioDataStatistic(name: "launcher")]
            Launcher = 0,
            [ZensalioDataStatistic(name: "recents")]
            RecentsApp = 1,
            /// <summary>
            /// 通过系统通知启动
            /// </summary>
            [ZensalioDataStatistic(name: "came_from_notifications")]
            SystemNotifications = 2,
            /// <summary>
            /// 通过应用内通知启动应用
            /// </summary>
            [ZensalioDataStatistic(name: "notification")]
            Notification = 3,
            [ZensalioDataStatistic(name: "came_from_shortcut")]
            ShortCut = 4,
            /// <summary>
            /// 响应来自其它 App 的呼叫
            /// </summary>
            [ZensalioDataStatistic(name: "receive_call")]
            ReceiveCall = 5,
            /// <summary>
            /// 通过应用内通知启动应用
            /// </summary>
            [ZensalioDataStatistic(name: "app_notification")]
            AppNotification = 6,
            /// <summary>
            /// 通过任务栏图标启动应用
            /// </summary>
            [ZensalioDataStatistic(name: "tray_icon")]
            TrayIcon = 7
        }

        /// <summary>
        /// Cold is 0, which is also default(StartTypeEnum).
        /// </summary>
        public enum StartTypeEnum
        {
            /// <summary>
            /// 启动时，主窗口未打开
            /// </summary>
            [ZensalioDataStatistic(name: "cold")]
            Cold = 0,
            /// <summary>
            /// 启动时，成功激活已打开的主窗口
            /// </summary>
            [ZensalioDataStatistic(name: "warm")]
            Warm = 1
        }

        #region Message fields
        /// <summary>
        /// Starts at ShortCut (4) rather than Launcher, the enum's 0 member, because the
        /// initializer sets it; startType starts at Cold.
        /// </summary>
        private StartFromEnum startFrom = StartFromEnum.ShortCut;
        private StartTypeEnum startType = StartTypeEnum.Cold;
        #endregion
    }
}
