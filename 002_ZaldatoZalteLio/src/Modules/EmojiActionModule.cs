/*
 * Defines a BaseModule subclass whose class attribute carries the code "01008017" and whose five
 * properties each carry a key string such as "action" or "scene". Each member of the four nested
 * enums carries its own string in the third attribute argument, so a property typed by one of
 * those enums pairs a key with a member's string, for example "action" with ClickTab's
 * "click_type". Action and SceneType are plain enums and are never null. EmojiContent, EmojiType
 * and Scene can stay null, and their attributes pass true as a fourth argument. No method is
 * declared; callers only set properties.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// Emoji表情统计
    /// </summary>
    [ZensalioDataStatistic("01008017")]
    public class EmojiActionModule : BaseModule
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        public enum ActionEnum
        {
            /// <summary>
            /// 点击表情
            /// </summary>
            [ZensalioDataStatistic(null, null, "click_emoji")]
            ClickEmoji,

            /// <summary>
            /// 点击底部搜索
            /// </summary>
            [ZensalioDataStatistic(null, null, "click_search")]
            ClickSearch,

            /// <summary>
            /// 点击分类标tab
            /// </summary>
            [ZensalioDataStatistic(null, null, "click_type")]
            ClickTab
        }

        /// <summary>
        /// 场景类型
        /// </summary>
        public enum SceneTypeEnum
        {
            /// <summary>
            /// 单聊
            /// </summary>
            [ZensalioDataStatistic(null, null, "single")]
            Single,

            /// <summary>
            /// 群聊
            /// </summary>
            [ZensalioDataStatistic(null, null, "group")]
            Group
        }

        /// <summary>
        /// 表情类型
        /// </summary>
        public enum EmojiTypeEnum
        {
            /// <summary>
            /// "笑脸和人物"
            /// </summary>
            [ZensalioDataStatistic(null, null, "emoji_and_people")]
            EmojiAndPeople,

            /// <summary>
            /// "自然"
            /// </summary>
            [ZensalioDataStatistic(null, null, "nature")]
            Nature,

            /// <summary>
            /// "食物"
            /// </summary>
            [ZensalioDataStatistic(null, null, "food")]
            FoodAndDrink,

            /// <summary>
            /// "活动"
            /// </summary>
            [ZensalioDataStatistic(null, null, "activity")]
            Activity,

            /// <summary>
            /// "旅行"
            /// </summary>
            [ZensalioDataStatistic(null, null, "travel_and_place")]
            TrafficAndPlaces,

            /// <summary>
            /// "对象"
            /// </summary>
            [ZensalioDataStatistic(null, null, "object")]
            Objects,

            /// <summary>
            /// "符号"
            /// </summary>
            [ZensalioDataStatistic(null, null, "symbol")]
            Symbols,

            /// <summary>
            /// "旗帜"
            /// </summary>
            [ZensalioDataStatistic(null, null, "flag")]
            Flags
        }

        /// <summary>
        /// 来源
        /// </summary>
        public enum SceneEnum
        {
            /// <summary>
            /// "最近常用"
            /// </summary>
            [ZensalioDataStatistic(null, null, "recently")]
            Recently,

            /// <summary>
            /// "类别展示"
            /// </summary>
            [ZensalioDataStatistic(null, null, "type_board")]
            TypeBoard,

            /// <summary>
            /// “搜索页面”
            /// </summary>
            [ZensalioDataStatistic(null, null, "search_board")]
            SearchBoard,

            /// <summary>
            /// "快捷入口"
            /// </summary>
            [ZensalioDataStatistic(null, null, "shortcut_board")]
            ShortcutBoard
        }

        /// <summary>
        /// Non-nullable, so an object created without setting it holds the zero value, ClickEmoji,
        /// the first declared member. Inserting a member above ClickEmoji would shift that default
        /// and every later numeric value, while each member's attribute string stays tied to the
        /// member itself.
        /// </summary>
        [ZensalioDataStatistic(null, "action")]
        public ActionEnum Action { get; set; }

        /// <summary>
        /// Also non-nullable: if unset it holds Single (value 0), so a group-chat case has to
        /// assign Group explicitly.
        /// </summary>
        [ZensalioDataStatistic(null, "scene_type")]
        public SceneTypeEnum SceneType { get; set; }

        /// <summary>
        /// Plain string, null until set; it and the two nullable properties below are the only ones
        /// in this class whose attributes pass true as the fourth argument.
        /// </summary>
        [ZensalioDataStatistic(null, "emoji_content", null, true)]
        public string EmojiContent { get; set; }

        /// <summary>
        /// Nullable, so leaving it unset gives null rather than EmojiAndPeople. Member names and
        /// attribute strings differ in places, for example FoodAndDrink carries "food" and
        /// TrafficAndPlaces carries "travel_and_place", so renaming a member changes no string.
        /// </summary>
        [ZensalioDataStatistic(null, "emoji_type", null, true)]
        public EmojiTypeEnum? EmojiType { get; set; }

        /// <summary>
        /// Nullable like EmojiType: if unset it is null, not Recently.
        /// </summary>
        [ZensalioDataStatistic(null, "scene", null, true)]
        public SceneEnum? Scene { get; set; }
    }
}
