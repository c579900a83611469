using System.ComponentModel;

namespace Zaldato.Message.AV.Enums
{
    /// <summary>
    /// 通话类型
    /// </summary>
    public enum CallChatEnum
    {
        /// <summary>
        /// 无
        /// </summary>
        None,

        /// <summary>
        /// 音频聊天
        /// </summary>
        [Description("audio_chat")]
        AudioChat,

        /// <summary>
        /// 视频聊天
        /// </summary>
        [Description("video_chat")]
        VideoChat
    }
}
