/*
 * Describes one user operation on a chat message. The non-nullable Operation field names what
 * happened, and nullable enum fields add scene, message type, owner, group flag and chat scene
 * only when set. The param_value strings sometimes differ from the C# names; Forward, for example,
 * maps to "share". The pc_* operations sit beside string fields for durations, failure reasons and
 * upload flags, which the caller fills as text; nothing here ties a field to a particular
 * operation.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// Operation is not nullable, so an instance whose Operation is never set holds the zero member
    /// Show. The optional fields use the four-argument attribute form and start as null.
    /// </summary>
    [ZensalioDataStatistic("01008007")]
    public class MessageOperationModule : BaseModule
    {
        /// <summary>
        /// 单聊、群聊
        /// </summary>
        public enum SceneTypeEnum
        {
            /// <summary>
            /// 单聊
            /// </summary>
            [ZensalioDataStatistic(param_value = "single")]
            Single = 0,

            /// <summary>
            /// 群聊
            /// </summary>
            [ZensalioDataStatistic(param_value = "group")]
            Group = 1,
        }

        /// <summary>
        /// 操作，显示消息，分享，删除
        /// </summary>
        public enum OperationEnum
        {
            /// <summary>
            /// 显示
            /// </summary>
            [ZensalioDataStatistic(param_value = "show")]
            Show = 0,

            /// <summary>
            /// 转发
            /// </summary>
            [ZensalioDataStatistic(param_value = "share")]
            Forward = 1,

            /// <summary>
            /// 删除
            /// </summary>
            [ZensalioDataStatistic(param_value = "delete")]
            Delete = 2,

            /// <summary>
            /// DeleteAll sends "delete_all". It and DeleteSelf are separate values from the plain
            /// Delete above, so the three delete choices stay distinct.
            /// </summary>
            [ZensalioDataStatistic(param_value = "delete_all")]
            DeleteAll = 3,

            /// <summary>
            /// DeleteSelf sends "delete_self" and has the numeric value 4. The attribute string,
            /// not the number, is the value text attached to it.
            /// </summary>
            [ZensalioDataStatistic(param_value = "delete_self")]
            DeleteSelf = 4,

            /// <summary>
            /// Copy maps to "copy". Context such as MsgType stays null unless the caller sets it,
            /// because those fields are nullable.
            /// </summary>
            [ZensalioDataStatistic(param_value = "copy")]
            Copy = 5,

            /// <summary>
            /// Open maps to "open" with the numeric value 6.
            /// </summary>
            [ZensalioDataStatistic(param_value = "open")]
            Open = 6,

            /// <summary>
            /// SaveAs maps to "save_as"; the strings use underscores where the member names use
            /// PascalCase.
            /// </summary>
            [ZensalioDataStatistic(param_value = "save_as")]
            SaveAs = 7,

            /// <summary>
            /// ShowInFolder maps to "show_in_folder" with the value 8.
            /// </summary>
            [ZensalioDataStatistic(param_value = "show_in_folder")]
            ShowInFolder = 8,

            /// <summary>
            /// Reply maps to "reply". The numbering runs without gaps from 0 to 17.
            /// </summary>
            [ZensalioDataStatistic(param_value = "reply")]
            Reply = 9,

            /// <summary>
            /// PcSend starts the send group: PcSend, PcSendSuc, PcSendFail and PcSendCancel, 10 to
            /// 13, all report "pc_send" with an optional suffix.
            /// </summary>
            [ZensalioDataStatistic(param_value = "pc_send")]
            PcSend = 10,

            /// <summary>
            /// PcSendSuc maps to "pc_send_suc". PcSendDuration is documented in milliseconds but is
            /// a string, so 350 ms must be set as the text "350".
            /// </summary>
            [ZensalioDataStatistic(param_value = "pc_send_suc")]
            PcSendSuc = 11,

            /// <summary>
            /// PcSendFail maps to "pc_send_fail". PcSendFailreason lists NETWORK and OTHER in its
            /// comment, but any string is accepted.
            /// </summary>
            [ZensalioDataStatistic(param_value = "pc_send_fail")]
            PcSendFail = 12,

            /// <summary>
            /// PcSendCancel maps to "pc_send_cancel" and closes the send group at 13.
            /// </summary>
            [ZensalioDataStatistic(param_value = "pc_send_cancel")]
            PcSendCancel = 13,

            /// <summary>
            /// PcDownload begins the download group, 14 to 17, built like the send group with
            /// "pc_download" as its prefix.
            /// </summary>
            [ZensalioDataStatistic(param_value = "pc_download")]
            PcDownload = 14,

            /// <summary>
            /// PcDownloadSuc maps to "pc_download_suc"; PcDownloadDuration is likewise milliseconds
            /// held as a string.
            /// </summary>
            [ZensalioDataStatistic(param_value = "pc_download_suc")]
            PcDownloadSuc = 15,

            /// <summary>
            /// PcDownloadFail maps to "pc_download_fail"; PcDownloadFailreason is free text with no
            /// listed values.
            /// </summary>
            [ZensalioDataStatistic(param_value = "pc_download_fail")]
            PcDownloadFail = 16,

            /// <summary>
            /// PcDownloadCancel, value 17, is the last member; the trailing comma after it is legal
            /// C# and adds no member.
            /// </summary>
            [ZensalioDataStatistic(param_value = "pc_download_cancel")]
            PcDownloadCancel = 17,
        }

        /// <summary>
        /// 消息场景，消息右键菜单，全屏预览
        /// </summary>
        public enum SceneEnum
        {

            /// <summary>
            /// 消息右键菜单
            /// </summary>
            [ZensalioDataStatistic(param_value = "context_menu")]
            ContextMenu = 0,

            /// <summary>
            /// 全屏预览
            /// </summary>
            [ZensalioDataStatistic(param_value = "full_screen")]
            FullScreen = 1,
        }

        /// <summary>
        /// 消息类型
        /// </summary>
        public enum MsgTypeEnum
        {
            /// <summary>
            /// 文字
            /// </summary>
            [ZensalioDataStatistic(param_value = "text")]
            Text = 0,

            /// <summary>
            /// 贴纸
            /// </summary>
            [ZensalioDataStatistic(param_value = "sticker")]
            Sticker = 1,

            /// <summary>
            /// 语音
            /// </summary>
            [ZensalioDataStatistic(param_value = "audio")]
            Audio = 2,

            /// <summary>
            /// 图片
            /// </summary>
            [ZensalioDataStatistic(param_value = "photo")]
            Photo = 3,

            /// <summary>
            /// 动图
            /// </summary>
            [ZensalioDataStatistic(param_value = "gif")]
            Gif = 4,

            /// <summary>
            /// 视频
            /// </summary>
            [ZensalioDataStatistic(param_value = "video")]
            Video = 5,

            /// <summary>
            /// 文件
            /// </summary>
            [ZensalioDataStatistic(param_value = "file")]
            File = 6
        }

        /// <summary>
        /// 消息属主，self，other
        /// </summary>
        public enum MsgOwnerEnum
        {
            /// <summary>
            /// 自己发送的消息
            /// </summary>
            [ZensalioDataStatistic(param_value = "self")]
            Self = 0,

            /// <summary>
            /// 对方或者群成员发送的消息
            /// </summary>
            [ZensalioDataStatistic(param_value = "other")]
            Other = 1
        }

        /// <summary>
        /// 是否为群消息
        /// </summary>
        public enum IsGroupEnum
        {
            /// <summary>
            /// 非群消息
            /// </summary>
            [ZensalioDataStatistic(param_value = "0")]
            NotIsGroup = 0,

            /// <summary>
            /// 群消息
            /// </summary>
            [ZensalioDataStatistic(param_value = "1")]
            IsGroup = 1
        }


        /// <summary>
        ///  操作
        /// </summary>
        [ZensalioDataStatistic(param_name = "opt")]
        public OperationEnum Operation { get; set; }

        /// <summary>
        ///  场景
        /// </summary>
        [ZensalioDataStatistic(null, "scene", null, true)]
        public SceneEnum? Scene { get; set; }

        /// <summary>
        /// 消息类型
        /// </summary>
        [ZensalioDataStatistic(null, "msg_type", null, true)]
        public MsgTypeEnum? MsgType { get; set; }

        /// <summary>
        /// 消息所属者
        /// 自己发的或者对方发的，如果是群消息则是群里某个人发的。
        /// </summary>
        [ZensalioDataStatistic(null, "msg_owner", null, true)]
        public MsgOwnerEnum? MsgOwner { get; set; }

        /// <summary>
        /// 是否是群消息
        /// </summary>
        [ZensalioDataStatistic(null, "is_group", null, true)]
        public IsGroupEnum? IsGroup { get; set; }

        /// <summary>
        ///  ctUid MD5
        /// </summary>
        [ZensalioDataStatistic(param_name = "buid")]
        public string Buid { get; set; }

        /// <summary>
        /// 聊天场景类型
        /// </summary>
        [ZensalioDataStatistic(null, "scene_type", null, true)]
        public SceneTypeEnum? SceneType { get; set; }

        /// <summary>
        /// pc端发送到对方所需要的时间(ms)
        /// </summary>
        [ZensalioDataStatistic(param_name = "pc_send_duration")]
        public string PcSendDuration { get; set; }

        /// <summary>
        /// 发送失败的原因,NETWORK\OTHER
        /// </summary>
        [ZensalioDataStatistic(param_name = "pc_send_failreason")]
        public string PcSendFailreason { get; set; }

        /// <summary>
        /// 下载成功所耗费的时间(ms)
        /// </summary>
        [ZensalioDataStatistic(param_name = "pc_download_duration")]
        public string PcDownloadDuration { get; set; }

        /// <summary>
        /// 下载失败的原因
        /// </summary>
        [ZensalioDataStatistic(param_name = "pc_download_failreason")]
        public string PcDownloadFailreason { get; set; }

        /// <summary>
        /// 秒传，1：是，0：否
        /// </summary>
        [ZensalioDataStatistic(param_name = "local_instant_upload")]
        public string LocalInstantUpload { get; set; }

        /// <summary>
        /// 文件复用
        /// </summary>
        [ZensalioDataStatistic(param_name = "file_reused")]
        public string FileReused { get; set; }
    }
}
