namespace Zaldato.DataModel.Models.Messages
{
    /// <summary>
    /// 群偏好设置更改项
    /// </summary>
    public enum GroupPreferenceChangeType
    {
        /// <summary>
        /// None means no change. The other values pair an owner-only setting with an everyone
        /// setting, for editing and for inviting.
        /// </summary>
        None = 0,

        /// <summary>
        /// 仅群主可编辑
        /// </summary>
        AllowEditOwner = 1,

        /// <summary>
        /// 所有人可编辑
        /// </summary>
        AllowEditEveryone = 2,

        /// <summary>
        /// 仅群主可邀请
        /// </summary>
        AllowInviteOwner = 3,

        /// <summary>
        /// 所有人可邀请
        /// </summary>
        AllowInviteEveryone = 4
    }
}
