/*
 * Holds the pack id, sticker id and group flag for one sticker send under the code "01008005".
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// 表情模块数据记录 action：01008005
    /// </summary>
    [ZensalioDataStatistic("01008005")]
    public class SendStickerModule : BaseModule
    {
        [ZensalioDataStatistic(null, "packid")]
        public string Pack_Id { get; set; } //表情包ID

        [ZensalioDataStatistic(null, "stickerid")]
        public string Sticker_Id { get; set; } //表情ID

        /// <summary>
        /// Plain bool, so it is false if never set.
        /// </summary>
        [ZensalioDataStatistic(null, "is_group")]
        public bool Is_Group { get; set; } //群聊还是会话
    }
}
