/*
 * Holds the fields of a sticker, GIF or emoji event under the code "01008008". Four nested enums
 * supply the values, and each of their members carries a string in its attribute. The GIF-related
 * fields are nullable enums or strings tagged with a true fourth argument, so non-GIF events can
 * leave them null.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// 表情模块数据记录 action：01008008
    /// </summary>
    [ZensalioDataStatistic("01008008")]
    public class StickerModule : BaseModule
    {
        public enum StickerType //表情类型枚举
        {
            [ZensalioDataStatistic(null, null, "sticker")]
            Sticker,
            [ZensalioDataStatistic(null, null, "tenor_gif")]
            Tenor_gif,
            [ZensalioDataStatistic(null, null, "emoji")]
            Emoji
        }

        public enum StickerSceneType //表情出现场景
        {
            [ZensalioDataStatistic(null, null, "single")]
            Single,
            [ZensalioDataStatistic(null, null, "group")]
            Group
        }

        public enum GifFrom //Gif表情来源
        {
            [ZensalioDataStatistic(null, null, "search")]
            Search,
            [ZensalioDataStatistic(null, null, "gif_panel")]
            Gif_panel
        }

        /// <summary>
        /// Has a single member, Gif_send, so a non-null actionType can only hold that one value.
        /// </summary>
        public enum ActionType //Gif表情 行为
        {
            [ZensalioDataStatistic(null, null, "gif_send")]
            Gif_send
        }

        /// <summary>
        /// Nullable, yet unlike the GIF fields below, its attribute passes no fourth argument.
        /// </summary>
        [ZensalioDataStatistic(null, "name")]
        public StickerType? stickerType { get; set; } //表情类型

        /// <summary>
        /// Not nullable, so if unset it holds Single, the first declared member.
        /// </summary>
        [ZensalioDataStatistic(null, "scene")]
        public StickerModule.StickerSceneType sceneType { get; set; } //表情出现场景

        /* 获取Gif 表情新增加字段 */
        [ZensalioDataStatistic(null, "url", null, true)]
        public string gifUrl { get; set; }

        [ZensalioDataStatistic(null, "from", null, true)]
        public GifFrom? gifFrom { get; set; }

        [ZensalioDataStatistic(null, "action", null, true)]
        public ActionType? actionType { get; set; }

        [ZensalioDataStatistic(null, "category", null, true)]
        public string gifCategory { get; set; }
    }
}
