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
        private ObservableCollection<GroupMemberModel> _groupMembers;
    }
}
