using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// Profile-page event, code 01505001. Several enums map a member to a param_value that is not
    /// its numeric value, so the attribute string decides what is reported.
    /// </summary>
    [ZensalioDataStatistic("01505001")]
    public class ProfileModule : BaseModule
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        public enum OptType
        {
            /// <summary>
            /// 展示
            /// </summary>
            [ZensalioDataStatistic(param_value = "show")]
            Show = 0,

            /// <summary>
            /// 点击
            /// </summary>
            [ZensalioDataStatistic(param_value = "click")]
            Click = 1
        } 

        /// <summary>
        /// 按钮item
        /// </summary>
        public enum ItemType
        {
            /// <summary>
            /// 聊天按钮
            /// </summary>
            [ZensalioDataStatistic(param_value = "chat")]
            Chat = 0,

            /// <summary>
            /// 请求聊天按钮
            /// </summary>
            [ZensalioDataStatistic(param_value = "request_sent")]
            Request_sent = 1,

            /// <summary>
            /// 视频通话按钮
            /// </summary>
            [ZensalioDataStatistic(param_value = "video_call")]
            Video_call = 2,

            /// <summary>
            /// 语音通话按钮
            /// </summary>
            [ZensalioDataStatistic(param_value = "audio_call")]
            Audio_call = 3,

            /// <summary>
            /// 菜单按钮
            /// </summary>
            [ZensalioDataStatistic(param_value = "more")]
            More = 4,

            /// <summary>
            /// 添加黑名单按钮
            /// </summary>
            [ZensalioDataStatistic(param_value = "add_favorite")]
            Add_favorite = 5,

            /// <summary>
            /// 删除黑名单按钮
            /// </summary>
            [ZensalioDataStatistic(param_value = "remove_favorite")]
            Remove_favorite = 6,

            /// <summary>
            /// 删除好友按钮
            /// </summary>
            [ZensalioDataStatistic(param_value = "delete")]
            delete = 7
        }

        /// <summary>
        /// 是否可以聊天按钮
        /// </summary>
        public enum CanChatType
        {
            /// <summary>
            /// 可以聊
            /// </summary>
            [ZensalioDataStatistic(param_value = "1")]
            Yes = 0,

            /// <summary>
            /// 不可以聊
            /// </summary>
            [ZensalioDataStatistic(param_value = "0")]
            No = 1
        }

        /// <summary>
        /// 入口位置
        /// </summary>
        public enum FromType
        {
            /// <summary>
            /// Tab头像
            /// </summary>
            [ZensalioDataStatistic(param_value = "conv_title")]
            Conv_title = 0,

            /// <summary>
            /// moment评论图标
            /// </summary>
            [ZensalioDataStatistic(param_value = "conv_other_icon")]
            Conv_other_icon = 1,

            /// <summary>
            /// 群信息用户长按item
            /// </summary>
            [ZensalioDataStatistic(param_value = "group_profile_item")]
            Group_profile_item = 2,

            /// <summary>
            /// 通讯录长按item
            /// </summary>
            [ZensalioDataStatistic(param_value = "contact_longpress")]
            Contact_longpress = 3
        }

        /// <summary>
        /// 会话场景类型
        /// </summary>
        public enum SceneType
        {
            /// <summary>
            /// 单聊
            /// </summary>
            [ZensalioDataStatistic(param_value = "chat")]
            Chat = 0,

            /// <summary>
            /// IMO群聊
            /// </summary>
            [ZensalioDataStatistic(param_value = "zaldato_group")]
            Zaldato_group = 1
        }

        /// <summary>
        /// 是否是好友
        /// </summary>
        public enum StatuType
        {
            /// <summary>
            /// Click (0) is sent as "2", Yes (1) as "1" and No (2) as "0". The numeric value never
            /// matches the reported string, so convert through the attribute and never by casting.
            /// </summary>
            [ZensalioDataStatistic(param_value = "2")]
            Click = 0,

            /// <summary>
            /// 是
            /// </summary>
            [ZensalioDataStatistic(param_value = "1")]
            Yes = 1,

            /// <summary>
            /// 否
            /// </summary>
            [ZensalioDataStatistic(param_value = "0")]
            No = 2
        }

        /// <summary>
        /// 对方buid
        /// </summary>
        [ZensalioDataStatistic(param_name = "buid")]
        public string Buid { get; set; }

        /// <summary>
        /// 操作类型,
        /// 取值：
        /// 1.show：可点按钮曝光，如：FRIEND_TOOL_PROFILE_ITEM
        /// 2.click：点击按钮，如：FRIEND_TOOL_PROFILE_ITEM
        /// </summary>
        [ZensalioDataStatistic(param_name = "opt")]
        public OptType Opt { get; set; }

        /// <summary>
        /// 按钮类型，必填,
        /// 取值: 
        /// 1.chat，聊天按钮芯片
        /// 2.request_sent，请求聊天按钮芯片
        /// 3.video_call，视频通话按钮芯片
        /// 4.audio_call，语音通话按钮芯片
        /// 5.more，菜单按钮芯片
        /// 6.add_favorite，添加黑名单按钮芯片
        /// 7.remove_favorite，删除黑名单按钮芯片
        /// 8.delete，删除好友按钮芯片
        /// </summary>
        [ZensalioDataStatistic(null, "item", null, true)]
        public ItemType? Item { get; set; }

        /// <summary>
        /// 检查是否可以聊天权限，
        /// 取值：
        /// 1：可以
        /// 0：不可以，以toast提示说明原因
        /// </summary>
        [ZensalioDataStatistic(param_name = "canChat")]
        public CanChatType CanChat { get; set; }

        /// <summary>
        /// 入口位置，详见：：【上报入口位置定义】
        /// </summary>
        [ZensalioDataStatistic(param_name = "from")]
        public FromType From { get; set; }

        /// <summary>
        /// 会话场景类型
        /// </summary>
        [ZensalioDataStatistic(null, "scene", null, true)]
        public SceneType? Scene { get; set; }

        /// <summary>
        /// 是否是好友，
        /// 取值：
        /// 1：是
        /// 0：否
        /// 2：当activity为request_sent时表示：请求聊天
        /// </summary>
        [ZensalioDataStatistic(null, "status", null, true)]
        public StatuType? Status { get; set; }
    }
}
