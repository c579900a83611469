using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// stat_type of the message send and receive events.
    /// </summary>
    public enum StatType
    {
        SendCommonMessage,
        SendMediaMessage,
        ReceiveIm,
        ReceiveUnreadIm,
        Push,
        Pull
    }

    /// <summary>
    /// How a received message arrived.
    /// </summary>
    public enum ReceiveType
    {
        Push,
        ColdStart,
        Gap,
        Reflection
    }

    public enum PhotoTypes
    {
        IMG,
        gif,
        jpge
    }

    public enum PhotoPages
    {
        Chat_Page
    }

    /// <summary>
    /// How a photo or video came on screen. The video callers name the same two values in
    /// Chinese (预览 preview, 播放 play).
    /// </summary>
    public enum MediaDisplayTypes
    {
        [ZensalioDataStatistic(Value = "click")]
        Click = 0,
        [ZensalioDataStatistic(Value = "show")]
        Show = 1,
        [ZensalioDataStatistic(Value = "click")]
        预览 = Click,
        [ZensalioDataStatistic(Value = "show")]
        播放 = Show
    }

    public enum MediaPlayScene
    {
        Chat,
        Group_chat
    }

    /// <summary>
    /// action of the tech-log events (code 05000045).
    /// </summary>
    public enum ImTechLogAction
    {
        CheckGapResult,
        RequestGap,
        BatchSaveMsgs
    }
}
