/*
 * Links one user to one group, keeping the group and user keys as plain fields and the UserModel
 * itself, whose changes are announced through SetProperty.
 */
using Zaldato.DataModel.Enums;

namespace Zaldato.DataModel.Models
{
    public class GroupMemberModel : BaseModel
    {
        private string _groupKeyId;
        private string _userKeyId;
        private UserModel _user;
        private bool _hasChanged;

        /// <summary>
        /// Unlike User, the two key setters raise no change notice, so bindings to them do not
        /// refresh when they are reassigned.
        /// </summary>
        public string GroupKeyId
        {
            get { return _groupKeyId; }
            set { _groupKeyId = value; }
        }

        public string UserKeyId
        {
            get { return _userKeyId; }
            set { _userKeyId = value; }
        }

        public UserModel User
        {
            get { return _user; }
            set { SetProperty(ref _user, value); }
        }

        /// <summary>
        /// GroupModel.InternalAddGroupMember sets this by comparing the user key with the caller's
        /// own uid.
        /// </summary>
        public bool MemberIsMe { get; set; }
    }
}
