/*
 * Records the showing and clicking of the main window's left tab bar. Three properties wrap the
 * private fields and carry the attribute names "content", "show_type" and "click_content". Each
 * getter and setter passes its value through unchanged.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// 主窗口的左侧Tab栏显示和点击状态统计
    /// </summary>
    [ZensalioDataStatistic(eventName:"01000112")]
    public class MainWindowOpreationModule : BaseModule
    {
        public enum ClickContentEnum
        {
            /// <summary>
            /// Explicit numbers run from 0 to 8; inner_search and searchbox reuse their reported
            /// names as member names.
            /// </summary>
            [ZensalioDataStatistic(name: "click_chat")]
            ChatTab = 0,
            [ZensalioDataStatistic(name: "click_contact")]
            ContactTab = 1,
            [ZensalioDataStatistic(name: "create_group")]
            CreateGroup = 2,
            [ZensalioDataStatistic(name: "setting")]
            Setting = 3,
            [ZensalioDataStatistic(name: "click_story")]
            Story = 4,
            [ZensalioDataStatistic(name: "search")]
            Search = 5,
            [ZensalioDataStatistic(name: "invite_friend")]
            InviteFriend = 6,
            [ZensalioDataStatistic(name: "inner_search")]
            inner_search = 7,
            [ZensalioDataStatistic(name: "searchbox")]
            searchbox = 8
        }

        /// <summary>
        /// None is 0 and is also the starting showType, so a new instance holds None until ShowType
        /// is set.
        /// </summary>
        public enum ShowTypeEnum
        {
            [ZensalioDataStatistic(name: "")]
            None = 0,
            [ZensalioDataStatistic(name: "nums")]
            Number = 1,
            [ZensalioDataStatistic(name: "red")]
            RedPoint = 2,
            [ZensalioDataStatistic(name: "main_left")]
            main_left = 3,
            [ZensalioDataStatistic(name: "show")]
            show = 4
        }

        #region Message fields
        /// <summary>
        /// Backs the Content property; it stays null until set.
        /// </summary>
        private string displayText = null;
        private ShowTypeEnum showType = ShowTypeEnum.None;
        private ClickContentEnum clickContent = ClickContentEnum.ChatTab;
        #endregion

        /// <summary>
        /// Content reads and writes displayText, so the property and field names differ.
        /// </summary>
        [ZensalioDataStatistic(null, "content")]
        public string Content
        {
            get { return displayText; }
            set { displayText = value; }
        }

        [ZensalioDataStatistic(null, "show_type")]
        public ShowTypeEnum ShowType
        {
            get { return showType; }
            set { showType = value; }
        }

        /// <summary>
        /// Starts at ChatTab (0) through the clickContent initializer.
        /// </summary>
        [ZensalioDataStatistic(null, "click_content")]
        public ClickContentEnum ClickContent
        {
            get { return clickContent; }
            set { clickContent = value; }
        }
    }
}
