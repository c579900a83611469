/*
 * Describes one sent-message record as a set of attributed properties. Each property carries a
 * ZensalioDataStatistic param_name, and each member of the nested enums carries a param_value
 * string, so a filled instance can be read as name/value pairs. The string fields hold identifiers
 * as given. Scene, message type, resend and the two mention flags are enums whose text comes from
 * the attribute on each member, not from its numeric value. Nothing in the class checks or links
 * the fields; callers set whichever ones apply.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// The identifier string is passed positionally to the class attribute, unlike the param_name
    /// form used on the properties. The enum properties here are not nullable, so they start at
    /// their zero member: an unset Scene reads Single and an unset MessageType reads Text.
    /// </summary>
    [ZensalioDataStatistic("01009517")]
    public class ImSendModule : BaseModule
    {
        /// <summary>
        /// 消息Id
        /// </summary>
        [ZensalioDataStatistic(param_name = "msg_id")]
        public string Msg_id { get; set; }

        /// <summary>
        /// 消息发送场景
        /// </summary>
        public enum SceneType
        {
            /// <summary>
            /// 单聊
            /// </summary>
            [Attributes.ZensalioDataStatistic(param_value = "single")]
            Single = 0,

            /// <summary>
            /// 群聊
            /// </summary>
            [Attributes.ZensalioDataStatistic(param_value = "group")]
            Group = 1
        }

        /// <summary>
        /// 会话ID
        /// </summary>
        [ZensalioDataStatistic(param_name = "object_id")]
        public string Object_id { get; set; }

        /// <summary>
        /// 接收者的 BUID 的 md5
        /// </summary>
        [ZensalioDataStatistic(param_name = "buid")]
        public string Buid { get; set; }

        /// <summary>
        /// 场景类型
        /// </summary>
        [ZensalioDataStatistic(param_name = "scene")]
        public SceneType Scene { get; set; }

        /// <summary>
        /// 消息类型
        /// </summary>
        public enum ImType
        {
            /// <summary>
            /// 文字消息
            /// </summary>
            [Attributes.ZensalioDataStatistic(param_value = "im")]
            Text = 0,

            /// <summary>
            /// Zensalio Chat语音消息
            /// </summary>
            [Attributes.ZensalioDataStatistic(param_value = "audio_uploaded_2")]
            ZensalioAudio = 1,

            /// <summary>
            /// 云存储语音消息
            /// </summary>
            [Attributes.ZensalioDataStatistic(param_value = "audio_uploaded")]
            Audio = 2,

            /// <summary>
            /// Zensalio Chat文件消息
            /// </summary>
            [Attributes.ZensalioDataStatistic(param_value = "zensalio_uploaded")]
            ZensalioFile = 3,

            /// <summary>
            /// 云存储文件消息
            /// </summary>
            [Attributes.ZensalioDataStatistic(param_value = "file_uploaded")]
            File = 4,

            /// <summary>
            /// Zensalio Chat图片消息
            /// </summary>
            [Attributes.ZensalioDataStatistic(param_value = "photo_uploaded_2")]
            ZensalioPhoto = 5,

            /// <summary>
            /// 云存储图片消息
            /// </summary>
            [Attributes.ZensalioDataStatistic(param_value = "photo_uploaded")]
            Photo = 6,

            /// <summary>
            /// Zensalio Chat视频消息
            /// </summary>
            [Attributes.ZensalioDataStatistic(param_value = "video_uploaded_2")]
            ZensalioVideo = 7,

            /// <summary>
            /// 云存储视频消息
            /// </summary>
            [Attributes.ZensalioDataStatistic(param_value = "video_uploaded")]
            Video = 8,

            /// <summary>
            /// 贴纸消息
            /// </summary>
            [Attributes.ZensalioDataStatistic(param_value = "sticker")]
            Sticker = 9,

            /// <summary>
            /// Story回复消息
            /// </summary>
            [Attributes.ZensalioDataStatistic(param_value = "object_reply")]
            StoryReply = 10
        }

        /// <summary>
        /// 消息类型
        /// </summary>
        [ZensalioDataStatistic(param_name = "im_type")]
        public ImType MessageType { get; set; }

        /// <summary>
        /// 是否重发消息
        /// </summary>
        public enum ReSendType
        {
            /// <summary>
            /// ReSendType maps its members to "0" and "1", which match their numeric values.
            /// Because IsReSend is not nullable, an instance whose IsReSend is never set holds
            /// NoReSend and carries "0" under is_resend.
            /// </summary>
            [ZensalioDataStatistic(param_value = "0")]
            NoReSend = 0,
            /// <summary>
            /// Setting IsReSend to ReSendType.ReSend pairs the is_resend name with the value text
            /// "1".
            /// </summary>
            [ZensalioDataStatistic(param_value = "1")]
            ReSend = 1
        }
        /// <summary>
        /// 是否重发消息
        /// </summary>
        [ZensalioDataStatistic(param_name = "is_resend")]
        public ReSendType IsReSend { get; set; }
        
        /// <summary>
        /// 是否@指定群成员
        /// </summary>
        public enum AtMemberType
        {
            /// <summary>
            /// AtMemberType follows the same 0/1 scheme for at_member. Its No and Yes are scoped to
            /// this enum, so they do not clash with the same-named members of AtAllType.
            /// </summary>
            [ZensalioDataStatistic(param_value = "0")]
            No = 0,
            /// <summary>
            /// Yes supplies "1" under at_member.
            /// </summary>
            [ZensalioDataStatistic(param_value = "1")]
            Yes = 1
        }
        /// <summary>
        /// 是否@指定群成员
        /// </summary>
        [ZensalioDataStatistic(param_name = "at_member")]
        public AtMemberType IsAtMember { get; set; }

        /// <summary>
        /// 是否@全员
        /// </summary>
        public enum AtAllType
        {
            /// <summary>
            /// AtAllType has the same members and strings as AtMemberType but is a separate type,
            /// so the two flags cannot be assigned to each other without a cast.
            /// </summary>
            [ZensalioDataStatistic(param_value = "0")]
            No = 0,
            /// <summary>
            /// Yes supplies "1" under at_all. IsAtAll and IsAtMember are independent, and nothing
            /// here stops both from being Yes at once.
            /// </summary>
            [ZensalioDataStatistic(param_value = "1")]
            Yes = 1
        }
        /// <summary>
        /// 是否@全员
        /// </summary>
        [ZensalioDataStatistic(param_name = "at_all")]
        public AtAllType IsAtAll { get; set; }

        /// <summary>
        /// 贴纸Id
        /// </summary>
        [ZensalioDataStatistic(param_name = "sticker_id")]
        public string StickerId { get; set; }
    }
}
