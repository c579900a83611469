using Zaldato.CommonHelper;
using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Zaldato.DataModel.Models
{
    [DB]
    public class GroupModel : HeadModel
    {
        private bool _isRemovedByAdmin;
        private bool _hasSyncedGroupMembers;
        private List<UserModel> _callMembers;
        /// <summary>
        /// Stored apart from _groupMembers, so this count and that collection's Count can disagree.
        /// </summary>
        private int _groupMembersCount;
        private ObservableCollection<GroupMemberModel> _groupMembers = new ObservableCollection<GroupMemberModel>();

        public override bool IsGroup
        {
            get { return true; }
        }

        /// <summary>
        /// The group id the server takes for this group's buid.
        /// </summary>
        public string Gid
        {
            get { return Utils.GetGid(KeyID); }
        }

        [DBIgnore]
        public List<UserModel> GroupCallMembers
        {
            get { return _callMembers; }
            set { SetProperty(ref _callMembers, value); }
        }

        [DBIgnore]
        public ObservableCollection<GroupMemberModel> GroupMembers
        {
            get { return _groupMembers; }
        }

        /// <summary>
        /// The members are synced again on the next request.
        /// </summary>
        public void InvalidateSyncedGroupMembers()
        {
            _hasSyncedGroupMembers = false;
        }

        /// <summary>
        /// Adds the user, or puts it in place of the member with the same key. Runs on the UI thread.
        /// </summary>
        public void InternalAddGroupMember(UserModel user, string myUid)
        {
            _hasSyncedGroupMembers = true;
            foreach (var member in _groupMembers)
            {
                if (member.KeyID == user.KeyID)
                {
                    member.User = user;
                    return;
                }
            }
            _groupMembers.Add(new GroupMemberModel { KeyID = user.KeyID, GroupKeyId = KeyID, UserKeyId = user.KeyID, User = user, MemberIsMe = user.KeyID == myUid });
        }

        public void InternalRemoveGroupMember(GroupMemberModel member)
        {
            _groupMembers.Remove(member);
        }
    }
}
