/*
 * Records which invite-friends option was clicked (email, Facebook or Twitter) under the class's
 * event name.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// 单击邀请朋友业务操作模块
    /// </summary>
    [ZensalioDataStatistic(eventName: "01800001")]
    public class InviteFriendsModule : BaseModule
    {
        public enum ClickInviteFriendsEnum
        {
            [ZensalioDataStatistic(name: "click_email")]
            ClickEmail,

            [ZensalioDataStatistic(name: "click_facebook")]
            ClickFacebook,

            [ZensalioDataStatistic(name: "click_twitter")]
            ClickTwitter
        }

        #region Message fields
        /// <summary>
        /// Starts at ClickEmail, which is also the enum's 0 member since no numbers are given.
        /// </summary>
        private ClickInviteFriendsEnum clickInviteFriends = ClickInviteFriendsEnum.ClickEmail;
        #endregion
    }
}
